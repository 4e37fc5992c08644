using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// View for capture group. Instantiated when getting information back from the server in a request for information.
    /// </summary>
    [ComVisible(false)]
    public class ViewCaptureGroup
    {          
        /// <summary>
        /// Defaults are zero and null until the server reply or a caller fills them in. Only ID and
        /// Name are carried for a capture group.
        /// </summary>
        private int _id;
        private string _name; 

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
