/*
 * Bundles what an upload view needs into one object: column and folder lists, the shared
 * CAD_BoxProperty list, package upload items and two flags. Every member is a pass-through
 * property with no logic.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_BoxUploadData
    {
        private List<PririLorColumn> _Columns;
        public List<PririLorColumn> Columns
        {
            get { return _Columns; }
            set { _Columns = value; }
        }

        /// <summary>
        /// The lists start as null rather than empty, so consumers must null-check Columns,
        /// Folders, Properties and PackageUploadItems.
        /// </summary>
        private List<PririLorFolder> _Folders;
        public List<PririLorFolder> Folders
        {
            get { return _Folders; }
            set { _Folders = value; }
        }

        private List<CAD_BoxProperty> _Properties;
        public List<CAD_BoxProperty> Properties
        {
            get { return _Properties; }
            set { _Properties = value; }
        }

        private bool _ShowStatusColumn;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool ShowStatusColumn
        {
            get { return _ShowStatusColumn; }
            set { _ShowStatusColumn = value; }
        }
        
        private List<PririLorPackageUploadItem> _PackageUploadItems;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems
        {
            get { return _PackageUploadItems; }
            set { _PackageUploadItems = value; }
        }

        /// <summary>
        /// Defaults to false when never assigned, as ShowStatusColumn does.
        /// </summary>
        private bool _PackageRequired;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool PackageRequired
        {
            get { return _PackageRequired; }
            set { _PackageRequired = value; }
        }

    }
}
