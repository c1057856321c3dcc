/*
 * Moves VNG session data between the database and files in the module folder. SaveSessionsToXml
 * first lets CheckForExistingFiles import or discard leftovers, then writes each test of each
 * matching session to a numbered backupfile and the document list to doclist.iad. SaveClientInfo
 * and SaveClinicInfo write cpr.iad and company.iad as single comma-separated lines. On exit, or
 * when leftovers are accepted, SaveSessionToDB walks the files session by session, finds or
 * creates each session from its 000 header file, applies new, edited and deleted test files, and
 * stores doclist.iad back into the client's XML.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using System.Data.OleDb;
using System.Globalization;

using ZALNERO.MIA.Vng.Properties;

using ZenveNo.WELBEVIO;
using ZenveNo.WELBEVIO.Shell;

namespace ZALNERO.MIA.IAB2loader
	{
	/// <summary>
	/// Loader for the VNG module.
	/// </summary>
	public class VngLoader : Loader
		{
		/// <summary>
		/// Default file names; VNGModule replaces them through the ConfigFilename and MultiFile
		/// setters.
		/// </summary>
		private string configFilename = "Ep10.i2a";
		private string dataFileName = "YESAUD.iad";
		private bool multiFile = false;

		/// <summary>
		/// Is called before the module is loaded. By implementing this function the MIA can load files and other stuff
		/// only accessible by the MIA.
		/// </summary>
		protected override string GetExternalModulePath()
			{
			string strTemp;
			StringBuilder stbTemp = new StringBuilder();
			Microsoft.Win32.RegistryKey regKey;
			DirectoryInfo di,dInstall;
			FileStream fsRead;
			StreamReader reader;
			string[] splitStr;

			// Any failure while locating the folder returns an empty path, including the case
			// where both registry keys are missing and regKey stays null.
			try
				{
				regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Evrovex\ZenmeTo");
				if (regKey == null)
					{ regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Medical Equipment\ZenmeTo"); }

				dInstall = new DirectoryInfo((string)regKey.GetValue("InstallPath"));
				// InstallPath is joined without adding a separator, so it must end in a backslash
				// for the module folder to resolve beneath it.
				di = new DirectoryInfo(dInstall.FullName + ModuleFolderName + @"\");
				}
			catch
				{
				return "";
				}

			// This read is outside the try, so a missing config file throws to the caller instead
			// of returning an empty path.
			fsRead = new FileStream(di.FullName + configFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			using (reader = new StreamReader(fsRead, System.Text.Encoding.Default))
				{
				// Lines are joined with no separator, so a value split across lines is read as
				// one.
				while ((strTemp = reader.ReadLine()) != null)
					{ stbTemp.Append(strTemp); }
				fsRead.Close();
				}
			// Quotes are stripped and the text split on commas; exactly two fields are required,
			// and the second is returned. For "A","B" the result is B.
			string strConfig = stbTemp.ToString().Replace("\"","");
			splitStr = strConfig.Split(',');
			if (splitStr.Length != 2)
				{ return ""; }
			else
				{ return splitStr[1]; }
			}


		/// <summary>
		/// Save a session to XML.
		/// </summary>
		protected override void SaveSessionsToXml()
			{
			// Leftover files are imported or discarded first, because the export below reuses the
			// same backupfile names.
			CheckForExistingFiles();

			DataSet dsSessions = client.GetSessionList();
			if (dsSessions == null)
				{ return; }

			DataRowCollection rows = dsSessions.Tables[0].Rows;
			if (rows == null)
				{ return; }

			char paddingChar = Convert.ToChar("0", System.Globalization.CultureInfo.InvariantCulture);

			// Counts only sessions whose group matches ModuleName, so numbers run 1, 2, 3 without
			// gaps. SaveSessionToDB later walks the same numbers from 1 and stops at the first one
			// with no header file.
			int filenumber = 1;
			foreach (DataRow r in rows)
				{
				// Every row is loaded, including rows whose group does not match and that are
				// skipped below.
				ISession s = im.GetSessionObject;
				s.Id = Convert.ToInt32(r["fld_id"], System.Globalization.CultureInfo.InvariantCulture);
				s.Load();

				if (Convert.ToString(r["fld_groupname"], System.Globalization.CultureInfo.InvariantCulture) == ModuleName)
					{
					int testcounter = 0;

					DataRowCollection testRows = s.GetTestList().Tables[0].Rows;
					foreach (DataRow testRow in testRows)
						{
						// Name is session number then test index, each padded to three digits;
						// session 2, test 0 gives backupfile002000.iad. Index 000 is the session
						// file that GetSession parses.
						string filename = @"backupfile" + filenumber.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(3, paddingChar) + testcounter.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(3, paddingChar) + @".iad";

						// FileMode.Create overwrites an existing file. Each file holds only the
						// raw fld_test_data bytes of one test.
						FileStream fs = new FileStream(ModulePath.FullName + filename, FileMode.Create, FileAccess.Write, FileShare.None);
						BinaryWriter bw = new BinaryWriter(fs);
						bw.Write((byte[])testRow["fld_test_data"]);
						fs.Close();

						testcounter++;
						}

					filenumber++;
					}
				}

			// Writes doclist.iad so that SaveDocList can store it back when the files are
			// imported.
			SaveDocListToFile(client);

			}


		/// <summary>
		/// Called before the application closes.
		/// The session to use is taken from the Client Object.
		/// </summary>
		protected override void ExitModule()
			{
			// Import must run before CleanUpFiles; deleting first would discard the backup files
			// before they are read.
			SaveSessionToDB(client);
			CleanUpFiles();
			Deactivate();
			}


		/// <summary>
		/// Delete the files starting with "backupfile"
		/// </summary>
		private void DeleteDataFiles()
			{
			// The wildcard covers every backupfile name, including the c, e and d variants.
			foreach (FileInfo fi in ModulePath.GetFiles(@"backupfile*.*"))
				{ this.DeleteFile(fi.FullName); }
			DeleteFile(ModulePath.FullName + @"doclist.iad");
			}


		/// <summary>
		/// Module files are removed before the base cleanup runs.
		/// </summary>
		protected override void CleanUpFiles()
			{
			DeleteDataFiles();
			base.CleanUpFiles();
			}


		/// <summary>
		/// Save the client information to the module specific file.
		/// </summary>
		protected override void SaveClientInfo()
			{
			DateTime dt;
			StringBuilder stbString = new StringBuilder();
			string delimiter = @",";
			char zero = Convert.ToChar(@"0", System.Globalization.CultureInfo.InvariantCulture);

			// Field order is fixed: ReadFileClient takes the client Id from field 19, the last of
			// the 20 fields written here.
			stbString.Append(Encaps(client.FirstName) + delimiter); //First name
			stbString.Append(Encaps(client.LastName) + delimiter); //Last name

			dt = ToDateTime(client.BirthDate);
			// Birth date is written compactly as year, month, day; month and day are padded to two
			// digits, so month 3 becomes 03.
			stbString.AppendFormat(@"""{0}{1}{2}""" + delimiter,
				dt.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero),
				dt.Month.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero),
				dt.Day.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero));
			stbString.Append(Encaps(client.PersonNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)) + delimiter);
			stbString.Append(Encaps(client.Address + @" " + client.Address2) + delimiter);
			stbString.Append(Encaps(client.City) + delimiter);
			stbString.Append(Encaps(client.State) + delimiter);
			stbString.Append(Encaps(client.ZipCode) + delimiter);

			//Get Country
			string country = "";
			// The country is the text inside the last parentheses of the DisplayName of the
			// specific culture whose LCID equals CountryId. For "English (United States)", i is 8
			// and Substring(9, 13) gives United States.
			CultureInfo[] cInfos = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			foreach (CultureInfo ci in cInfos)
				{
				if (ci.LCID == client.CountryId)
					{
					country = ci.DisplayName;
					int i = country.LastIndexOf("(");
					country = country.Substring(i + 1, country.Length - i - 2);

					stbString.Append(Encaps(country) + @",");
					break;
					}
				}
			// An empty quoted field keeps later fields at their positions when no culture matches.
			if (country.Length == 0)
				{ stbString.Append(Encaps(string.Empty) + delimiter); }

			dt = ToDateTime(client.CreateDate);
			stbString.AppendFormat(@"""{0}-{1}-{2}""" + delimiter,
				dt.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero),
				dt.Month.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero),
				dt.Day.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero));
			stbString.Append(Encaps(examiner.Initials) + delimiter);
			stbString.Append(Encaps(string.Empty) + delimiter);
			stbString.Append(Encaps(string.Empty) + delimiter);

			// An unknown sex is written as a quoted space.
			if (client.Male != null)
				{ stbString.Append(Encaps(client.Male.Value ? "M" : "F") + delimiter); }
			else
				{ stbString.Append("\" \"" + delimiter); }

			stbString.Append(Encaps(client.Telephone) + delimiter);
			stbString.Append(Encaps(instrument.InstrumentName) + delimiter);
			stbString.Append(Encaps(hardwareGroup.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)) + delimiter);
			stbString.Append(Encaps(hardwareGroup.GroupName) + delimiter);
			stbString.Append(Encaps(client.Email) + delimiter);
			// Client Id is the final field, index 19 after splitting; ReadFileClient depends on
			// this position.
			stbString.Append(Encaps(client.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)));


			// Written with the system's default ANSI code page, the same encoding ReadFileClient
			// uses when reading it.
			FileStream fs = new FileStream(ModulePath.FullName + @"cpr.iad", FileMode.Create, FileAccess.Write, FileShare.None);
			using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default))
				{ sw.WriteLine(stbString); }

			fs.Close();
			}


		/// <summary>
		/// Save the clinic information to the module specific file.
		/// </summary>
		protected override void SaveClinicInfo()
			{
			DateTime dt;
			StringBuilder stbString = new StringBuilder();
			char zero = Convert.ToChar(@"0", System.Globalization.CultureInfo.InvariantCulture);

			// Produces a single comma-separated line in company.iad; the country is derived the
			// same way as in SaveClientInfo.
			stbString.Append(Encaps(clinic.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)) + @",");
			stbString.Append(Encaps(clinic.UniqueId) + @",");
			stbString.Append(Encaps(clinic.Name) + @",");
			stbString.Append(Encaps(clinic.Address + @" " + clinic.Address2) + @",");
			stbString.Append(Encaps(clinic.City) + @",");
			stbString.Append(Encaps(clinic.State) + @",");
			stbString.Append(Encaps(clinic.ZipCode) + @",");

			//Get Country
			string country = "";
			CultureInfo[] cInfos = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			foreach (CultureInfo ci in cInfos)
				{
				if (ci.LCID == clinic.CountryId)
					{
					country = ci.DisplayName;
					int i = country.LastIndexOf("(");
					country = country.Substring(i + 1, country.Length - i - 2);

					stbString.Append(Encaps(country) + @",");
					break;
					}
				}
			if (country.Length == 0)
				{ stbString.Append(Encaps(string.Empty) + @","); }

			stbString.Append(Encaps(clinic.Telephone) + @",");
			stbString.Append(Encaps(clinic.FaxNumber) + @",");

			dt = ToDateTime(clinic.CreateDate);
			// Creation date uses the compact year-month-day form, with no dashes, unlike the
			// client's creation date.
			stbString.AppendFormat(@"""{0}{1}{2}"",",
				dt.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero),
				dt.Month.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero),
				dt.Day.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, zero));
			stbString.Append(Encaps(clinic.Email));

			FileStream fs = new FileStream(ModulePath.FullName + @"company.iad", FileMode.Create, FileAccess.Write, FileShare.None);
			using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default))
				{ sw.WriteLine(stbString); }

			fs.Close();
			}




		/// <summary>
		/// Called when starting the module.
		/// </summary>
		private void CheckForExistingFiles()
			{
			// In multi-file mode dataFileName is doclist.iad, which each export writes, so any
			// earlier export triggers this prompt.
			FileInfo fiTemp = new FileInfo(ModulePath.FullName + dataFileName);
			if (fiTemp.Exists || ModulePath.GetFiles(@"backupfile*.iad").Length > 0)
				{
				if (MessageBox.Show(global::ZALNERO.MIA.Vng.Properties.Resources.SaveData,
				global::ZALNERO.MIA.Vng.Properties.Resources.Save,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question)
						== DialogResult.Yes)
					{
					// If the user answers Yes but cpr.iad is absent, nothing is imported and no
					// files are deleted.
					FileInfo fi = new FileInfo(ModulePath.FullName + @"cpr.iad");
					if (fi.Exists)
						{
						IClient c = ReadFileClient(fi.FullName);
						// Id 0 means cpr.iad could not be parsed; the files are then deleted
						// without importing.
						if (c.Id != 0)
							{ SaveSessionToDB(c); }
						this.DeleteDataFiles();
						return;
						}
					}
				else
					{ this.DeleteDataFiles(); }
				}
			}


		/// <summary>
		/// Open and read the file "cpr.iad"
		/// </summary>
		private IClient ReadFileClient(string file)
			{
			IClient c = im.GetClientObject;

			int id;
			string info;
			StringBuilder stbTemp = new StringBuilder();
			string strTemp;
			FileStream fsRead = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			using (StreamReader reader = new StreamReader(fsRead, System.Text.Encoding.Default))
				{
				// Only the first line is read; SaveClientInfo writes everything on one line.
				strTemp = reader.ReadLine();
				stbTemp.Append(strTemp);
				}
			fsRead.Close();

			info = stbTemp.ToString();

			// Splitting on quote-comma-quote leaves a stray quote on the first and last fields,
			// which Replace removes from field 19.
			string[] parms = info.Split(new string[] { "\",\"" }, StringSplitOptions.None);
			try
				{
				// Any parse or index failure yields Id 0, which the caller treats as no client.
				strTemp = parms[19].Replace("\"", "");
				id = Convert.ToInt32(strTemp, System.Globalization.CultureInfo.InvariantCulture);
				}
			catch
				{ id = 0; }

			c.Id = id;
			c.Load();

			return c;
			}


		/// <summary>
		/// Duplicate the existing upload dialog.
		/// </summary>
		private void SaveSessionToDB(IClient c)
			{
			// Returns before any file is read when the module is disabled, so doc list handling is
			// skipped as well.
			if (!ModuleEnabled)
				{ return; }

			int sessionCounter = 1;
			while (true)
				{
				String sessionNr = sessionCounter.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(3, Convert.ToChar(@"0", System.Globalization.CultureInfo.InvariantCulture));
				DirectoryInfo module = new DirectoryInfo(ModulePath.FullName);
				FileInfo[] sessionFiles = module.GetFiles(@"backupfile*.iad");

				// Files are not removed inside this loop, so this check only stops it when the
				// folder holds no backup files at all.
				if (sessionFiles.Length == 0)
					{ break; }

				// Returns null when session number N has no header file or a short header, which
				// ends the loop at the first gap.
				ISession s = GetSession(sessionNr, c);

				if (s == null)
					{ break; }

				// File names are backupfile, three session digits, three test digits, then an
				// optional letter: c marks new tests, e edited tests and d deleted ones. The
				// export writes no letter.
				sessionFiles = module.GetFiles(@"backupfile" + sessionNr + @"*c.iad");
				if (sessionFiles.Length > 0)
					{ SaveNewTests(sessionFiles, s); }

				sessionFiles = module.GetFiles(@"backupfile" + sessionNr + @"*e.iad");
				if (sessionFiles.Length > 0)
					{ SaveEditedTests(sessionFiles, s); }

				sessionFiles = module.GetFiles(@"backupfile" + sessionNr + @"*d.iad");
				if (sessionFiles.Length > 0)
					{ DeleteTests(sessionFiles, s); }

				sessionCounter++;
				}

			SaveDocList(c);
			}

		private ISession GetSession(string paddedNumber, IClient c)
			{
			ISession s;
			// The pattern matches the 000 header file with or without a suffix letter; only the
			// first match is used.
			FileInfo[] sessionFile = ModulePath.GetFiles(@"backupfile" + paddedNumber + @"000*.iad");
			if (sessionFile.Length == 0)
				{ return null; }

			FileStream fs = new FileStream(sessionFile[0].FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			BinaryReader br = new BinaryReader(fs);
			byte[] byteIn = br.ReadBytes((int)fs.Length);
			fs.Close();

			// The header must split into at least seven fields; fields[2] is the creation date
			// CreateNewSession looks up.
			string[] fields = ParseSession(byteIn);
			if (fields.Length > 6)
				{
				string name = fields[0];
				// The first character is dropped only from names longer than one character.
				if (name.Length > 1)
					{ name = name.Substring(1, name.Length - 1); }
				s = CreateNewSession(fields[2], name, fields[6], c);
				}
			else
				{ return null; }

			return s;
			}

		/// <summary>
		/// Save the doc list just after exporting
		/// </summary>
		private void SaveDocListToFile(IClient c)
			{
			string temp = "";
			try
				{
				XmlDocument xml = new XmlDocument();
				xml.LoadXml(c.XmlInfo);

				XmlElement root = xml.DocumentElement;

				// Missing, empty or unparsable XML leaves temp empty because the exception is
				// swallowed.
				XmlNodeList xnl = root.SelectNodes(@"/root/" + ModuleName + @"/documents");
				if (xnl.Count > 0)
					{ temp = xnl[0].InnerText; }
				}
			catch { }
			try
				{
				string strDocListPath;
				strDocListPath = this.ModulePath + @"doclist.iad";

				// The file is written even when temp is empty, so in multi-file mode a later start
				// always finds dataFileName.
				FileStream fs = new FileStream(strDocListPath, FileMode.Create, FileAccess.Write, FileShare.Read);
				using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default))
					{
					sw.Write(temp);
					}
				}
			catch { }
			}

		/// <summary>
		/// Save the document list to the clients xml-field
		/// </summary>
		private void SaveDocList(IClient c)
			{
			StringBuilder stbTemp = new StringBuilder();
			try
				{
				string strDocListPath;
				strDocListPath = this.ModulePath + @"doclist.iad";
				// A missing or unreadable doclist.iad yields an empty list.
				FileStream fs = new FileStream(strDocListPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				using (StreamReader reader = new StreamReader(fs, System.Text.Encoding.Default))
					{
					stbTemp.Append(reader.ReadToEnd());
					}
				}
			catch { }

			XmlDocument xml = new XmlDocument();
			XmlElement root;
			// If the client's XML does not parse, a new document with a root element replaces it,
			// dropping whatever was stored before.
			try
				{
				xml.LoadXml(c.XmlInfo);
				root = xml.DocumentElement;
				}
			catch
				{
				root = xml.CreateElement(@"root");
				xml.AppendChild(root);
				}

			// The absolute path also fits a freshly created document because that root element is
			// named root.
			XmlNode xnodeDoc = root.SelectSingleNode(@"/root/" + ModuleName + @"/documents");
			if (xnodeDoc == null)
				{
				XmlElement moduleRoot = xml.CreateElement(ModuleName);
				XmlElement doclist = xml.CreateElement(@"documents");
				XmlCDataSection doclistText = xml.CreateCDataSection(stbTemp.ToString());

				doclist.AppendChild(doclistText);
				moduleRoot.AppendChild(doclist);
				root.AppendChild(moduleRoot);
				}
			else
				{
				// RemoveAll clears the node's children and attributes before the new CDATA text is
				// added.
				xnodeDoc.RemoveAll();
				XmlCDataSection doclistText = xml.CreateCDataSection(stbTemp.ToString());
				xnodeDoc.AppendChild(doclistText);
				}

			// The rebuilt XML is written back and the client saved.
			c.XmlInfo = xml.InnerXml;
			c.Save();
			}

		/// <summary>
		/// Call the defined sp to delete test and session
		/// </summary>
		private void DeleteTests(FileInfo[] files, ISession s)
			{
			// The test list is read once, before any delete.
			DataSet dsTests = s.GetTestList();
			foreach (FileInfo fi in files)
				{
				// Characters 13 to 15 are the test index after the ten letters of backupfile and
				// three session digits. backupfile002005d.iad gives 5.
				int num = Convert.ToInt32(fi.Name.Substring(13, 3), System.Globalization.CultureInfo.InvariantCulture);
				// Index 0 is the header file and deletes the whole session.
				if (num == 0)
					{ s.Delete(); }
				else
					{
					try
						{
						ITest t = im.GetTestObject;
						// The index is a row position in the test list as read before any delete,
						// so it relies on the list order matching the export.
						t.Id = Convert.ToInt32(dsTests.Tables[0].Rows[num]["fld_id"], System.Globalization.CultureInfo.InvariantCulture);
						t.Load();
						if (t.Id != 0)
							{ t.Delete(); }
						}
					catch { }
					}
				}
			}

		/// <summary>
		/// Saves the edit test/testGroup to database.
		/// </summary>
		private void SaveEditedTests(FileInfo[] files, ISession s)
			{
			foreach (FileInfo fi in files)
				{
				byte[] byteArr;
				// Unlike DeleteTests, the list is read again for each file.
				DataSet dsTests = s.GetTestList();
				int num = Convert.ToInt32(fi.Name.Substring(13, 3), System.Globalization.CultureInfo.InvariantCulture);

				try
					{
					ITest t = im.GetTestObject;
					// A missing row or a failed save is swallowed, skipping that file.
					t.Id = Convert.ToInt32(dsTests.Tables[0].Rows[num]["fld_id"], System.Globalization.CultureInfo.InvariantCulture);
					t.Load();
					if (t.Id != 0)
						{
						byteArr = this.ReadBytesFromFile(fi);
						t.TestData = byteArr;
						t.Save();
						}
					}
				catch { }
				}
			}

		private void SaveNewTests(FileInfo[] files, ISession s)
			{
			// Name order puts the header (000) first; GetFiles does not sort on every file system.
			Array.Sort(files, (a, b) => string.CompareOrdinal(a.Name, b.Name));
			foreach (FileInfo fi in files)
				{
				byte[] byteArr = ReadBytesFromFile(fi);
				// The test name comes from fields[1], so a non-header file must split into at
				// least two fields.
				string[] fields = ParseSession(byteArr);

				ITest t = im.GetTestObject;
				t.SessionId = s.Id;
				t.TestData = byteArr;


				// The 000 header file is also saved as a new test, with no name set.
				if (Convert.ToInt32(fi.Name.Substring(13, 3), System.Globalization.CultureInfo.InvariantCulture) > 0)
					{ t.TestName = fields[1]; }
				t.SaveNew();
				}
			}


		private string[] ParseSession(byte[] byteIn)
			{
			// ASCII decoding turns any byte above 127 into a question mark before splitting.
			System.Text.ASCIIEncoding encode = new System.Text.ASCIIEncoding();
			string testStr = encode.GetString(byteIn);

			char separatorChar = Convert.ToChar(31);
			//// value = 31 ie. split.
			return testStr.Split(separatorChar);
			}


		/// <summary>
		/// Find a sessiongroup with the date specified in "createdate"
		/// </summary>
		private ISessionGroup FindSessionGroup(string createdate)
			{
			// Sessions and groups are matched on the creation-date string; callers treat Id 0 as
			// not found.
			ISessionGroup sg = im.GetSessionGroupObject;
			sg.CreateDate = createdate.ToString(CultureInfo.InvariantCulture);
			sg.Load();
			return sg;
			}

		private ISession CreateNewSession(string createDate, string sessionName, string sessionDescription, IClient c)
			{
			// An existing session is looked up by creation date; Id 0 after Load means none
			// matched.
			ISession aNewSession = im.GetSessionObject;
			aNewSession.CreateDate = createDate;
			aNewSession.Load();
			if (aNewSession.Id == 0)
				{
				// The group is found by the same date string, or one is created for the client.
				ISessionGroup sg = this.FindSessionGroup(aNewSession.CreateDate);
				if (sg.Id == 0)
					{ sg.Id = this.CreateNewSessionGroup(c); }

				// CreateDate is set again after Load.
				aNewSession.CreateDate = createDate;
				aNewSession.UpdateDate = aNewSession.CreateDate;
				aNewSession.ExaminerId = im.CurrentExaminerId;

				aNewSession.SessionGroupId = sg.Id;
				aNewSession.SessionName = sessionName;
				aNewSession.SessionSettings = "";
				aNewSession.SessionInstrumentId = im.CurrentInstrumentId;
				aNewSession.HardwareGroupId = this.hardwareGroup.Id;
				aNewSession.HardwareId = this.instrument.HardwareId;

				aNewSession.SaveNew();
				}
			else
				{
				// An existing session is saved only when its name changed, with UpdateDate set to
				// now.
				if (aNewSession.SessionName != sessionName)
					{
					aNewSession.SessionName = sessionName;
					aNewSession.UpdateDate = System.DateTime.Now.ToString(CultureInfo.InvariantCulture);
					aNewSession.Save();
					}
				}
			return aNewSession;
			}


		private int CreateNewSessionGroup(IClient c)
			{
			// The client's last group is reused when its CreateDate equals today's invariant date
			// string and its Id is nonzero; otherwise a new group dated today is saved and
			// attached to the client.
			int lastGroupId = c.GetLastSessionGroupId();
			ISessionGroup sgNew = im.GetSessionGroupObject;
			sgNew.Id = lastGroupId;
			sgNew.Load();
			if (sgNew.CreateDate != System.DateTime.Today.ToString(CultureInfo.InvariantCulture) || sgNew.Id == 0)
				{
				sgNew.CreateDate = System.DateTime.Today.ToString(CultureInfo.InvariantCulture);
				sgNew.UpdateDate = sgNew.CreateDate;
				// Description uses the current culture, while CreateDate uses the invariant
				// culture.
				sgNew.Description = System.DateTime.Today.ToString();
				sgNew.SaveNew();
				c.AddSessionGroup(sgNew.Id, im.CurrentExaminerId);
				}
			return sgNew.Id;
			}


		private byte[] ReadBytesFromFile(FileInfo fi)
			{
			byte[] byteArr;

			FileStream fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			BinaryReader br = new BinaryReader(fs);
			// The length is cast to int, so the whole file is read into one array.
			byteArr = br.ReadBytes((int)fs.Length);
			fs.Close();

			return byteArr;
			}


		/// <summary>
		/// Gets the filename of the *.i2a file.
		/// </summary>
		public string ConfigFilename
			{
			get { return this.configFilename; }
			set { this.configFilename = value; }
			}

		/// <summary>
		/// Gets the datafilename *.iad.
		/// </summary>
		public string DataFileName
			{
			get { return this.dataFileName; }
			set { this.dataFileName = value; }
			}

		/// <summary>
		/// Setting true forces the data file name to doclist.iad; setting false leaves the current
		/// name unchanged.
		/// </summary>
		public bool MultiFile
			{
			get { return this.multiFile; }
			set
				{
				this.multiFile = value;
				if (value)
					{ this.dataFileName = @"doclist.iad"; }
				}
			}
		}
	}
