/*
 * Exchanges .mat measurement files and a cpr.iad client record with an instrument's data
 * directory. Saving imports every .mat file for the current patient and then deletes whatever is
 * left. Writing the history first deals with .mat files left from before, importing them for the
 * patient named in cpr.iad if the user agrees, and then writes this module's sessions. No edit
 * file is used: the edit name is empty, and WriteSession does nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Properties;
using ZALNERO.Atlas.Interface.Zenmeto2.EyeSeeCam;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class EscProcessTemplate : ProcessTemplate
    {
        public EscProcessTemplate(IDatabase database, string dataDirectory, string instrumentName, Guid moduleGuid)
            : base(database, dataDirectory, instrumentName, moduleGuid, "")
        {
        }
        protected override void WriteSession() { }
        protected override void WriteClient()
        {
            // The record ends with the patient's Id, field 20, which ReadFileClient looks up.
            new VngClientWriter(patient, Path.Combine(dataDirectory, "cpr.iad"), examiner?.Initials, instrumentName, 0, instrumentName).Write();
        }
        protected override void SaveSessionToDatabase()
        {
            EscSessionReader reader = new EscSessionReader(database, dataDirectory, patient, moduleGuid,
                applicationGuid);
            reader.Read();
            DeleteDataFiles();
        }

        protected override void WriteSessionHistory()
        {
            CheckForExistingFiles();
            List<ISession> sessions =
                (patient?.Sessions).Where(s => s.ModuleId == moduleGuid).ToList();
            EscSessionWriter writer = new EscSessionWriter(database, sessions, dataDirectory, "");
            writer.Write();
        }

        private IPatient ReadFileClient(string file)
        {
            StringBuilder resultText = new StringBuilder(string.Empty);

            FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            string firstLine;
            using (StreamReader reader = new StreamReader(fileStream, Encoding.Default))
            {
                firstLine = reader.ReadLine();
                resultText.Append(firstLine);
            }

            fileStream.Close();

            // The line is split on the quote-comma-quote between fields, so only the first and
            // last fields keep a stray quote; e.g. a final 20th field "1234" becomes 1234" and
            // loses that quote in the Replace.
            string[] fields = resultText.ToString().Split(new[] { "\",\"" }, StringSplitOptions.None);
            int id;

            try
            {
                string idText = fields[19].Replace("\"", "");
                id = Convert.ToInt32(idText, CultureInfo.InvariantCulture);
            }
            catch
            {
                // Too few fields or a non-numeric id gives 0, which is still looked up.
                id = 0;
            }

            int count;
            // The result is the first patient whose Id matches, or null when none does.
            return database.Find<IPatient>(id.ToString(), 0, 1, out count, p => p.Id).FirstOrDefault();
        }

        private void CheckForExistingFiles()
        {
            if (Directory.GetFiles(dataDirectory, "*.mat").Length != 0)
            {
                MessageBoxResult result = MessageBox.Show(Resources.SaveData, Resources.ExistingData, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    FileInfo info = new FileInfo(Path.Combine(dataDirectory, "cpr.iad"));
                    if (info.Exists)
                    {
                        IPatient clientPatient = ReadFileClient(info.FullName);
                        if (clientPatient != null)
                        {
                            EscSessionReader reader = new EscSessionReader(database, dataDirectory, clientPatient, moduleGuid, applicationGuid);
                            reader.Read();
                        }
                    }
                }
                // The .mat files are deleted on either answer, and also when cpr.iad is missing or
                // names no known patient.
                DeleteDataFiles();
            }
        }

        private void DeleteDataFiles()
        {
            foreach (string file in Directory.GetFiles(dataDirectory, "*.mat"))
            {
                Action delete = () => File.Delete(file);
                delete.TryRepeat(3, TimeSpan.FromMilliseconds(200));
            }
        }
    }
}
