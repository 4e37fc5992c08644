using System;

using System.Timers;
using System.Runtime.Serialization.Json;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
	/// <summary>
	///<para>Data for the WebViewProject with the fields:</para>
	///<para>Name : string</para>
	///<para>HasFreeBIM : bool</para>
	///<para>IsFavorited : bool</para>
	///<para>ID : int</para>
	///<para>PhotoURL : string</para>
	/// </summary> 
	[ComVisibleAttribute(false)]
	public class WebViewProject
	{
		/// <summary>
		/// ID is a plain 32-bit project id; PhotoURL may be null or empty.
		/// </summary>
		public String Name;
		public Boolean HasFreeBIM;
		public Boolean IsFavorited;
		public Int32 ID;
		public String PhotoURL;

	} // WebViewProject
} // namespace
