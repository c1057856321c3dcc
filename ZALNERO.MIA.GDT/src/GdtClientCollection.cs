using System.Collections;

namespace ZALNERO.MIA.GDT
{
	/// <summary>
	/// The patients read from a GDT file (Data.GdtClient items).
	/// </summary>
	public class GdtClientCollection : CollectionBase
	{
	}
}
