namespace PluginCore.RPC.Models.ClashModels
{
	/// <summary>
	/// Way point location type.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum BCF_LocationType
	{
		/// <summary>
		/// None
		/// </summary>
		Empty = 0,
		/// <summary>
		/// Values follow the two BCF camera kinds; Empty means no camera.
		/// </summary>
		Orthogonal3D = 1,
		Perspective3D = 2
	}
}
