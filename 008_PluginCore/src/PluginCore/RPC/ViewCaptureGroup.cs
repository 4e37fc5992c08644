/*
 * Pairs an integer ID with a name for a view capture group; both are plain read-write values.
 */
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ViewCaptureGroup
	{
		private int id;
		private string name;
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
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
	}
}
