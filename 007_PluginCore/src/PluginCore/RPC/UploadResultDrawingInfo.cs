using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{   
    /// <summary>
    /// Data class for Drawing Info, received with the Upload results
    /// </summary>
    [ComVisible(false)]
    public class UploadResultDrawingInfo
    {
     
        /// <summary>
        /// The ID pair comes back with upload results. Both values are set only by whoever assigns
        /// the properties, so a default instance has a null ExternalID and an ID of zero.
        /// </summary>
        private String _externalId;
        private int _id;
        
        public String ExternalID
        {
            get { return _externalId; }
            set { _externalId = value; }
        }

     
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

    }
}
