using System;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models
{
    [ComVisible(false)]
    public abstract class PluginWeb_AbstractData : IComparable
    {
        /// <summary>
        /// Name of data (e.g. Building Name, Building Model Name, Element Name, etc.)
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// GUID of data (e.g. Building GUID (when supported), Building Model GUID, Element GUID, etc.)
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Equality uses Guid alone, so two items with different names but the same Guid count as
        /// equal; a null or foreign obj compares against a null Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Guid == (obj as PluginWeb_AbstractData)?.Guid;
        }

        /// <summary>
        /// Throws NullReferenceException when this Guid is null; a null or foreign obj gives a null
        /// argument, which string.CompareTo ranks first.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Guid.CompareTo((obj as PluginWeb_AbstractData)?.Guid);
        }

        public override int GetHashCode()
        {
            var hashCode = -1407724873;
            // Hash uses only Guid so it matches Equals; a null Guid hashes as zero.
            hashCode = hashCode * -1521134295 + (Guid?.GetHashCode() ?? 0);
            return hashCode;
        }
        
        public override string ToString()
        {
            return $"{Name} - {Guid}";
        }
    }
}
