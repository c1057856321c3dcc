using System;
using ZenveNo.WELBEVIO;
using System.IO;
using ZALNERO.MIA.IAB2loader;
using ZALNERO.MIA.Iap.Properties;

namespace ZALNERO.MIA.Iap
{
    /// <summary>
    /// Subclass of Loader that prepares the external IAP program's input files and stores its
    /// results. The SaveInstrument, SaveClientInfo and SaveClinicInfo overrides write
    /// comma-separated, quoted records into the module folder. ExitModule moves the result file
    /// into the database.
    /// </summary>
    public class IapLoader : Loader
    {
        #region IAP Module

        private string configFilename = "APP.i2a";

        /// <summary>
        /// Name of the result file, looked up in the module folder. SaveSessionToDB stores it as a
        /// test only when it exists.
        /// </summary>
        private string dataFileName = "YESAUD.iad";

        private string measureFileName = "measurename.iad";


		public string ConfigFilename
		{
			get { return configFilename; }
			set { configFilename = value; }
		}

        public string DataFileName
        {
            get { return dataFileName; }
            set { dataFileName = value; }
        }

        public string MeasureFileName
        {
            get { return measureFileName; }
            set { measureFileName = value; }
        }


        /// <summary>
        /// Returns the full path of IADBWIN.EXE, or an empty string if neither registry key gives a
        /// usable install path.
        /// </summary>
        protected override string GetExternalModulePath()
        {

            try
            {
                // A missing key makes reg null, so the GetValue call throws. The catch then moves
                // on to the second key.
                Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Evrovex\ZenmeTo");
                DirectoryInfo dirinfo = new DirectoryInfo((string)reg.GetValue("InstallPath"));
                // The path is the install path, then the module folder name, then a backslash. The
                // executable name is appended to that.
                DirectoryInfo modulefolder = new DirectoryInfo(dirinfo.FullName + this.ModuleFolderName + "\\");
                return modulefolder.FullName + "IADBWIN.EXE";
            }
            catch
            {
                try
                {
                    Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Medical Equipment\ZenmeTo");
                    DirectoryInfo dirinfo = new DirectoryInfo((string)reg.GetValue("InstallPath"));
                    DirectoryInfo modulefolder = new DirectoryInfo(dirinfo.FullName + this.ModuleFolderName + "\\");
                    return modulefolder.FullName + "IADBWIN.EXE";
                }
                catch
                {
                    // An empty string tells the caller that no executable was found; no exception
                    // is raised.
                    return "";
                }
            }
        }



        //**************SESSIONS**************
        protected override void SaveSessionsToXml()
        {
            // Collects the stored test data of every session whose group name equals ModuleName.
            // The data goes into one hist.iad file in the module folder.
            System.Data.DataSet ds = this.client.GetSessionList();
            if (ds == null)
                return;
            System.Data.DataRowCollection rcol = ds.Tables[0].Rows;
            if (rcol == null)
                return;
            byte[] data = new byte[0];
            foreach (System.Data.DataRow dr in rcol)
            {
                ISession session = im.GetSessionObject;
                session.Id = Convert.ToInt32(dr["fld_id"], System.Globalization.CultureInfo.InvariantCulture);
                // The session is loaded before its group name is checked, so sessions of other
                // modules are loaded too and then skipped.
                session.Load();
                if (Convert.ToString(dr["fld_groupname"], System.Globalization.CultureInfo.InvariantCulture) != ModuleName)
                    continue;
                System.Data.DataRowCollection drcol = session.GetTestList().Tables[0].Rows;
                foreach (System.Data.DataRow imtr in drcol)
                {
                    // AppendArray is given each test's bytes in turn, so hist.iad holds all stored
                    // tests in the order of the session list. If there is no data, the file is not
                    // written and any old hist.iad is removed.
                    data = this.AppendArray((byte[])imtr["fld_test_data"], data);
                }
            }
            if (data.Length > 0)
            {
                FileStream fs = new FileStream(this.ModulePath.FullName + "hist.iad", FileMode.Create, FileAccess.Write, FileShare.None);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(data);
                fs.Close();
            }
            else
                this.DeleteFile(this.ModulePath.FullName + "hist.iad");
        }



        
        /// <summary>
        /// SaveSessionToDB reads the result file from the module folder, so it runs before
        /// CleanUpFiles and Deactivate.
        /// </summary>
        protected override void ExitModule()
        {
            this.SaveSessionToDB(this.client);
            this.CleanUpFiles();
            this.Deactivate();
        }




        //**************Setup info*************
        protected override void SaveInstrument()
        {
            // Builds one line in this field order: hardware name with a suffix, instrument name,
            // COM port, baud-rate code or "USB", module folder name.
            System.Text.StringBuilder saveinstr = new System.Text.StringBuilder();
            hardware.Load();
			// AC40 hardware gets the ".200" suffix and every other model gets ".100".
			if (hardware.InstrumentName == "AC40")
			{
                saveinstr.Append(this.Encaps(this.hardware.InstrumentName + ".200") + ",");
			}
			else
			{
                saveinstr.Append(this.Encaps(this.hardware.InstrumentName + ".100") + ",");
			}
            // Id 0 means no instrument is set up. Placeholder values are written in that case
            // (empty name, port 0, "USB") so the field count stays the same.
            if (instrument.Id != 0)
            {
                saveinstr.Append(this.Encaps(instrument.InstrumentName) + ",");
                saveinstr.Append(instrument.Comport.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",");
                if (!instrument.Usb)
                {
                    // Only the first two digits of the baud rate are written, so 9600 becomes "96"
                    // and 19200 becomes "19". A serial instrument with baud rate 0 is still
                    // written as "USB".
                    saveinstr.Append(this.Encaps(instrument.BaudRate != 0 ? instrument.BaudRate.ToString(System.Globalization.CultureInfo.InvariantCulture).Substring(0, 2) : "USB") + ",");
                }
                else
                {
                    saveinstr.Append(this.Encaps("USB") + ",");
                }
            }
            else
            {
                saveinstr.Append("\"\",");
                saveinstr.Append("0,");
                saveinstr.Append(this.Encaps("USB") + ",");
            }
            // The record already ends in CRLF, and WriteLine adds a second line break after it.
            saveinstr.Append(this.Encaps(this.ModuleFolderName) + "\r\n");

            //Save files
            FileStream fs = new FileStream(this.ModulePath.FullName + "set.iad", FileMode.Create, FileAccess.Write, FileShare.None);
            // ASCII encoding turns any non-ASCII character in the names into '?'.
            using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.ASCII))
            {
                sw.WriteLine(saveinstr.ToString());
            }
            fs.Close();
        }

        protected override void SaveClientInfo()
        {
            // Writes the client record as quoted, comma-separated fields. The e-mail field comes
            // last and has no delimiter after it.
            System.Text.StringBuilder savecpr = new System.Text.StringBuilder();
            string delimiter = ",";
            char zerochar = Convert.ToChar("0", System.Globalization.CultureInfo.InvariantCulture);


            savecpr.Append(this.Encaps(client.FirstName) + delimiter);
            savecpr.Append(this.Encaps(client.LastName) + delimiter);

            DateTime tmpdt = this.ToDateTime(client.BirthDate);
            // The birth date is written as year, month and day with no separators. Month 3 and day
            // 7 are padded to "03" and "07".
            savecpr.AppendFormat("\"{0}{1}{2}\"" + delimiter,
                tmpdt.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar),
                tmpdt.Month.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar),
                tmpdt.Day.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar)
                );
            savecpr.Append(this.Encaps(client.PersonNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)) + delimiter);
            savecpr.Append(this.Encaps(client.Address + " " + client.Address2) + delimiter);
            savecpr.Append(this.Encaps(client.City) + delimiter);
            savecpr.Append(this.Encaps(client.State) + delimiter);
            savecpr.Append(this.Encaps(client.ZipCode) + delimiter);

            string tmpcountry = "";
            // Finds the specific culture whose LCID equals the client's CountryId and takes the
            // country from its display name.
            foreach (System.Globalization.CultureInfo ci in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures))
            {
                if (ci.LCID == client.CountryId)
                {
                    tmpcountry = ci.DisplayName;
                    int index = tmpcountry.LastIndexOf("(");
                    // Takes the text between the last "(" and the closing ")". For "German
                    // (Germany)", index is 7 and Substring(8, 16-7-2) gives "Germany".
                    tmpcountry = tmpcountry.Substring(index + 1, tmpcountry.Length - index - 2);
                    savecpr.Append(this.Encaps(tmpcountry) + ",");
                    break;
                }
            }
            // When no culture matches, an empty quoted field is written so the later fields keep
            // their positions.
            if (tmpcountry.Length == 0)
                savecpr.Append(this.Encaps(string.Empty) + delimiter);

            tmpdt = this.ToDateTime(client.CreateDate);
            // Unlike the birth date, the create date is written with dashes between year, month
            // and day.
            savecpr.AppendFormat("\"{0}-{1}-{2}\"" + delimiter,
                tmpdt.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar),
                tmpdt.Month.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar),
                tmpdt.Day.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar));
            savecpr.Append(this.Encaps(examiner.Initials) + delimiter);
            // Two empty quoted fields keep the column layout between the examiner initials and the
            // gender.
            savecpr.Append(this.Encaps("") + delimiter);
            savecpr.Append(this.Encaps("") + delimiter);

            // Male is nullable. True writes "M", false writes "F", and null writes a quoted space.
            if (client.Male != null)
                savecpr.Append(Encaps((client.Male == true ? "M" : "F")) + delimiter);
            else
                savecpr.Append("\" \"" + delimiter);

            savecpr.Append(this.Encaps(client.Telephone) + delimiter);
            savecpr.Append(this.Encaps(instrument.InstrumentName) + delimiter);
            savecpr.Append(this.Encaps(hardwareGroup.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)) + delimiter);
            savecpr.Append(this.Encaps(hardwareGroup.GroupName) + delimiter);
            savecpr.Append(this.Encaps(client.Email));

            //Save files
            FileStream fs = new FileStream(this.ModulePath.FullName + "cpr.iad", FileMode.Create, FileAccess.Write, FileShare.None);
            // Encoding.Default uses the system's ANSI code page, so names with accents are kept as
            // long as that code page has them.
            using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default))
            {
                sw.WriteLine(savecpr);
            }
            fs.Close();
        }

        protected override void SaveClinicInfo()
        {
            // Writes the clinic record in the same quoted, comma-separated form as the client
            // record. The create date is written with no separators, and the e-mail comes last
            // with no delimiter after it.
            System.Text.StringBuilder savecompany = new System.Text.StringBuilder();
            char zerochar = Convert.ToChar("0", System.Globalization.CultureInfo.InvariantCulture);

            savecompany.Append(this.Encaps(this.clinic.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)) + ",");
            savecompany.Append(this.Encaps(this.clinic.UniqueId) + ",");
            savecompany.Append(this.Encaps(this.clinic.Name) + ",");
            savecompany.Append(this.Encaps(this.clinic.Address + " " + clinic.Address2) + ",");
            savecompany.Append(this.Encaps(this.clinic.City) + ",");
            savecompany.Append(this.Encaps(this.clinic.State) + ",");
            savecompany.Append(this.Encaps(this.clinic.ZipCode) + ",");

            string tmpcountry = "";
            foreach (System.Globalization.CultureInfo ci in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures))
            {
                if (ci.LCID == this.clinic.CountryId)
                {
                    tmpcountry = ci.DisplayName;
                    int index = tmpcountry.LastIndexOf("(");
                    tmpcountry = tmpcountry.Substring(index + 1, tmpcountry.Length - index - 2);
                    savecompany.Append(this.Encaps(tmpcountry) + ",");
                    break;
                }
            }
            // As in the client record, a country that is not found still produces an empty field.
            if (tmpcountry.Length == 0)
                savecompany.Append(Encaps(string.Empty) + ",");
            savecompany.Append(this.Encaps(this.clinic.Telephone) + ",");
            savecompany.Append(this.Encaps(this.clinic.FaxNumber) + ",");

            System.DateTime tmpdt = this.ToDateTime(clinic.CreateDate);

            savecompany.AppendFormat("\"{0}{1}{2}\",",
                tmpdt.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar),
                tmpdt.Month.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar),
                tmpdt.Day.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zerochar)
                );


            savecompany.Append(this.Encaps(this.clinic.Email));


            //Save files
            FileStream fs = new FileStream(this.ModulePath.FullName + "company.iad", FileMode.Create, FileAccess.Write, FileShare.None);
            using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default))
            {
                sw.WriteLine(savecompany);
            }
            fs.Close();
        }
        #endregion IAP Module

        #region Helper functions

        // Save collection to database
        private void SaveSessionToDB(IClient c)
        {
            // The result file is looked for in the module folder, under the name held in
            // dataFileName.
            System.IO.FileInfo fi = new FileInfo(this.ModulePath.FullName + this.dataFileName);    //Session - data file


            // Nothing is stored while the module is disabled or when the program left no result
            // file.
            if (this.ModuleEnabled)
            {
                if (fi.Exists)
                    SaveNewSession(fi, c);
            }

        }

        private void SaveNewSession(FileInfo fi, IClient c)
        {
            // Reuses the client's last session group if it was created today. Otherwise it makes a
            // new group and attaches it to the client.
            int sessiongroupid = c.GetLastSessionGroupId();

            ISessionGroup sesgr = base.im.GetSessionGroupObject;
            sesgr.Id = sessiongroupid;
            sesgr.Load();

            //check session group date
            if (sesgr.CreateDate != DateTime.Today.ToString(System.Globalization.CultureInfo.InvariantCulture) || sesgr.Id == 0)
            {
                sesgr.CreateDate = DateTime.Today.ToString(System.Globalization.CultureInfo.InvariantCulture);
                sesgr.UpdateDate = sesgr.CreateDate;
                sesgr.Description = DateTime.Today.ToString();
                sesgr.SaveNew();

                // The new group is linked to the client together with the current examiner, after
                // SaveNew has run.
                c.AddSessionGroup(sesgr.Id, base.im.CurrentExaminerId);
            }

            string sessionname = GetSessionName(hardware.InstrumentName);

            

            // FileShare.ReadWrite lets the file be read even while another process still has it
            // open for writing.
            FileStream fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            BinaryReader br = new BinaryReader(fs);
            byte[] binaryData = br.ReadBytes((int)fs.Length);
            fs.Close();

            ISession ses = base.im.GetSessionObject;
            ses.CreateDate = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
            ses.UpdateDate = ses.CreateDate;
            ses.ExaminerId = im.CurrentExaminerId;
            ses.SessionGroupId = sesgr.Id;
            ses.SessionName = sessionname;
            ses.SessionSettings = "";
            ses.SessionInstrumentId = im.CurrentInstrumentId;
            ses.HardwareGroupId = hardwareGroup.Id;
            ses.HardwareId = instrument.HardwareId;
            // The test's SessionId is read from ses.Id after SaveNew, which ties the stored test
            // data to this session.
            ses.SaveNew();

            ITest imt = base.im.GetTestObject;
            imt.SessionId = ses.Id;
            imt.TestData = binaryData;
            imt.SaveNew();

            try
            {
                // Deleting the file means a later SaveSessionToDB finds nothing and does not store
                // the same data twice. A failed delete is ignored.
                fi.Delete();
            }
            catch
            { }


        }


        /// <summary>
        /// Maps a hardware model to a session category: "Aud", "Imp" or "Rem". Unknown models fall
        /// back to the module folder name, which the constructor sets to "IAP".
        /// </summary>
        private string GetSessionName(string instrumentname)
        {
            // StringDictionary stores keys in lowercase, so the lookup ignores case. Adding the
            // same key twice throws.
            System.Collections.Specialized.StringDictionary sessionNames = new System.Collections.Specialized.StringDictionary();
            sessionNames.Add("AA30", "Aud");
            sessionNames.Add("AA22x", "Aud");
            sessionNames.Add("AC30", "Aud");
            sessionNames.Add("AC40", "Aud");
            sessionNames.Add("AD25", "Aud");
            sessionNames.Add("AD27", "Aud");
            sessionNames.Add("AD28", "Aud");
            sessionNames.Add("AD226", "Aud");
            sessionNames.Add("AD229", "Aud");
			sessionNames.Add("AS216", "Aud");
            sessionNames.Add("BA20", "Aud");
            sessionNames.Add("BCA3", "Aud");
            sessionNames.Add("BCA300", "Aud");

            sessionNames.Add("AT22", "Imp");
            sessionNames.Add("AT235", "Imp");
            sessionNames.Add("AZ26", "Imp");
            sessionNames.Add("MT10", "Imp");
            sessionNames.Add("MTP10", "Imp");

            sessionNames.Add("MS20", "Rem");
            sessionNames.Add("MS25", "Rem");
            sessionNames.Add("MS40", "Rem");

            if (sessionNames.ContainsKey(instrumentname))
            {
                return sessionNames[instrumentname];
            }
            else
            {
                return this.ModuleFolderName;
            }
        }

        #endregion Helper functions
    }
}


namespace ZALNERO.MIA.IAB2loader
{
    /// <summary>
    /// Concrete IAP module. Its constructor fills in the settings that the IapLoader methods read:
    /// the folder name, the instrument list, the bitmap and the module name.
    /// </summary>
    [ZenveNo.WELBEVIO.Shell.ModuleType(Product = "IAP", Manufacturer = "ZALNERO", FrameworkVersion = "2.0", Priority = 100, Version = "1.1.0.0")]
    public class IapModule : Iap.IapLoader
    {
        #region IAP Module

        public IapModule()
            : base()
        {
            // Hardware models this module accepts. AA30 is in the session-name map but not in this
            // list.
            string[] instr = { "AA22x", 
                                 "AC30",
                                 "AC40",
                                 "AD25", 
                                 "AD27",
                                 "AD28",
                                 "AD226",
                                 "AD229",
                                 "AT22", 
                                 "AT235", 
                                 "AS216", 
                                 "AZ26", 
                                 "BA20", 
                                 "BCA3", 
                                 "BCA300", 
                                 "MS20", 
                                 "MS25", 
                                 "MS40", 
                                 "MT10", 
                                 "MTP10" };
            this.ModuleFolderName = "IAP";
            this.InstrumentNames = instr;
            // The module icon is kept as PNG bytes in a memory stream.
            this.ModuleBitmap = new System.IO.MemoryStream();
            Resources.Iap.Save(this.ModuleBitmap, System.Drawing.Imaging.ImageFormat.Png);
			ConfigFilename = "APP.i2a";
            this.Initialize();
        }

        private void Initialize()
        {
            // SaveSessionsToXml compares this ModuleName with each session's group name to pick
            // the sessions that belong to this module.
            this.ModuleName = "IAP";
        }

        #endregion IAP Module
    }
}
