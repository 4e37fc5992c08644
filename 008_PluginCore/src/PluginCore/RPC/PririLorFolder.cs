using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Represents a folder from PririLorFiles service <see cref="PluginCore.Services.PririLorFiles"/>
    /// </summary>
    /// <remarks>Counter class: <see cref="PririLorFolder"/></remarks>
    [ComVisible(false)]
    public class PririLorFolder
    {
        /// <summary>
        /// The folder identifier; ParentID refers to another folder by this value.
        /// </summary>
        public int ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Empty for the root folder in a PririLor project
        /// </summary>
        public int? ParentID { get; set; }
        
        
        /// <remarks>See <see cref="Services.PririLorFiles.GetPririLorFolder"/></remarks>
        public bool HasWritePermission { get; set; }
    }
}
