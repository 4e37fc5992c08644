/*
 * Abstract base for named items whose identity is their Guid string alone: equality, ordering and
 * hashing all use Guid only, while ToString joins Name and Guid with a space.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models
{
    [ComVisible(false)]
    public abstract class PluginWeb_AbstractData : IComparable
    {
        public string Name { get; set; }

        public string Guid { get; set; }

        public override bool Equals(object obj)
        {
            // A null argument, or one of another type, counts as having a null Guid, so it equals
            // an instance whose Guid is also null.
            var other = obj as PluginWeb_AbstractData;
            string otherGuid = other?.Guid;
            return Guid == otherGuid;
        }

        public int CompareTo(object obj)
        {
            return Guid.CompareTo((obj as PluginWeb_AbstractData)?.Guid);
        }

        /// <summary>
        /// Matches Equals by hashing only Guid; a null Guid hashes as zero.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1407724873;
            hashCode = hashCode * -1521134295 + (Guid?.GetHashCode() ?? 0);
            return hashCode;
        }

        public override string ToString() => Name + " " + Guid;
    }
}
