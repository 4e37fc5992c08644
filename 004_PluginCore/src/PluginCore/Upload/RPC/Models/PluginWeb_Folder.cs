/*
 * Models a folder node for the upload view: an id, a name, an optional parent id, a
 * write-permission flag and a list of child folders. CreatePluginFolderFromBoxFolder copies the
 * four scalar fields from a PririLorFolder into a new instance. It does not fill Children, which
 * stays an empty list, so linking folders into a tree is left to the caller.
 */
using PluginCore.RPC;

using System.Collections.Generic;



namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_Folder
    {
        private int _id;
        private string _name;
        private int? _parentId;
        /// <summary>
        /// Starts empty, so children can be added at once without a null check.
        /// </summary>
        private List<PluginWeb_Folder> _children = new List<PluginWeb_Folder>();
        private bool _hasWritePermission;

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public int? ParentID
        {
            get
            {
                return _parentId;
            }
            set
            {
                _parentId = value;
            }
        }

        public bool HasWritePermission
        {
            get
            {
                return _hasWritePermission;
            }
            set
            {
                _hasWritePermission = value;
            }
        }

        public List<PluginWeb_Folder> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
            }
        }

        /// <summary>
        /// boxFolder must not be null, because its fields are read without a check. ParentID is
        /// copied as is, including null.
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(PririLorFolder boxFolder)
        {
            var pluginFolder = new PluginWeb_Folder();
            pluginFolder.ID = boxFolder.ID;
            pluginFolder.Name = boxFolder.Name;
            pluginFolder.ParentID = boxFolder.ParentID;
            pluginFolder.HasWritePermission = boxFolder.HasWritePermission;

            return pluginFolder;
        }
    }
}
