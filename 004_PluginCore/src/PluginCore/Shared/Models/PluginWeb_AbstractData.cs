/*
 * Gives named items an identity based on Guid: equality, ordering and hashing all use Guid, and
 * Name only appears in ToString.
 */
using System;

namespace PluginCore.Shared.Models
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public abstract class PluginWeb_AbstractData : IComparable
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        /// <summary>
        /// Compares Guid strings with ordinal ==, ignoring Name; an argument of any other type
        /// yields a null guid for the comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            String guid = (obj as PluginWeb_AbstractData)?.Guid;

            return Guid == guid;
        }

        /// <summary>
        /// This instance's Guid must be set; another item with a null Guid sorts before it.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Guid.CompareTo((obj as PluginWeb_AbstractData)?.Guid);
        }

        /// <summary>
        /// Depends only on Guid, so it agrees with Equals. A null Guid hashes as zero.
        /// </summary>
        public override int GetHashCode()
        {
            return unchecked(-1407724873 * -1521134295) + (Guid?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return Name + " " + Guid;
        }
    }
}
