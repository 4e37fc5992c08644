/*
 * Folder tree node for the upload RPC layer, holding an id, a name, an optional parent id, a
 * write-permission flag and a list of child folders. The static factory copies the scalar fields
 * from a PririLorFolder and leaves Children as a fresh empty list, so building the tree from the
 * ParentID values is left to the caller.
 */
using PluginCore.RPC;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_Folder
    {

        private int _ID;
        private string _Name;
        private int? _ParentID;
        private bool _HasWritePermission;

        private List<PluginWeb_Folder> _Children = new List<PluginWeb_Folder>();



        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }



        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }


        public int? ParentID
        {
            get
            {
                return _ParentID;
            }
            set
            {
                _ParentID = value;
            }
        }


        public bool HasWritePermission
        {
            get
            {
                return _HasWritePermission;
            }
            set
            {
                _HasWritePermission = value;
            }
        }

        public List<PluginWeb_Folder> Children
        {
            get
            {
                return _Children;
            }
            set
            {
                _Children = value;
            }
        }


        /// <summary>
        /// Copies only ID, Name, ParentID and HasWritePermission. Any child folders of the source
        /// are not carried over.
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(PririLorFolder boxFolder)
        {
            PluginWeb_Folder f = new PluginWeb_Folder
            {
                ID = boxFolder.ID,
                Name = boxFolder.Name,
                ParentID = boxFolder.ParentID,
                HasWritePermission = boxFolder.HasWritePermission
            };

            return f;
        }
    }
}
