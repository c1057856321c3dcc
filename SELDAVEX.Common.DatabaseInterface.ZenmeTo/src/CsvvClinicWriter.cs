/*
 * Writes the clinic as one row of 11 fields for the csv/svv exchange. Unlike ClinicWriter it has
 * no ids or create date, adds VatNo, and keeps the two address lines apart.
 */
using System.Text;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class CsvvClinicWriter : Writer
    {
        private readonly IClinic clinic;

        public CsvvClinicWriter(IClinic clinic, string filePath)
            : base(filePath)
        {
            this.clinic = clinic;
        }

        public override void Write()
        {
            var data = new StringBuilder();
            data.AppendCsv(clinic.Name);
            data.AppendCsv(clinic.VatNo);
            data.AppendCsv(clinic.Address);
            data.AppendCsv(clinic.Address2);
            data.AppendCsv(clinic.ZipCode);
            data.AppendCsv(clinic.City);
            data.AppendCsv(clinic.CountryId.GetCountryNamefromLcid());
            data.AppendCsv(clinic.State);
            data.AppendCsv(clinic.Telephone);
            data.AppendCsv(clinic.Fax);
            // The email closes the row through Append and Encaps.
            data.Append(clinic.Email.Encaps());
            WriteData(data);
        }
    }
}
