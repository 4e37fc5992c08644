/*
 * Base for web-facing data items whose identity is the Guid string alone, so equality, ordering
 * and hashing all ignore Name.
 */
using System;

namespace PluginCore.Shared.Models
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class PluginWeb_AbstractData : IComparable
    {
        public string Name { get; set; }

        public string Guid { get; set; }

        public override bool Equals(object obj)
        {
            // An argument that is not a PluginWeb_AbstractData is treated as if its Guid were
            // null.
            var data = obj as PluginWeb_AbstractData;
            var id = data != null ? data.Guid : null;
            return Guid == id;
        }

        public int CompareTo(object obj)
        {
            var guid = Guid;
            var data = obj as PluginWeb_AbstractData;
            var num = data != null ? data.Guid : null;
            // Uses culture-sensitive string comparison. This instance's Guid must be non-null or
            // the call throws, and a null Guid on the other side sorts before it.
            return guid.CompareTo(num);
        }

        /// <summary>
        /// Hashes Guid only, matching Equals. A null Guid hashes as zero.
        /// </summary>
        public override int GetHashCode()
        {
            return unchecked(-1407724873 * -1521134295) + (Guid?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return Name + "Name: , Guid: " + Guid;
        }
    }
}
