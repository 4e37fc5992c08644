namespace PluginCore.RPC
{
	/// <summary>
	/// A type of a custom property definition.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum TenderPropertyTypeEnum
	{
		/// <summary>
		/// Zero is Undefined, so an unset field is never taken for a real mode.
		/// </summary>
		Undefined = 0,
		Disabled = 1,
		Administrator = 2,
		Bidder = 3,
		Both = 4,
		Uneditable = 5
	}
}
