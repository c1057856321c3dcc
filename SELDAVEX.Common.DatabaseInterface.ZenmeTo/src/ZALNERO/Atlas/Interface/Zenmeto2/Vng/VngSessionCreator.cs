/*
 * Finds or creates the database session for one backup file in the data folder. Create reads the
 * first file that matches the session string and splits its ASCII text into fields, using the
 * first field as the name and the third as the create date. A session of the selected patient with
 * exactly that create date is returned as it is; otherwise a new session is saved and returned. On
 * failure Create returns null and sets ErrorCode.
 */
using System;
using System.IO;
using System.Linq;
using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace ZALNERO.Atlas.Interface.Zenmeto2.Vng
{
    internal class VngSessionCreator
    {
        /// <summary>
        /// 1 means no backup file was found and 2 means the file had fewer than four fields; a
        /// successful Create leaves the value unchanged.
        /// </summary>
        public int ErrorCode { get; set; }
        protected readonly IDatabase database;
        private readonly Guid applicationId;
        private readonly Guid moduleId;
        private readonly string dataDirectory;
        private readonly string images;
        private readonly string sessionString;

        public VngSessionCreator(IDatabase database, string sessionString, string dataDirectory, Guid moduleId, Guid applicationId, string images = null)
        {
            this.database = database;
            this.applicationId = applicationId;
            this.moduleId = moduleId;
            this.dataDirectory = dataDirectory;
            this.sessionString = sessionString;
            this.images = images;
        }

        public ISession Create()
        {
            // With the session string 12, the pattern is backupfile12000*.iad.
            var files = Directory.GetFiles(dataDirectory, "backupfile" + sessionString + "000*.iad")
                .Select(f => new FileInfo(f))
                .ToArray();
            if (!files.Any())
            {
                ErrorCode = 1;
                return null;
            }
            // Only the first match is read, and it is read in full.
            var stream = new FileStream(files[0].FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var reader = new BinaryReader(stream);
            var bytesIn = reader.ReadBytes((int)stream.Length);
            stream.Close();

            var sessionVars = ParseSession(bytesIn);

            // At least four fields are required.
            if (sessionVars.Length > 3)
            {
                var sessionName = sessionVars[0];
                // The first character of the name is dropped, so XRun becomes Run, while a
                // one-character name stays as it is.
                if (sessionName.Length > 1) sessionName = sessionName.Substring(1, sessionName.Length - 1);
                var createDate = sessionVars[2].ToDateTime();

                // Get Session from Database
                var session = database.SelectedPatient.Sessions.Where(t => t.CreateDate == createDate).FirstOrDefault();

                // Does Session already exists ?
                if (session != null)
                    return session;
                // A new session copies its create date into UpdateDate and is saved before it is
                // returned.
                var newSession = database.SelectedPatient?.GetInstance<ISession>();
                newSession.CreateDate = createDate;
                newSession.UpdateDate = newSession.CreateDate;
                newSession.Name = sessionName;
                newSession.ApplicationId = applicationId;
                newSession.ModuleId = moduleId;
                newSession.Image = images;
                newSession.Save(true);
                return newSession;
            }
            ErrorCode = 2;
            return null;
        }

        private string[] ParseSession(byte[] bytes)
        {
            var ascii = new System.Text.ASCIIEncoding();
            var text = ascii.GetString(bytes);
            // Fields are separated by character 31, the ASCII unit separator; ASCIIEncoding turns
            // any byte above 127 into a question mark.
            var sep = Convert.ToChar(31);
            return text.Split(sep);
        }
    }
}
