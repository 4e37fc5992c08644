namespace PluginCore.RPC
{
	/// <summary>
	/// A severity levels for use with BIM5D
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum SeverityEnum
	{
		/// <summary>
		/// Ordered by rising severity, so comparing the numbers compares severity.
		/// </summary>
		Low = 0,
		Moderate = 1,
		High = 2,
		Critical = 3,
		VeryCritical = 4
	}
}
