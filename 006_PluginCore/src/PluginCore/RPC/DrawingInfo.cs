/*
 * Holds the description and placement of one drawing as a plain mutable object: identifiers, name
 * and number, a mapped flag, an optional elevation, an origin and two vectors named U and V held
 * as DrawingInfoVec3, discipline labels, a type and an optional scale. Each property reads and
 * writes its backing field directly with no checks, so any validation or order of assignment is up
 * to the caller. Reference-typed members start null.
 */
using System;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	/// <summary>
	/// Keeps the type hidden from COM clients, even if the assembly as a whole is COM-visible.
	/// </summary>
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class DrawingInfo
	{
		private string externalId;

		private string levelExternalId;

		private string name;

		private string drawingNumber;

		private bool mapped;

		/// <summary>
		/// Nullable so that null means no elevation was supplied, while 0 stays a real elevation.
		/// </summary>
		private double? originalElevation;

		/// <summary>
		/// Origin, UVec and VVec are separate references that start null, and they share an
		/// instance only if a caller assigns the same object to more than one.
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
				return this.externalId;
			}
			set
			{
				this.externalId = value;
			}
		}

		public string LevelExternalID
		{
			get
			{
				return this.levelExternalId;
			}
			set
			{
				this.levelExternalId = value;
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
		/// Scale is the only member of this class that carries a DataMember attribute, and
		/// IsRequired = false lets a serialized form leave it out, in which case it stays null.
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
