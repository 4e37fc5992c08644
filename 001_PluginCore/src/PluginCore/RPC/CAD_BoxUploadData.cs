/*
 * Gathers what an upload needs in one object: columns, folders, properties and package items. It
 * also holds flags for showing the status column and for requiring a package. It has no logic of
 * its own. The lists are null until set, and they are shared by reference with whoever set them.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_BoxUploadData
    {
        private List<PririLorColumn> _columns;

        private List<PririLorFolder> _folders;

        private List<CAD_BoxProperty> _properties;

        [DataMemberAttribute(IsRequired = false)]
        public bool ShowStatusColumn
        { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems
        { get; set; }

        /// <summary>
        /// A new instance starts with false.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        public bool PackageRequired
        { get; set; }

        public List<PririLorColumn> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public List<PririLorFolder> Folders
        {
            get { return _folders; }
            set { _folders = value; }
        }

        public List<CAD_BoxProperty> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
    }
}
