namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// How SetupForm opens: all tabs, only the database tab (no working DSN yet), or on the
	/// instruments tab.
	/// </summary>
	public enum SetupOptions
	{
		Default,
		DatabaseTabOnly,
		FocusOnInstruments
	}
}
