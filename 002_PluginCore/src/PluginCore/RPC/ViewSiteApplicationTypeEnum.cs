namespace PluginCore.RPC
{
	/// <summary>
	/// A type of a view site application 
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum ViewSiteApplicationTypeEnum
	{
		/// <summary>
		/// The application is not known.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The application used for QA module.
		/// </summary>
		CalbedexQA = 1,

		/// <summary>
		/// The application used for BIM view and projecting visibility.
		/// </summary>
		CalbedexBV = 2,

		/// <summary>
		/// The application used for asset management.
		/// </summary>
		CalbedexFM = 3,

		/// <summary>
		/// The application used for BIM portal.
		/// </summary>
		CalbedexBP = 4,

		/// <summary>
		/// The application used for free BIM.
		/// </summary>
		CalbedexFreeBIM = 5
	}
}
