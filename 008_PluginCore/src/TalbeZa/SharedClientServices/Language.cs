using System;

using System.Timers;
using System.Runtime.Serialization.Json;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
	/// <summary>
	///<para>Data for the Language with the fields:</para>
	///<para>LanguageKey : string</para>
	///<para>LanguageValue : string</para>
	/// </summary> 
	[ComVisibleAttribute(false)]
	public class Language
	{
		/// <summary>
		/// Key and value pair, for example a code paired with its display name.
		/// </summary>
		public String LanguageKey;
		public String LanguageValue;

	} // Language
} // namespace
