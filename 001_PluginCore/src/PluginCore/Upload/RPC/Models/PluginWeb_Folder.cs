/*
 * Mutable folder node for the upload tree, holding an id, an optional parent id, a name, a
 * write-permission flag and a list of child folders. The factory copies the four scalar values
 * from a PririLorFolder but not any children. Building the hierarchy is left to callers, who can
 * link nodes through ParentID and Children.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_Folder
    {
        private int id;
        private int? parentId;
        private string name;
        /// <summary>
        /// Starts as an empty list so children can be added at once; the setter may replace it,
        /// including with null.
        /// </summary>
        List<PluginWeb_Folder> children = new List<PluginWeb_Folder>();
        private bool hasWritePermission;

        public PluginWeb_Folder() { }
        public int ID
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public int? ParentID
        {
            get
            {
                return this.parentId;
            }

            set
            {
                this.parentId = value;
            }
        }

        public bool HasWritePermission
        {
            get
            {
                return this.hasWritePermission;
            }

            set
            {
                this.hasWritePermission = value;
            }
        }

        public List<PluginWeb_Folder> Children
        {
            get
            {
                return this.children;
            }

            set
            {
                this.children = value;
            }
        }

        /// <summary>
        /// Copies ID, Name, ParentID and HasWritePermission from the given folder into a new
        /// instance, whose Children list stays empty. A null argument throws on the first read.
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(PluginCore.RPC.PririLorFolder boxFolder)
        {
            PluginWeb_Folder returnFolder = new PluginWeb_Folder();
            returnFolder.ID = boxFolder.ID;
            returnFolder.Name = boxFolder.Name;
            returnFolder.ParentID = boxFolder.ParentID;
            returnFolder.HasWritePermission = boxFolder.HasWritePermission;
            return returnFolder;
        }
    }
}
