/*
 * Describes one folder by id, name, nullable parent id and a write-permission flag. A null
 * ParentID lets the type represent a folder with no parent, and the flag defaults to false.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorFolder
    {
        private int _ID;
        private string _name;
        private int? _parentID;
        private bool _hasWritePermission;

        public int ID { get => _ID; set => _ID = value; }
        public string Name { get => _name; set => _name = value; }
        public int? ParentID { get => _parentID; set => _parentID = value; }
        public bool HasWritePermission { get => _hasWritePermission; set => _hasWritePermission = value; }
    }
}
