/*
 * Bundles one upload layout with the files to upload. Unlike the layout's own lists, both fields
 * start null, so callers must assign Layout and UploadFiles before reading into them.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadComponentInfo
    {
        private PluginWeb_UploadLayout layout;
        private List<PluginWeb_File> uploadFiles;

        public PluginWeb_UploadLayout Layout
        {
            get
            {
                return this.layout;
            }

            set
            {
                this.layout = value;
            }
        }

        public List<PluginWeb_File> UploadFiles
        {
            get
            {
                return this.uploadFiles;
            }

            set
            {
                this.uploadFiles = value;
            }
        }
    }
}
