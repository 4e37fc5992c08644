namespace PluginCore.RPC
{
	/// <summary>
	/// Ways property used in which properties visible.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum PropertyUsageEnum
	{
		/// <summary>
		/// Zero is Unknown, so an unset usage is never taken for a real one.
		/// </summary>
		Unknown = 0,
		Task = 1,
		HandoverFiles = 2,
		BoxFiles = 3,
		BuildingParts = 4,
		FmRooms = 5,
		Tender = 6,
		ProjectMetaData = 7,
		TenderRequirement = 8,
		ProjectStandardBoxFiles = 9,
		SoldUnitsPortalFiles = 10,
		BusinessPartnerMetaData = 11,
		DailyLog = 12,

		// Not an actual usage, used for fetching all comment types
		AllCommmentTypes = 100
	}
}
