/*
 * Groups one property's value with its view definition and, where one applies, the chosen
 * enumeration item, as three independently settable references.
 */
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class Property
	{
		private PropertyValue value;

		private ViewPropertyDefinition definition;

		private EnumerationItem selectedEnumerationItem;

		public PropertyValue Value
		{
			get
			{
				return this.value;
			}
			set
			{
				// The this. prefix is needed because the setter's implicit parameter is also named
				// value; without it the assignment would write the parameter to itself and the
				// field would stay unchanged.
				this.value = value;
			}
		}

		public ViewPropertyDefinition Definition
		{
			get
			{
				return definition;
			}
			set
			{
				definition = value;
			}
		}

		public EnumerationItem SelectedEnumerationItem
		{
			get
			{
				return selectedEnumerationItem;
			}
			set
			{
				selectedEnumerationItem = value;
			}
		}
	}
}
