/*
 * Holds one drawing's descriptive data and placement for RPC: identifiers, name and number, a
 * mapped flag, an optional original elevation, an origin with two direction vectors, discipline
 * labels, a type and an optional scale. Each property is a plain get/set over its own backing
 * field with no validation, so callers must check for nulls themselves.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	/// <summary>
	/// ComVisible(false) keeps the type out of COM interop even if the assembly exposes other types
	/// to COM.
	/// </summary>
	[ComVisible(false)]
	public class DrawingInfo
	{
		private string externalID;

		private string levelExternalID;

		private string name;

		private string drawingNumber;

		private bool mapped;

		/// <summary>
		/// Nullable so that an unknown elevation stays distinct from a real elevation of zero.
		/// </summary>
		private double? originalElevation;

		/// <summary>
		/// Origin, UVec and VVec start as null; the setters store the caller's instance, so
		/// changing that vector afterwards also changes this drawing's value.
		/// </summary>
		private DrawingInfoVec3 origin;

		private DrawingInfoVec3 uVec;

		private DrawingInfoVec3 vVec;

		private string discipline;

		private string subDiscipline;

		private DrawingTypeEnum type;

		private double? scale;

		public string ExternalID
		{
			get
			{
				return this.externalID;
			}
			set
			{
				this.externalID = value;
			}
		}

		public string LevelExternalID
		{
			get
			{
				return this.levelExternalID;
			}
			set
			{
				this.levelExternalID = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string DrawingNumber
		{
			get
			{
				return this.drawingNumber;
			}
			set
			{
				this.drawingNumber = value;
			}
		}

		public bool Mapped
		{
			get
			{
				return this.mapped;
			}
			set
			{
				this.mapped = value;
			}
		}

		public double? OriginalElevation
		{
			get
			{
				return this.originalElevation;
			}
			set
			{
				this.originalElevation = value;
			}
		}

		public DrawingInfoVec3 Origin
		{
			get
			{
				return this.origin;
			}
			set
			{
				this.origin = value;
			}
		}

		public DrawingInfoVec3 UVec
		{
			get
			{
				return this.uVec;
			}
			set
			{
				this.uVec = value;
			}
		}

		public DrawingInfoVec3 VVec
		{
			get
			{
				return this.vVec;
			}
			set
			{
				this.vVec = value;
			}
		}

		public string Discipline
		{
			get
			{
				return this.discipline;
			}
			set
			{
				this.discipline = value;
			}
		}

		public string SubDiscipline
		{
			get
			{
				return this.subDiscipline;
			}
			set
			{
				this.subDiscipline = value;
			}
		}

		public DrawingTypeEnum Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		/// <summary>
		/// Scale is the only member here marked DataMember with IsRequired false; an unset scale
		/// reads as null rather than zero.
		/// </summary>
		[DataMember(IsRequired = false)]
		public double? Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}
	}
}
