/*
 * Bundles an upload layout with the list of PluginWeb_File entries to upload. Both fields start
 * null until assigned, unlike the lists inside PluginWeb_UploadLayout, which start empty.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadComponentInfo
    {
        private PluginWeb_UploadLayout _layout;
        private List<PluginWeb_File> _uploadFiles;

        public PluginWeb_UploadLayout Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                _layout = value;
            }
        }

        public List<PluginWeb_File> UploadFiles
        {
            get
            {
                return _uploadFiles;
            }
            set
            {
                _uploadFiles = value;
            }
        }
    }
}
