/*
 * Reads an edit file back into an existing session. It sets the session's update date, name, ids
 * and image, replaces the first test's data with the file's content and saves the session, and
 * only after that deletes the edit file. The session name comes from the constructor or, when that
 * is empty, from the file itself.
 */
namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

    internal class EditSessionReader : Reader
    {
        protected readonly IDatabase database;
        private readonly Guid applicationId;
        private readonly Guid moduleId;
        protected readonly int earSide;
        private readonly string images;

        protected ISession session;

        public EditSessionReader(IDatabase database, ISession session, string filePath, Guid applicationId, Guid moduleId, int earSide, string images = null, string sessionName = "")
            : base(filePath)
        {
            this.database = database;
            this.session = session;
            this.applicationId = applicationId;
            this.moduleId = moduleId;
            this.sessionName = sessionName;
            this.earSide = earSide;
            this.images = images;
        }

        public override void Read()
        {
            if (!File.Exists(filePath)) return;
            if(sessionName.Length == 0) ReadSessionName();

            // A null session, or a session of another module, ends the read here, so the edit file
            // is kept.
            if (session?.ModuleId != moduleId) return;

            session.UpdateDate = DateTime.Now;
            if (sessionName != "") session.Name = sessionName;
            session.ApplicationId = applicationId;
            session.ModuleId = moduleId;
            session.Image = images;

            ITest test = session.Tests?.FirstOrDefault();
            if (test != null)
            {
                test.Data = ReadData();
                test.Name = session.Name;
            }

            // A permission failure is written to the console and passed on, so the edit file is
            // kept.
            try
            {
                session.Save(false);
            }
            catch(DatabasePermissionException e)
            {
                Console.WriteLine(e.Message);
                throw;
            }

            Action delete = () => File.Delete(filePath);

            // The delete is reached only after a successful save. Each failed attempt makes the
            // callback wait 500 ms; it returns true while the counter stays above zero after the
            // decrement (3→2, 2→1), then false (1→0).
            int counter = 3;
            delete.TryRepeat(o =>
            {
                Thread.Sleep(500); return --counter > 0;
            });
        }
    }
}
