/*
 * Writes the patient together with the examiner's name as one row of 18 fields for the csv/svv
 * exchange. The fields are in a different order from ClientWriter's.
 */
using System.Text;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class CsvvClientWriter : Writer
    {
        private readonly IPatient patient;
        private readonly IExaminer examiner;
        private readonly StringBuilder sb;

        public CsvvClientWriter(IPatient patient, IExaminer examiner, string filePath)
            : base(filePath)
        {
            this.patient = patient;
            this.examiner = examiner;
            sb = new StringBuilder();
        }

        public override void Write()
        {
            // Nothing is written for a missing patient or an empty path.
            if (patient == null || filePath.Length == 0) return;
            sb.AppendCsv(patient.FirstName);
            sb.AppendCsv(patient.LastName);
            sb.AppendCsv(patient.SocialSecurityNumber);
            sb.AppendCsv(patient.BirthDate.ToPaddedDate());
            // Gender becomes M or F, and any other value becomes a single space.
            if (patient.Gender == Gender.Male)
                sb.AppendCsv("M");
            else if (patient.Gender == Gender.Female)
                sb.AppendCsv("F");
            else
                sb.AppendCsv(" ");
            // Unlike ClientWriter, the two address lines are separate fields, and county, mobile
            // and fax are included.
            sb.AppendCsv(patient.Address);
            sb.AppendCsv(patient.Address2);
            sb.AppendCsv(patient.ZipCode);
            sb.AppendCsv(patient.City);
            sb.AppendCsv(patient.CountryId.GetCountryNamefromLcid());
            sb.AppendCsv(patient.State);
            sb.AppendCsv(patient.County);
            sb.AppendCsv(patient.Phone);
            sb.AppendCsv(patient.Mobile);
            sb.AppendCsv(patient.Fax);
            sb.AppendCsv(patient.Email);
            sb.AppendCsv(examiner.Name);
            // An empty last field closes the row, added through Append and Encaps like the final
            // field of the other writers.
            sb.Append(string.Empty.Encaps());
            WriteData(sb);
        }
    }
}
