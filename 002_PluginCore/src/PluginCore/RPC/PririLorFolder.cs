namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a folder aka subject in BCF API used in fcn box.comments.getSubjects.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class PririLorFolder
    {
        /// <summary>
        /// Gets or sets id of the folder.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets name of the folder.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets parent id of the folder.
        /// </summary>
        public int? ParentID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether write permission.
        /// </summary>
        public bool HasWritePermission { get; set; }
    }
}
