using System;
namespace PluginCore.RPC
{
	/// <summary>
	/// A type of a custom property definition.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum PropertyTypeEnum
	{
		/// <summary>
		/// The numeric values are what the service exchanges, so renumbering breaks existing
		/// property definitions.
		/// </summary>
		Text = 1,
		Integer = 2,
		Float = 3,
		Boolean = 4,
		Date = 5,
		Enum = 6,
		Color = 7,
		BIMRoomProperty = 8,
		Timespan = 9,
		Document = 10,
		Company = 11,
		Zone = 12,
		DateTime = 13,
		Note = 14,
		User = 15,
		Signature = 16,
		Conditional = 17,
		MultiSelectList = 18,
		Person = 19,
		MultiSelectPerson = 20,
		ProjectCompany = 21,
		BimElementProperty = 22,
		ESPDDocument = 23,
		RoomProperty = 24,
		Severity = 25,
		SafetyCategory = 26,
		SafetySubcategory = 27,
		Delimiter = 28,
		SoldUnitObservation = 29,
		URL = 30,
		ZoneProperty = 31,
		MultiSelectProjectCompany = 32,
		Long = 33,

		/// <summary>
		/// Invalid, it should not be used.
		/// </summary>
		Invalid = 0
	}
}
