namespace ZALNERO.MIA.GDT.Data
{
	/// <summary>
	/// One patient of a GDT file.
	/// </summary>
	public class GdtClient
	{
		public string FirstName;
		public string SurName;
		public string PatientNumber;
		/// <summary>
		/// ddMMyyyy
		/// </summary>
		public string BirthDate;
	}
}
