/*
 * Writes the patient, the examiner initials and the instrument details as one delimited record to
 * the client file. Write appends each value to a StringBuilder in a fixed column order. It then
 * passes the text to the base Writer, which creates or overwrites the file.
 */
using System.Globalization;
using System.Text;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class VngClientWriter : Writer
    {
        private readonly IPatient patient;
        private readonly string initials;
        private readonly string instrumentName;
        private readonly int hwId;
        private readonly string hwGroup;
        private readonly StringBuilder sb;

        public VngClientWriter(IPatient patient, string filePath, string initials, string instrumentName, int hwId, string hwGroup) : base(filePath)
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
            // With no patient or an empty path nothing is written and no file is created.
            if (patient == null || filePath.Length == 0) return;
            sb.AppendCsv(patient.FirstName);
            sb.AppendCsv(patient.LastName);
            sb.AppendCsv(patient.BirthDate.ToPaddedDate());
            sb.AppendCsv(patient.SocialSecurityNumber);
            // Both address lines share one column, joined by a space.
            sb.AppendCsv(patient.Address + " " + patient.Address2);
            sb.AppendCsv(patient.City);
            sb.AppendCsv(patient.State);
            sb.AppendCsv(patient.ZipCode);
            sb.AppendCsv(patient.CountryId.GetCountryNamefromLcid());
            sb.AppendCsv(patient.CreateDate.ToFormattedDate("{0}-{1}-{2}"));
            sb.AppendCsv(initials);
            // Two empty columns keep the later fields at their positions.
            sb.AppendCsv(string.Empty);
            sb.AppendCsv(string.Empty);

            // Any other gender value is written as a single space, so this column is never empty.
            if (patient.Gender == Gender.Male)
                sb.AppendCsv("M");
            else if (patient.Gender == Gender.Female)
                sb.AppendCsv("F");
            else
                sb.AppendCsv(" ");

            sb.AppendCsv(patient.Phone);
            sb.AppendCsv(instrumentName);
            sb.AppendCsv(hwId.ToString(CultureInfo.InvariantCulture));
            sb.AppendCsv(hwGroup);
            sb.AppendCsv(patient.Email);
            // The Id is the last column, added with Append rather than AppendCsv.
            sb.Append(patient.Id.ToString(CultureInfo.InvariantCulture).Encaps());
            WriteData(sb);
        }
    }
}
