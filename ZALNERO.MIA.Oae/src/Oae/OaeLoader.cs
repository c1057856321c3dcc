/*
 * Exchanges data between the host and an external program through files in the module folder.
 * Client and clinic details are written as single comma-separated lines, built through Encaps, to
 * cpr.iad and company.iad. Test data blobs are combined into hist.iad for every session in the
 * module's group, or into editERA.iad for the current session. Before the interface window starts,
 * appname.iad is read and is recreated if that fails. On exit, the file named by EditFilename
 * replaces the current session's tests and is then deleted.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Security.Permissions;
using System.Text;
using ZenveNo.WELBEVIO;
using ZALNERO.MIA.IAB2loader;

namespace ZALNERO.MIA.Oae
{
    public class OaeLoader : Loader
    {
        /// <summary>
        /// Does nothing when no session is open (id 0); otherwise loads the current session and
        /// combines the fld_test_data blob of each of its tests through AppendArray.
        /// </summary>
        protected override void WriteEditSession()
        {
            if (im.CurrentSessionId == 0)
                return;
            Byte[] datArr = new Byte[0];
            ISession ses = im.GetSessionObject;
            ses.Id = im.CurrentSessionId;
            ses.Load();
            DataRowCollection testRows = ses.GetTestList().Tables[0].Rows;
            foreach (DataRow testRow in testRows)
                datArr = AppendArray((Byte[])testRow["fld_test_data"], datArr);
            // When the session has no test data, no file is written and any existing editERA.iad
            // stays as it is.
            if (datArr.Length > 0)
            {
                FileStream fstrm = new FileStream(ModulePath.FullName + "editERA.iad", FileMode.Create,
                    FileAccess.Write, FileShare.None);
                System.IO.BinaryWriter bWriter = new BinaryWriter(fstrm);
                bWriter.Write(datArr);
                fstrm.Close();
            }
        }

        /// <summary>
        /// Walks every session in the client's session list, keeps only rows whose fld_groupname
        /// equals ModuleName, and gathers their test blobs into one array for hist.iad.
        /// </summary>
        protected override void SaveSessionsToXml()
        {
            DataSet sesList = client.GetSessionList();
            if (sesList == null)
                return;
            DataRowCollection rows = sesList.Tables[0].Rows;
            if (rows == null)
                return;
            Byte[] datArr = new Byte[0];
            foreach (DataRow row in rows)
            {
                ISession ses = im.GetSessionObject;
                ses.Id = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
                ses.Load();
                // The comparison is ordinal and case-sensitive, so for DPOAEModule the group must
                // be exactly "DPOAE".
                if (Convert.ToString(row["fld_groupname"], CultureInfo.InvariantCulture) != ModuleName)
                    continue;
                DataRowCollection testRows = ses.GetTestList().Tables[0].Rows;
                foreach (DataRow testRow in testRows)
                    datArr = AppendArray((Byte[])testRow["fld_test_data"], datArr);
            }
            // When no matching test data exists, no hist.iad is created and an older one is
            // removed.
            if (datArr.Length > 0)
            {
                FileStream fstrm = new FileStream(ModulePath.FullName + "hist.iad", FileMode.Create,
                    FileAccess.Write, FileShare.None);
                BinaryWriter bWriter = new BinaryWriter(fstrm);
                bWriter.Write(datArr);
                fstrm.Close();
            }
            else
                DeleteFile(ModulePath.FullName + "hist.iad");
        }

        /// <summary>
        /// Reads the first line of appname.iad. If opening or reading throws for any reason, such
        /// as a missing file, the catch recreates the file with a default application name, and the
        /// base window starts in either case.
        /// </summary>
        protected override void StartModuleInterfaceWindow()
        {
            try
            {
                String firstLn;
                StringBuilder sb = new StringBuilder();
                FileStream fstrm = new FileStream(ModulePath.FullName + "appname.iad", FileMode.Open,
                    FileAccess.Read, FileShare.ReadWrite);
                using (StreamReader reader = new StreamReader(fstrm, Encoding.UTF8))
                {
                    firstLn = reader.ReadLine();
                    sb.Append(firstLn);
                }
                fstrm.Close();
            }
            catch
            {
                FileStream fstrm = new FileStream(ModulePath.FullName + "appname.iad", FileMode.Create,
                    FileAccess.Write, FileShare.None);
                using (StreamWriter writer = new StreamWriter(fstrm, Encoding.ASCII))
                    writer.Write("ZenmeToII");
                fstrm.Close();
            }
            base.StartModuleInterfaceWindow();
        }

        /// <summary>
        /// The edit file is imported before the base exit logic runs.
        /// </summary>
        protected override void ExitModule()
        {
            CheckForEditFile();
            base.ExitModule();
        }

        /// <summary>
        /// Fields are written in a fixed order, separated by commas, and the last field (email) has
        /// no trailing comma.
        /// </summary>
        protected override void SaveClientInfo()
        {
            StringBuilder sb = new StringBuilder();
            String comma = ",";
            Char zero = Convert.ToChar("0", CultureInfo.InvariantCulture);
            sb.Append(Encaps(client.FirstName) + comma);
            sb.Append(Encaps(client.LastName) + comma);
            DateTime dt = ToDateTime(client.BirthDate);
            // The birth date is year, month and day with no separator, and month and day are
            // padded to two digits, so 5 March 2001 gives "20010305".
            sb.AppendFormat("\"{0}{1}{2}\"" + comma, dt.Year.ToString(CultureInfo.InvariantCulture).PadLeft(2,
                    zero), dt.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, zero),
                dt.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, zero));
            sb.Append(Encaps(client.PersonNumber.ToString(CultureInfo.InvariantCulture)) + comma);
            sb.Append(Encaps(client.Address + " " + client.Address2) + comma);
            sb.Append(Encaps(client.City) + comma);
            sb.Append(Encaps(client.State) + comma);
            sb.Append(Encaps(client.ZipCode) + comma);
            String temp = "";
            // Finds the specific culture whose LCID matches the country id and keeps the text
            // inside its last parentheses. For example, "English (United States)" has length 23
            // and "(" at 8, so Substring(9, 13) yields "United States" without the closing
            // parenthesis.
            foreach (System.Globalization.CultureInfo info
                in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                if (info.LCID == client.CountryId)
                {
                    temp = info.DisplayName;
                    int pos = temp.LastIndexOf("(");
                    temp = temp.Substring(pos + 1, temp.Length - pos - 2);
                    sb.Append(Encaps(temp) + ",");
                    break;
                }
            // When no culture matches, an empty field is still written so that later columns keep
            // their positions.
            if (temp.Length == 0)
                sb.Append(Encaps((String.Empty)) + comma);
            // The creation date uses dashes, unlike the birth date, so 5 March 2001 gives
            // "2001-03-05".
            dt = ToDateTime(client.CreateDate);
            sb.AppendFormat("\"{0}-{1}-{2}\"" + comma, dt.Year.ToString(CultureInfo.InvariantCulture).PadLeft(2,
                zero), dt.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, zero),
                dt.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, zero));
            sb.Append(Encaps(examiner.Initials) + comma);
            // Two empty fields hold fixed positions between the examiner initials and the sex
            // field.
            sb.Append(Encaps(String.Empty) + comma);
            sb.Append(Encaps(String.Empty) + comma);
            // True gives M and false gives F; an unknown value is written as a quoted single
            // space.
            if (client.Male != null)
                sb.Append(Encaps(client.Male.Value ? "M" : "F") + comma);
            else
                sb.Append("\" \"" + comma);

            sb.Append(Encaps(client.Telephone) + comma);
            sb.Append(Encaps(instrument.InstrumentName) + comma);
            sb.Append(Encaps(hardwareGroup.Id.ToString(CultureInfo.InvariantCulture)) + comma);
            sb.Append(Encaps(hardwareGroup.GroupName) + comma);
            sb.Append(Encaps(client.Email));

            FileStream fstrm = new FileStream(ModulePath.FullName + "cpr.iad", FileMode.Create,
                FileAccess.Write, FileShare.None);
            using (StreamWriter writer = new StreamWriter(fstrm, Encoding.Default))
                writer.WriteLine(sb);
            fstrm.Close();
        }

        /// <summary>
        /// Follows the same layout rules as SaveClientInfo and writes to company.iad: id, unique
        /// id, name, address, city, state, zip, country, phone, fax, creation date as
        /// "20010305"-style digits, then email.
        /// </summary>
        protected override void SaveClinicInfo()
        {
            StringBuilder sb = new StringBuilder();
            String comma = ",";
            Char zero = Convert.ToChar("0", CultureInfo.InvariantCulture);
            sb.Append(Encaps(clinic.Id.ToString(CultureInfo.InvariantCulture)) + comma);
            sb.Append(Encaps(clinic.UniqueId) + comma);
            sb.Append(Encaps(clinic.Name) + comma);
            sb.Append(Encaps(clinic.Address + " " + clinic.Address2) + comma);
            sb.Append(Encaps(clinic.City) + comma);
            sb.Append(Encaps(clinic.State) + comma);
            sb.Append(Encaps(clinic.ZipCode) + comma);
            String temp = "";
            foreach (System.Globalization.CultureInfo info
                in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                if (info.LCID == clinic.CountryId)
                {
                    temp = info.DisplayName;
                    int pos = temp.LastIndexOf("(");
                    temp = temp.Substring(pos + 1, temp.Length - pos - 2);
                    sb.Append(Encaps(temp) + comma);
                    break;
                }
            if (temp.Length == 0)
                sb.Append(Encaps((String.Empty)) + comma);

            sb.Append(Encaps(clinic.Telephone) + comma);
            sb.Append(Encaps(clinic.FaxNumber) + comma);

            DateTime dt = ToDateTime(clinic.CreateDate);
            sb.AppendFormat("\"{0}{1}{2}\"" + comma, dt.Year.ToString(CultureInfo.InvariantCulture).PadLeft(2, zero),
                dt.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, zero),
                dt.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, zero));

            sb.Append(Encaps(clinic.Email));
            FileStream fstrm = new FileStream(ModulePath.FullName + "company.iad", FileMode.Create,
                FileAccess.Write, FileShare.None);
            using (StreamWriter writer = new StreamWriter(fstrm, Encoding.Default))
                writer.WriteLine(sb);
            fstrm.Close();
        }

        /// <summary>
        /// Runs only when the module is enabled and the edit file exists. The file's whole content
        /// becomes the test data of one new test in the current session, after every existing test
        /// of that session is deleted.
        /// </summary>
        private void CheckForEditFile()
        {
            FileInfo fileInfo = new FileInfo(ModulePath.FullName + EditFilename);
            if (ModuleEnabled == false) return;
            if (fileInfo.Exists)
            {
                byte[] byteArr;
                FileStream fstrm = new FileStream(fileInfo.FullName, FileMode.Open,
                    FileAccess.Read, FileShare.ReadWrite);
                BinaryReader reader = new BinaryReader(fstrm);
                byteArr = reader.ReadBytes((int)fstrm.Length);
                fstrm.Close();
                ISession session = im.GetSessionObject;
                session.Id = im.CurrentSessionId;
                session.Load();
                // With no current session (id 0), the tests are left alone, but the file is still
                // deleted below.
                if (session.Id != 0)
                {
                    // One test object is reused for every deletion by changing its Id.
                    ITest test = im.GetTestObject;
                    DataSet dSet = session.GetTestList();
                    foreach (DataRow dRow in dSet.Tables[0].Rows)
                    {
                        test.Id = Convert.ToInt32(dRow["fld_id"], CultureInfo.InvariantCulture);
                        test.Delete();
                    }
                    // A fresh test object is fetched for the new test rather than reusing the one
                    // used for deletions.
                    test = im.GetTestObject;
                    test.SessionId = session.Id;
                    test.TestData = byteArr;
                    test.SaveNew();
                }
                // A failed delete is ignored, so the leftover file would be imported again on the
                // next exit.
                try
                {
                    fileInfo.Delete();
                }
                catch {}
            }
        }
    }
}
