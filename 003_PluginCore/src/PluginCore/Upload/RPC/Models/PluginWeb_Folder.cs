/*
 * Folder tree node built from a PririLorFolder by copying its ID, name, parent ID and write
 * permission, with Children holding nested nodes.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_Folder
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int? ParentID { get; set; }
        public bool HasWritePermission { get; set; }

        public List<PluginWeb_Folder> Children { get; set; } = new List<PluginWeb_Folder>();

        /// <summary>
        /// Children is not copied from the source, so the result starts with an empty child list
        /// that callers fill themselves.
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(PluginCore.RPC.PririLorFolder boxFolder)
        {
            PluginWeb_Folder result = new PluginWeb_Folder()
            {
                ID = boxFolder.ID,
                Name = boxFolder.Name,
                ParentID = boxFolder.ParentID,
                HasWritePermission = boxFolder.HasWritePermission
            };
            return result;
        }
    }
}
