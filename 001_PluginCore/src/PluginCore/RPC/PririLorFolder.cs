/*
 * Describes one folder by its ID, name, nullable ParentID and write permission. A null ParentID
 * means the folder has no parent.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PririLorFolder
    {
        public int ID
        {
            get; 
            set;
        }

        public string Name
        {
            get; 
            set; 
        }

        public int? ParentID
        {
            get; 
            set; 
        }

        public bool HasWritePermission
        {
            get;
            set;
        }
    }
}
