namespace PluginCore.RPC
{
	/// <summary>
	/// A unit type for values of PropertyTypeEnum.Integer. What follows applies to standard Calbedex unit conversion.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum UnitTypeEnum
	{
		/// <summary>
		/// Zero means the value is shown as a bare number.
		/// </summary>
		NoUnit = 0,

		/// <summary>
		/// 123 USD => 123$
		/// </summary>
		Currency = 1,

		/// <summary>
		/// 1.23 meters => 1,23 m
		/// </summary>
		Length = 2,

		/// <summary>
		/// 1.23 kg => 1,23 kg
		/// </summary>
		Mass = 3,

		/// <summary>
		/// 123 seconds => 2 minutes
		/// </summary>
		Time = 4,

		/// <summary>
		/// 1.23 m² => 1,23 m²
		/// </summary>
		Area = 5,

		/// <summary>
		/// 3.45 m/s => 3,45 m/s
		/// </summary>
		Speed = 6,

		/// <summary>
		/// 3.45 bytes => 3,45 KB
		/// </summary>
		Filesize = 7,

		/// <summary>
		/// 80 => 80%
		/// </summary>
		Percentage = 8,

		/// <summary>
		/// User-defined unit.
		/// </summary>
		Custom = 9,

		/// <summary>
		/// 3.45 items => 3,45 items
		/// </summary>
		Amount = 10,

		/// <summary>
		/// 1.23 m³ => 1,23 m³
		/// </summary>
		Volume = 11,

		/// <summary>
		/// 1.23 kWh => 1,23 kWh
		/// </summary>
		Energy = 12,

		/// <summary>
		/// 1.23 kWh/m² => 1,23 kWh/m²
		/// </summary>
		EnergyPerArea = 13,

		/// <summary>
		/// 1.23 m³/m² => 1,23 m³/m²
		/// </summary>
		VolumePerArea = 14,

		/// <summary>
		/// 1.23 kWh => 1,23 kWh
		/// </summary>
		HeatConsumption = 15,

		/// <summary>
		/// 1.23 kWh/m² => 1,23 kWh/m²
		/// </summary>
		HeatConsumptionPerArea = 16,
		
		/// <summary>
		///12 345.67 => 12.345,67 or 12.345.67 depending on culture decimal settings and properties settings
		/// </summary>
		CultureDecimal = 17
	}
}
