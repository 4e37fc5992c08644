using System;

namespace PluginCore.RPC
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class RevitFmRoomMapping
	{
		/// <summary>
		/// Name on the service side that a Revit parameter value is written to.
		/// </summary>
		public String CalbedexFmMatchName;
		
		/// <summary>
		/// Revit parameter that supplies the value for CalbedexFmMatchName.
		/// </summary>
		public String RevitParameterName;
	}
}
