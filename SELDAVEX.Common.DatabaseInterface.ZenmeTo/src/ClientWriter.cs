/*
 * Writes one patient record to filePath as a single row of 19 fields in fixed order. Patient data
 * is mixed with the initials, instrument name and hardware values passed to the constructor.
 */
using System.Globalization;
using System.Text;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class ClientWriter : Writer
    {
        private readonly IPatient patient;
        private readonly string initials;
        private readonly string instrumentName;
        private readonly int hwId;
        private readonly string hwGroup;
        private readonly StringBuilder sb;

        public ClientWriter(IPatient patient, string filePath, string initials, string instrumentName, int hwId, string hwGroup)
            : base(filePath)
        {
            this.patient = patient;
            this.initials = initials;
            this.instrumentName = instrumentName;
            this.hwId = hwId;
            this.hwGroup = hwGroup;
            sb = new StringBuilder();
        }

        public override void Write()
        {
            // Nothing is written for a missing patient or an empty path.
            if (patient == null || filePath.Length == 0) return;
            sb.AppendCsv(patient.FirstName);
            sb.AppendCsv(patient.LastName);
            sb.AppendCsv(patient.BirthDate.ToPaddedDate());
            sb.AppendCsv(patient.SocialSecurityNumber);
            // Both address lines share one field, joined by a space.
            sb.AppendCsv(patient.Address + " " + patient.Address2);
            sb.AppendCsv(patient.City);
            sb.AppendCsv(patient.State);
            sb.AppendCsv(patient.ZipCode);
            sb.AppendCsv(patient.CountryId.GetCountryNamefromLcid());
            // The create date uses a dash-separated pattern, while the birth date goes through
            // ToPaddedDate.
            sb.AppendCsv(patient.CreateDate.ToFormattedDate("{0}-{1}-{2}"));
            sb.AppendCsv(initials);
            // These two empty fields keep the columns that follow at their positions.
            sb.AppendCsv(string.Empty);
            sb.AppendCsv(string.Empty);
            // Gender becomes M or F, and any other value becomes a single space.
            if (patient.Gender == Gender.Male)
                sb.AppendCsv("M");
            else if (patient.Gender == Gender.Female)
                sb.AppendCsv("F");
            else
                sb.AppendCsv(" ");
            sb.AppendCsv(patient.Phone);
            sb.AppendCsv(instrumentName);
            // Invariant culture keeps the number free of locale formatting.
            sb.AppendCsv(hwId.ToString(CultureInfo.InvariantCulture));
            sb.AppendCsv(hwGroup);
            // The last field is added through Append with Encaps instead of AppendCsv.
            sb.Append(patient.Email.Encaps());
            WriteData(sb);
        }
    }
}
