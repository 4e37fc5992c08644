using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    /// <summary>
    /// Preview of a file: an image and the properties to display.
    /// </summary>
    class PluginWeb_FilePreview
    {
        /// <summary>
        /// Image shown as the file preview.
        /// </summary>
        public PluginCore.RPC.PostLocationImage Image;

        /// <summary>
        /// Label and value pairs listed under the preview.
        /// </summary>
        public List<PluginCore.RPC.KeyValueStringString> DisplayProperties;
    }
}
