/*
 * Holds per-project upload settings for the RPC layer. These are flags for the box page, hidden
 * uploads, required box upload, the log text box and packages, plus lists of allowed drawing and
 * model file extensions.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorSettings
    {
        public int ProjectID { get; set; }
        public bool HasBoxPage { get; set; }
        public bool UploadAllHiddden { get; set; }
        public bool BoxUploadRequired { get; set; }

        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox { get; set; }

        [DataMember(IsRequired = false)]
        public bool ShowPackages { get; set; }

        public List<string> AllowedDrawingExtension { get; set; }
        public List<string> AllowedModelExtension { get; set; }

    }
}
