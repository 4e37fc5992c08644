using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// Room record holding only a name and an identifier string. Both are null until set, and
    /// nothing here checks that UniqueID is unique or non-empty.
    /// </summary>
    [ComVisible(false)]
    public class ViewRoom
    {
        private string _Name;
        private string _UniqueID;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string UniqueID
        {
            get { return _UniqueID; }
            set { _UniqueID = value; }
        }
    }
}
