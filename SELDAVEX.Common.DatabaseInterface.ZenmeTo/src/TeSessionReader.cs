/*
 * Saves one binary result file as a new session with a single test for the selected patient. The
 * session and test names come only from the name passed to the constructor, with no fallback to an
 * XML session name.
 */
using System;
using System.IO;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <inheritdoc />
    internal class TeSessionReader : SessionReader
    {
        private readonly Guid applicationId;
        private readonly Guid moduleId;

        /// <inheritdoc />
        public TeSessionReader(IDatabase database, string filePath, Guid applicationId, Guid moduleId, int earSide, string sessionName = "")
            : base(database, filePath, applicationId, moduleId, earSide, sessionName)
        {
            this.applicationId = applicationId;
            this.moduleId = moduleId;
            this.sessionName = sessionName;
        }

        /// <inheritdoc />
        public override void Read()
        {
            if (!File.Exists(filePath)) return;
            // Returns without saving when no patient is selected or the patient yields no session
            // instance. After the save the source file stays in place, and exceptions from Save
            // are not caught here.
            var session = database.SelectedPatient?.GetInstance<ISession>();
            if (session == null) return;
            session.CreateDate = DateTime.Now;
            session.UpdateDate = session.CreateDate;
            session.Name = sessionName;
            session.ApplicationId = applicationId;
            session.ModuleId = moduleId;
            var test = session.GetInstance<ITest>();
            test.Data = ReadData();
            test.EarSideId = earSide;
            test.Name = session.Name;
            
            session.Save(true);
        }
    }
}
