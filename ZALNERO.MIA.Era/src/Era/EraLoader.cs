/*
 * Base loader for these instrument modules that moves measurement data between files in the module
 * folder and the session database. On exit, SaveSessionToDB first stores the data file, or an
 * edited file, as a test of the current session. When a continue file exists, SaveSessionsToXml
 * then exports all of this module's tests for the client into hist.iad plus a session-id list and
 * prepares the next session. Otherwise the working files are deleted and the module is
 * deactivated. The currentSession and currentSessionGroup fields carry state between these steps,
 * and in multi-file mode the data comes from numbered BackupFile chunks joined by AppendArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

using ZALNERO.MIA.Era.Properties;
using ZenveNo.WELBEVIO;
using ZALNERO.MIA.IAB2loader;
using ZenveNo.WELBEVIO.Shell;
using File = System.IO.File;

//  DYNAMIC LIBRARY CLASS LIBRARY
namespace ZALNERO.MIA.Era
{
    /// <summary>
    /// Defines the EraLoader class.
    /// This is the milestone class for EraLoader projects. 
    /// EraLoader Modules should inherit from this.
    /// 
    /// </summary>
    public class EraLoader : Loader
    {
        #region Component
        /// <summary>
        /// Shared by all instances and replaced by each constructor call; CheckForExistingFiles
        /// reads its prompt texts from it.
        /// </summary>
        private static System.ComponentModel.ComponentResourceManager rm;
        #endregion
       
        #region Public Properties
        /// <summary>
        /// Gets or sets the configuration file name to test for (for DB).
        /// </summary>
        /// <value>The configuration file.</value>
        public string ConfigFilename
        {
            get { return configFilename; }
            set { configFilename = value; }
        }

        /// <summary>
        /// Gets or sets the name of the data file.
        /// </summary>
        /// <value>The name of the data file.</value>
        public string DataFileName
        {
            get { return dataFileName; }
            set { dataFileName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the measure file.
        /// </summary>
        /// <value>The name of the measure file.</value>
        public string MeasureFileName
        {
            get { return measureFileName; }
            set { measureFileName = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether multiple file chunks may exist.
        /// </summary>
        /// <value><c>true</c> if [multi file]; otherwise, <c>false</c>.</value>
        public bool MultiFile
        {
            get { return multiFile; }
            // Turning the mode on points dataFileName at the first chunk, so existence checks look
            // for that chunk; turning it off leaves dataFileName as it was.
            set { 
                multiFile = value;
                if (value)
                    dataFileName = ("BackupFile1.iad");
            }
        }

        #endregion

        #region private Members
        private string configFilename = "Ep10.i2a";
        private string dataFileName = "YESAUD.iad";
        private string measureFileName = "measurename.iad";
        private bool multiFile = false;
        private string sessionIdsFileName = "sessionIds.iad";
        private string currentSessionIdFileName = "sessionId.iad";
        /// <summary>
        /// Set by PrepareNewSession and used by SaveNewSession; DeleteCurrentSession clears both
        /// fields, deleting each object first if it is still empty.
        /// </summary>
        private ISession currentSession = null;
        private ISessionGroup currentSessionGroup = null;
        /// <summary>
        /// Glob for the chunk files, used both to read them and to delete them.
        /// </summary>
        private const string multiFileName = "BackupFile*.iad";
        private const string continueFile = "continue.iad";


        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EraLoader"/> class.
        /// Used when there is a constructor in the delivered child.
        /// Ref. EP10.
        /// </summary>
        public EraLoader()
        {
            // The resources come from the AbrisModule type whichever subclass is being built.
            rm = new System.ComponentModel.ComponentResourceManager(typeof(AbrisModule));
        }
        #endregion

        /// <summary>
        /// Builds the external module path from the install path in the registry. One of two
        /// LocalMachine keys is tried, InstallPath plus ModuleFolderName gives the folder, and the
        /// config file there is read; any exception, including a missing key, yields an empty
        /// string.
        /// </summary>
        protected override string GetExternalModulePath()
        {
            string strRead;
            System.Text.StringBuilder sbText = new System.Text.StringBuilder();
            Microsoft.Win32.RegistryKey pathKEY;
            DirectoryInfo extModulePath;
            // Get dll path:
            try
            {
                pathKEY = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Evrovex\ZenmeTo");
                if (pathKEY == null)
                    pathKEY = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Medical Equipment\ZenmeTo");

                DirectoryInfo products = new DirectoryInfo((string)pathKEY.GetValue("InstallPath"));

                extModulePath = new DirectoryInfo(products.FullName + ModuleFolderName + @"\");
            }
            catch
            {
                return string.Empty;
            }

            // Get file name
            try
            {
                FileInfo fi = new FileInfo(extModulePath + configFilename);
                
                if (fi.Exists)
                {
                    FileStream fs = new FileStream(extModulePath.FullName + configFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    StreamReader srFile = new StreamReader(fs, Encoding.UTF8);
                    // All lines are joined with no separator, so the file is treated as one
                    // comma-separated record.
                    while ((strRead = srFile.ReadLine()) != null)
                    {
                        sbText.Append(strRead);
                    }

                    fs.Close();
                }
            }
            catch
            {
                return string.Empty;
            }

            // Quotes are removed and exactly two fields are required; for a file holding
            // "x","prog.exe" the result is the module folder plus prog.exe. A missing config file
            // leaves the text empty, Split gives one field and an empty string is returned.
            string[] fields = sbText.ToString().Replace("\"", "").Split(',');
            if (fields.Length != 2)
                return string.Empty;

            return (extModulePath.FullName + fields[1]);
        }

        /// <summary>
        /// Handles leftover data files first, then walks every session of the client, keeps only
        /// those whose fld_groupname equals ModuleName and concatenates the data of all their
        /// tests.
        /// </summary>
        protected override void SaveSessionsToXml()
        {
            CheckForExistingFiles();

            DataSet ds = client.GetSessionList();
            if (ds == null)
                return;

            DataRowCollection groupRows = ds.Tables[0].Rows;
            if (groupRows == null)
                return;

            byte[] fileContents = new byte[0];
            string sessionIds = "";
            foreach (DataRow dr in groupRows)
            {
                ISession s = im.GetSessionObject;
                s.Id = Convert.ToInt32(dr["fld_id"], CultureInfo.InvariantCulture);
                s.Load();

                if (Convert.ToString(dr["fld_groupname"], CultureInfo.InvariantCulture) != this.ModuleName)
                    continue;

                DataRowCollection testRows = s.GetTestList().Tables[0].Rows;
                foreach (DataRow dtr in testRows)
                {
                    // Calls the base class's AppendArray, not the override in this class, and
                    // passes the new test data as the first argument.
                    fileContents = base.AppendArray((byte[])dtr["fld_test_data"], fileContents);
                }
                // Each id is put in front, so for matching rows with ids 3 then 7 the text is 7, a
                // line break, then 3.
                if (sessionIds.Length == 0)
                    sessionIds = s.Id.ToString();
                else
                    sessionIds = s.Id.ToString() + "\r\n" + sessionIds;
            }

            // save session file
            if (fileContents.Length != 0)
            {
                // hist.iad is only rewritten when some test data was found; otherwise any hist.iad
                // in the folder is left untouched.
                using (FileStream fs = new FileStream(ModulePath.FullName + "hist.iad",
                                                      FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    BinaryWriter br = new BinaryWriter(fs);
                    br.Write(fileContents);
                    br.Flush();
                    fs.Close();
                }
            }

            // save session ids
            if (sessionIds.Length > 0)
            {
                using (FileStream fs = new FileStream(ModulePath.FullName + sessionIdsFileName, 
                                                      FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // UnicodeEncoding.GetBytes emits UTF-16 little-endian without a byte order
                    // mark, the same encoding ReadSessionId uses for the id file.
                    Encoding unicode = new UnicodeEncoding();
                    fs.Write(unicode.GetBytes(sessionIds), 0, unicode.GetByteCount(sessionIds));
                    fs.Close();
                }
            }

            // The finished session is released, and removed if it holds no tests, before the next
            // is set up: with no current session id a new session is prepared and its id written,
            // otherwise the host's current id goes to the id file.
            DeleteCurrentSession();
            if (im.CurrentSessionId == 0)
                PrepareNewSession(client);
            else
                WriteSessionID(im.CurrentSessionId);
        }

        protected override void HandleProgramExit(object sender, EventArgs e)
        {
            ExitModule();
        }

        protected override void ExitModule()
        {
            // Saving to the database runs first so the data file is stored before the export or
            // the cleanup deletes it.
            SaveSessionToDB(client);

            if (File.Exists(ModulePath + continueFile)) 
            {
                // Module is part of a sequence
                File.Delete(ModulePath + continueFile);
                // After the continue file is consumed, hist.iad is rebuilt from the database; any
                // exception here is swallowed so the exit still completes.
                try
                {
                    File.Delete(ModulePath + "hist.iad");
                    SaveSessionsToXml();
                }
                catch (System.Exception)
                {
                }
            } 
            else
            {
                CleanUpFiles();
                Deactivate();
            }
        }

        protected override void CleanUpFiles()
        {
            // In multi-file mode the chunk pattern is used, so every chunk is deleted.
            foreach (FileInfo fi in ModulePath.GetFiles(multiFile ? multiFileName : dataFileName))
            {
                DeleteFile(fi.FullName);
            }

            // After the data files, the base cleanup runs, then both session-id files are removed
            // and the current session is released.
            base.CleanUpFiles();
            DeleteFile(ModulePath.FullName + sessionIdsFileName);
            DeleteFile(ModulePath.FullName + currentSessionIdFileName);
            DeleteCurrentSession();
        }

        /// <summary>
        /// Makes sure appname.iad exists before the base window starts: its first line is read and
        /// trimmed, and if opening or reading fails the file is created holding the default name.
        /// </summary>
        protected override void StartModuleInterfaceWindow()
        {
            string strRead;
            string assemblyName =  "ZenmeToII";

            try
            {
                System.Text.StringBuilder sbText = new System.Text.StringBuilder();
                FileStream fs = new FileStream(ModulePath.FullName + "appname.iad", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader srFile = new StreamReader(fs, Encoding.Default );
                strRead = srFile.ReadLine();
                sbText.Append(strRead);
                fs.Close();

                assemblyName = sbText.ToString().Trim();
            }
            catch 
            {
                FileStream fs = new FileStream(ModulePath.FullName + "appname.iad", FileMode.Create, FileAccess.Write, FileShare.None);
                using (StreamWriter SW = new StreamWriter(fs, Encoding.Default))
                {
                    SW.Write(assemblyName);
                }
                fs.Close();
            }

            base.StartModuleInterfaceWindow();
        }

        // A new session is created and a groupId is created if a new day

        private void PrepareNewSession(IClient c, bool writeSessionId = true)
        {
            string name = ReadSessionName();
            CreateSessionGroup(c);

            // A stored id of 0 gives a new session; a stored session is reused only when its
            // SessionName equals ModuleName, otherwise a new one is created with the name read
            // above.
            int id = ReadSessionId();
            if (id == 0)
                CreateSession(name);
            else
            {
                LoadCurrentSession(id);
                if (currentSession.SessionName != ModuleName)
                {
                    // start a new
                    CreateSession(name);
                }
            }

            // SaveNewSession passes false, so preparing a session during a save leaves the id file
            // alone.
            if (writeSessionId)
                WriteSessionID(currentSession.Id);
        }

        /// <summary>
        /// Stores the id as decimal text in UTF-16, replacing any earlier file; id 42 becomes the
        /// four bytes of the text 42.
        /// </summary>
        private void WriteSessionID(int id)
        {
            using (var fs = new FileStream(ModulePath.FullName + currentSessionIdFileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Encoding unicode = new UnicodeEncoding();
                fs.Write(unicode.GetBytes(id.ToString()), 0, unicode.GetByteCount(id.ToString()));
                fs.Close();
            }
        }

        /// <summary>
        /// Returns 0 when the id file is missing or its text does not parse as an integer, which
        /// callers treat as no stored session.
        /// </summary>
        private int ReadSessionId()
        {
            int id = 0;
            if (File.Exists(ModulePath.FullName + currentSessionIdFileName))
            {
                string idString = File.ReadAllText(ModulePath.FullName + currentSessionIdFileName, Encoding.Unicode);
                try
                {
                    id = Convert.ToInt32(idString);
                }
                catch { }
            }
            return id;
        }

        /// <summary>
        /// The session is deleted only if it holds no tests, and the group only if no client is
        /// linked to it; both fields are cleared either way, so later saves prepare fresh objects.
        /// </summary>
        private void DeleteCurrentSession()
        {
            if (currentSession != null)
            {
                DataSet ds = currentSession.GetTestList();
                if (ds.Tables[0].Rows.Count == 0)
                {
                    currentSession.Delete();
                }
                currentSession = null;
            }

            if (currentSessionGroup != null)
            {
                int cid = currentSessionGroup.GetClientId();
                if (cid == 0)
                    currentSessionGroup.Delete();
            }
            currentSessionGroup = null;
        }

        private void CheckForExistingFiles()
        {
            FileInfo fi = new FileInfo(ModulePath.FullName + dataFileName);
            // In multi-file mode the data file is the first chunk, so its presence means chunks
            // remain that SaveSessionToDB did not consume.
            if (fi.Exists)
            {
                if (multiFile)
                {
                    // saved but no xml. Do not delete chunks, instead try to upload data and save session
                    DialogResult dr = MessageBox.Show(rm.GetString("SaveData"), rm.GetString("Save"),
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    // On Yes the chunks are saved for the client named in cpr.iad when that client
                    // is found, then removed; without cpr.iad nothing is saved or removed. On No
                    // the stored session is loaded first so the cleanup can delete it if it has no
                    // tests.
                    if (dr == DialogResult.Yes)
                    {
                        FileInfo cFile = new FileInfo(ModulePath.FullName + "cpr.iad");
                        if (cFile.Exists)
                        {
                            IClient tmpclient = ReadFileClient(cFile.FullName);
                            if (tmpclient.Id != 0)
                                SaveSessionToDB(tmpclient);
                            CleanUpFiles();
                        }
                    }
                    else
                    {
                        int id = ReadSessionId();
                        if (id != 0)
                            LoadCurrentSession(id);
                        CleanUpFiles();
                    }
                }
                else
                {
                    // cleanup
                    try { fi.Delete(); }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Joins all chunk files matching the pattern, deleting each after it is read. Sorting by
        /// name length and then by name orders numbers naturally, so BackupFile2.iad comes before
        /// BackupFile10.iad.
        /// </summary>
        protected virtual byte[] ReadMultiFileData(string wildCardFileName)
        {
            byte[] fileContents = new byte[0];
            byte[] chunkFileContents;
            BinaryReader br;

            var chunkFiles = ModulePath.GetFiles(wildCardFileName).OrderBy(f => f.Name.Length).ThenBy(f => f.Name);
            foreach (var fi in chunkFiles)
            {
                using (FileStream fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    br = new BinaryReader(fs);
                    chunkFileContents = br.ReadBytes((int)fs.Length);
                    fs.Close();
                }
                // The override in this class strips the leading header of every chunk after the
                // first.
                fileContents = AppendArray(fileContents, chunkFileContents);
                try { fi.Delete(); }
                catch { }
            }
            // A single byte 13 is appended at the end; being one byte long, it is too short for
            // header stripping.
            fileContents = AppendArray(fileContents, new byte[]{ 13 });
            return fileContents;
        }

        /// <summary>
        /// Returns a followed by b. When a is non-empty and b is longer than 5 bytes, b is dropped
        /// up to the end of the first ABRS00 marker plus one more byte; ASCII maps each byte to one
        /// character, so a marker at index 2 gives skip 2+1+6 = 9. Without the marker skip stays 0.
        /// </summary>
        protected override byte[] AppendArray(byte[] a, byte[] b)
        {
            int skip = 0;
            if (a.Length != 0 && b.Length > 5)
            {
                Encoding oEncodingMethod = new ASCIIEncoding();
                string s = oEncodingMethod.GetString(b);
                skip = s.IndexOf("ABRS00")+1;
                if (skip > 0) skip += 6;
            }
            byte[] compBytes = new byte[a.Length + b.Length - skip];
            Buffer.BlockCopy(a, 0, compBytes, 0, a.Length);
            Buffer.BlockCopy(b, skip, compBytes, a.Length, b.Length-skip);
            
            return compBytes; 
        }

        /// <summary>
        /// Builds a client from the first line of the file. Quotes are removed and only a line with
        /// exactly 19 comma-separated fields is used, with fields 0, 1 and 3 giving the names and
        /// person number. The first matching row gives the id, and no rows or any other error sets
        /// Id to 0.
        /// </summary>
        private IClient ReadFileClient(string file)
        {
            IClient c = im.GetClientObject;
            System.Text.StringBuilder sbText = new System.Text.StringBuilder();
            string strRead;
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader srFile = new StreamReader(fs, Encoding.UTF8);
            strRead = srFile.ReadLine();
            sbText.Append(strRead);
            
            fs.Close();

            string[] fields = sbText.ToString().Replace("\"", "").Split(',');
            if (fields.Length == 19)
            {
                try
                {
                    c.FirstName = fields[0];
                    c.LastName = fields[1];
                    c.PersonNumber = fields[3];
                    DataSet ds = c.List();
                    c.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["fld_id"], CultureInfo.InvariantCulture);
                    c.Load();
                }
                catch
                {
                    c.Id = 0;
                }
            }
            return c;
        }

        /// <summary>
        /// Uses the first line of the measure file as the session name, decoded with the ANSI code
        /// page of the current input language; a missing or empty file keeps ModuleName.
        /// </summary>
        private string ReadSessionName()
        {
            string sessionName = ModuleName;
            FileInfo fi = new FileInfo(ModulePath.FullName + measureFileName);

            if (fi.Exists)
            {
                FileStream fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader srFile = new StreamReader(fs, Encoding.GetEncoding(
                            InputLanguage.CurrentInputLanguage.Culture.TextInfo.ANSICodePage));
                string temp;
                if ((temp = srFile.ReadLine()) != null)
                {
                    sessionName = temp;
                }
                fs.Close();
            }
            return sessionName;
        }

        /// <summary>
        /// Does nothing when the module is disabled. An edited file takes priority and replaces the
        /// tests of the current session; the data file is only saved as a new test when no edited
        /// file exists.
        /// </summary>
        private void SaveSessionToDB(IClient c)
        {
            FileInfo fi = new FileInfo(ModulePath.FullName + dataFileName);
            FileInfo editFile = new FileInfo(ModulePath.FullName + EditFilename);

            if (!ModuleEnabled)
                return;

            // check for editted file
            if (editFile.Exists)
            {
                SaveOldSession(editFile);
            }
            else if (fi.Exists)
            {
                SaveNewSession(fi, c);
            }
        }

        /// <summary>
        /// Reuses the client's last session group only when its CreateDate equals today's date in
        /// invariant format and its id is not 0; otherwise a new group is saved. Description uses
        /// the current culture, so its format can differ from CreateDate.
        /// </summary>
        private void CreateSessionGroup(IClient c)
        {
            int sid = c.GetLastSessionGroupId();

            currentSessionGroup = im.GetSessionGroupObject;
            currentSessionGroup.Id = sid;
            currentSessionGroup.Load();

            if (currentSessionGroup.CreateDate != DateTime.Today.ToString(CultureInfo.InvariantCulture) || currentSessionGroup.Id == 0)
            {
                currentSessionGroup.CreateDate = DateTime.Today.ToString(CultureInfo.InvariantCulture);
                currentSessionGroup.UpdateDate = currentSessionGroup.CreateDate;
                currentSessionGroup.Description = DateTime.Today.ToString();
                currentSessionGroup.SaveNew();
            }

            int tmpCId = currentSessionGroup.GetClientId();

            // A group with no client yet is linked to this client and the current examiner.
            if (tmpCId == 0)
                c.AddSessionGroup(currentSessionGroup.Id, im.CurrentExaminerId);
        }

        /// <summary>
        /// Creates and saves a session in currentSessionGroup, so CreateSessionGroup must run
        /// first; the hardware ids come from the base class's hardwareGroup and instrument.
        /// </summary>
        private void CreateSession(string sessionName)
        {
            currentSession = im.GetSessionObject;
            currentSession.CreateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            currentSession.UpdateDate = currentSession.CreateDate;
            currentSession.ExaminerId = im.CurrentExaminerId;
            currentSession.SessionGroupId = currentSessionGroup.Id;
            currentSession.SessionName = sessionName;
            currentSession.SessionSettings = "";
            currentSession.SessionInstrumentId = im.CurrentInstrumentId;
            currentSession.HardwareGroupId = hardwareGroup.Id;
            currentSession.HardwareId = instrument.HardwareId;
            currentSession.SaveNew();
        }

        private void LoadCurrentSession(int id)
        {
            currentSession = im.GetSessionObject;
            currentSession.Id = id;
            currentSession.Load();
        }

        /// <summary>
        /// Makes sure a group and session exist without writing the id file, links the group to the
        /// client if needed, renames the session from the measure file and stores the data as one
        /// new test.
        /// </summary>
        private void SaveNewSession(FileInfo fi, IClient c)
        {
            byte[] fileContents;

            if (currentSessionGroup == null)
                PrepareNewSession(c, false);

            int sgId = currentSessionGroup.GetClientId();

            if (sgId == 0)
                c.AddSessionGroup(currentSessionGroup.Id, im.CurrentExaminerId);

            currentSession.SessionName = ReadSessionName();
            currentSession.Save();

            // In multi-file mode ReadMultiFileData reads and deletes the chunks, so fi, the first
            // chunk, is already gone when the delete below runs.
            if (multiFile)
                fileContents = ReadMultiFileData(multiFileName);
            else
            {
                using (FileStream fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    BinaryReader br = new BinaryReader(fs);
                    fileContents = br.ReadBytes((int)fs.Length);
                    fs.Close();
                }
            }

            ITest test = im.GetTestObject;

            test.SessionId = currentSession.Id;
            test.TestData = fileContents;

            test.SaveNew();

            // delete transfer file
            try { fi.Delete(); }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the content of the host's current session: every existing test is deleted and
        /// the file is stored as its single test. When the loaded session has id 0 nothing is
        /// stored, but the file is still deleted.
        /// </summary>
        private void SaveOldSession(FileInfo fi)
        {
            byte[] fileContents;

            FileStream fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            BinaryReader br = new BinaryReader(fs);
            fileContents = br.ReadBytes((int)fs.Length);
            fs.Close();

            ISession s = im.GetSessionObject;
            s.Id = im.CurrentSessionId;
            s.Load();

            if (s.Id != 0)
            {
                ITest test = im.GetTestObject;
                DataSet ds = s.GetTestList();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // One test object is reused for all the deletes with only its Id changed; a
                    // fresh object is taken for the new test.
                    test.Id = Convert.ToInt32(dr["fld_id"], CultureInfo.InvariantCulture);
                    test.Delete();
                }

                test = im.GetTestObject;
                test.SessionId = s.Id;
                test.TestData = fileContents;

                test.SaveNew();
            }

            // delete transfer file
            try { fi.Delete(); }
            catch (Exception)
            {
            }
        }
    }
}
