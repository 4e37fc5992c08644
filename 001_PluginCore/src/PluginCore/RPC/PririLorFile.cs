/*
 * Describes one file for the RPC layer: its name and path, external and master identifiers,
 * optional area-file and folder IDs, version text, a model-file flag, an asset type name,
 * properties and status selection data. Several members carry DataMember(IsRequired = false), and
 * the type is hidden from COM.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PririLorFile
    {
        public string Name
        {
            get;
            set;
        }

        [DataMember(IsRequired = false)]
        public string ExistingBoxName
        {
            get;
            set;
        }

        public string ExternalID
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a missing master ID is expressed as null rather than zero.
        /// </summary>
        public int? MasterID
        {
            get;
            set;
        }
        
        [DataMember(IsRequired = false)]
        public int? AreaFileID
        {
            get;
            set;
        }

        public int? FolderID
        {
            get;
            set;
        }
        
        public string Version
        {
            get;
            set;
        }

        public bool ModelFile
        {
            get;
            set;
        }

        public string AssetTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// No initializer, so the list is null until a caller assigns one.
        /// </summary>
        public List<PririLorProperty> Properties
        {
            get;
            set;
        }

        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Like Properties, this list is null until assigned.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues
        {
            get;
            set;
        }

        [DataMember(IsRequired = false)]
        public int? SelectedStatusID
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }
    }
}
