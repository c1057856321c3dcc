/*
 * Rebuilds one measurement from all backupfile*.iad files beside the given file and saves it as a
 * new session of the selected patient, with the given name, ids, ear side and image. The backup
 * files are deleted only after that save succeeds.
 */
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class EpSessionReader : Reader
    {
        protected readonly IDatabase database;
        private readonly Guid applicationId;
        private readonly Guid moduleId;
        private readonly string dataDirectory;
        private readonly int earSide;
        private readonly string images;

        public EpSessionReader(IDatabase database, string filePath, Guid applicationId, Guid moduleId, int earSide, string images = null, string sessionName = "")
            : base(filePath)
        {
            this.database = database;
            this.applicationId = applicationId;
            this.moduleId = moduleId;
            this.sessionName = sessionName;
            this.earSide = earSide;
            this.images = images;
            dataDirectory = Path.GetDirectoryName(filePath);
        }

        public override void Read()
        {
            if (!File.Exists(filePath)) return;

            byte[] fileContent = new byte[0];

            // Ordering by path length before name keeps the numbers in sequence: backupfile2.iad
            // comes before backupfile10.iad, which plain string order would put first.
            var files = Directory.GetFiles(dataDirectory, "backupfile*.iad").OrderBy(f => f.Length).ThenBy(f => f);
            foreach (string file in files)
            {
                ContentReader reader = new ContentReader(file);
                reader.Read();
                // The first file is appended from offset 0. Each later file is appended from the
                // offset IndexEndOf returns for its "ABRS00" marker, not in full.
                fileContent = fileContent.AppendArray(reader.Data, fileContent.Length != 0 ? reader.Data.IndexEndOf("ABRS00") : 0);
            }

            // A single carriage-return byte (0x0D) closes the combined content.
            fileContent = fileContent.AppendArray(new byte[] { 0x0D });

            ISession session = database.SelectedPatient?.GetInstance<ISession>();
            // With no selected patient nothing is saved, and the backup files are kept.
            if (session == null) return;
            session.CreateDate = DateTime.Now;
            session.UpdateDate = session.CreateDate;
            session.Name = sessionName;
            session.ApplicationId = applicationId;
            session.ModuleId = moduleId;
            session.Image = images;

            ITest test = session.GetInstance<ITest>();
            test.Data = fileContent;
            test.EarSideId = earSide;
            test.Name = session.Name;

            try
            {
                session.Save(true);
            }
            catch (DatabasePermissionException e)
            {
                // Passed on, so the backup files are kept.
                Console.WriteLine(e.Message);
                throw;
            }

            Action delete = () =>
            {
                foreach (string file in Directory.GetFiles(dataDirectory, "backupfile*.iad", SearchOption.TopDirectoryOnly))
                {
                    File.Delete(file);
                }
            };

            // Each failed delete makes the callback wait 200 ms; it returns true twice (counter 2,
            // then 1), then false.
            int counter = 3;
            delete.TryRepeat(o =>
            {
                Thread.Sleep(200); return --counter > 0;
            });
        }
    }
}
