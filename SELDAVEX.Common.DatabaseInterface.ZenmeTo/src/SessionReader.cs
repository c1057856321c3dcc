using System;
using System.IO;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Reader class for external session data file
    /// </summary>
    internal class SessionReader : Reader
    {
        private readonly Guid applicationId;
        private readonly Guid moduleId;
        protected readonly int earSide;
        private readonly string images;
        protected readonly IDatabase database;

        /// <summary>
        /// Reader class for external session data file
        /// </summary>
        /// <param name="filePath">The path of the source file</param>
        /// <param name="applicationId">Id of the external application</param>
        /// <param name="moduleId">Id of the external module</param>
        /// <param name="database">The application database</param>
        /// <param name="earSide">Selected ear side</param>
        /// <param name="images">The path to the image file</param>
        /// <param name="sessionName">The name of the current session</param>
        public SessionReader(IDatabase database, string filePath, Guid applicationId, Guid moduleId, int earSide, string images, string sessionName = "") : base(filePath)
        {
            this.applicationId = applicationId;
            this.moduleId = moduleId;
            this.database = database;
            // A name given here skips the lookup of the SessionName element in Read.
            this.sessionName = sessionName;
            this.earSide = earSide;
            this.images = images;
        }

        /// <inheritdoc />
        public override void Read()
        {
            // A missing result file adds no session.
            if (!File.Exists(filePath)) return;
            // If the name is still empty after reading the XML, session.Name keeps whatever
            // GetInstance gave it.
            if (sessionName.Length == 0)
            {
                ReadSessionName();
            }

            // SelectedPatient must not be null here. The new session is created for that patient.
            var session = database.SelectedPatient.GetInstance<ISession>();
            session.CreateDate = DateTime.Now;
            session.UpdateDate = session.CreateDate;
            if (sessionName != "") session.Name = sessionName;
            session.ApplicationId = applicationId;
            session.ModuleId = moduleId;
            session.Image = images;
            var test = session.GetInstance<ITest>();
            test.Data = ReadData();
            test.EarSideId = earSide;
            // The test takes the session's name, so it follows the read name or the default.
            test.Name = session.Name;

            try
            {
                // A DatabasePermissionException is written to the console and passed on like any
                // other exception, which leaves the file in place.
                session.Save(true);
            }
            catch (DatabasePermissionException e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
            // Deleting the file keeps the next run from saving it again. TryRepeat gets 3 tries,
            // 500 ms apart.
            Action fileDelete = () => File.Delete(filePath);
            fileDelete.TryRepeat(3, TimeSpan.FromMilliseconds(500));
        }
    }
}
