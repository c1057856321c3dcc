/*
 * Writes the clinic as one row of 12 fields, starting with its numeric id and unique id.
 */
using System.Globalization;
using System.Text;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class ClinicWriter : Writer
    {
        private readonly IClinic clinic;

        public ClinicWriter(IClinic clinic, string filePath)
            : base(filePath)
        {
            this.clinic = clinic;
        }

        public override void Write()
        {
            var data = new StringBuilder();
            // Invariant culture keeps the id free of locale formatting.
            data.AppendCsv(clinic.Id.ToString(CultureInfo.InvariantCulture));
            data.AppendCsv(clinic.UniqueId.ConvertToString());
            data.AppendCsv(clinic.Name);
            // Both address lines share one field, joined by a space.
            data.AppendCsv(clinic.Address + " " + clinic.Address2);
            data.AppendCsv(clinic.City);
            data.AppendCsv(clinic.State);
            data.AppendCsv(clinic.ZipCode);
            data.AppendCsv(clinic.CountryId.GetCountryNamefromLcid());
            data.AppendCsv(clinic.Telephone);
            data.AppendCsv(clinic.Fax);
            data.AppendCsv(clinic.CreateDate.ToPaddedDate());
            // The email closes the row through Append and Encaps rather than AppendCsv.
            data.Append(clinic.Email.Encaps());
            WriteData(data);
        }
    }
}
