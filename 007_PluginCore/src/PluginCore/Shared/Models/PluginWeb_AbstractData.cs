/*
 * Base for named items whose identity is their Guid string: equality, ordering and hashing use
 * Guid alone, while Name only shows in ToString.
 */
namespace PluginCore.Shared.Models
{
	using System;
	using System.Linq;
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public abstract class PluginWeb_AbstractData : IComparable
	{
		private string _name;

		private string _guid;

		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		public string Guid
		{
			get
			{
				return this._guid;
			}
			set
			{
				this._guid = value;
			}
		}

		/// <summary>
		/// A null argument or one of another type gives a null guid, which equals this item only
		/// when its own Guid is also null.
		/// </summary>
		public override bool Equals(object obj)
		{
			string guid = (obj as PluginWeb_AbstractData)?.Guid;
			return guid == this.Guid;
		}

		/// <summary>
		/// Uses culture-aware string comparison; an argument without a Guid yields 1, so such items
		/// sort before this one.
		/// </summary>
		public int CompareTo(object obj)
		{
			string guid = this.Guid;
			return guid.CompareTo((obj as PluginWeb_AbstractData)?.Guid);
		}

		/// <summary>
		/// A null Guid hashes as zero. Equal Guids give equal hashes, consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			int hashCode = unchecked(-1407724873 * -1521134295) + (this.Guid?.GetHashCode() ?? 0);
			return hashCode;
		}

		/// <summary>
		/// For Name "A" and Guid "g1" this yields "A - g1"; a null part becomes empty.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(this.Name, " - ", this.Guid);
		}
	}
}
