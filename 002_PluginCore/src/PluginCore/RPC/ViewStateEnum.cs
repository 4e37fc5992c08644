namespace PluginCore.RPC
{
	/// <summary>
	/// A state of a view.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum ViewStateEnum
	{
		/// <summary>
		/// The state cannot be determined.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Standard 2D drawing view.
		/// </summary>
		VS2D = 1,

		/// <summary>
		/// 3D drawing view.
		/// </summary>
		VS2D3D = 2,

		/// <summary>
		/// 3D model view.
		/// </summary>
		VS3D = 3,

		/// <summary>
		/// 3D  model view with the 2D drawing overlaid.
		/// </summary>
		VS3D3D = 4,

		/// <summary>
		/// 2D spherice image view.
		/// </summary>
		VS2DImage360 = 5,

		/// <summary>
		/// VSMap
		/// </summary>
		VSMap = 6,

		/// <summary>
		/// VSMapImage360
		/// </summary>
		VSMapImage360 = 7
	}
}
