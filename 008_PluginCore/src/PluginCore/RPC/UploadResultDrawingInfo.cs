/*
 * Holds two values, a string external ID and an integer ID, each set and returned unchanged.
 */
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class UploadResultDrawingInfo
	{
		private string externalID;
		private int id;
		public string ExternalID
		{
			get
			{
				return externalID;
			}
			set
			{
				externalID = value;
			}
		}
		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
	}
}
