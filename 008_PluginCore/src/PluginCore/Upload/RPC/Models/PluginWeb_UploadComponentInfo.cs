/*
 * Bundles an upload layout with the files to upload. Both references stay null until assigned.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadComponentInfo
    {
        private PluginWeb_UploadLayout _Layout;

        public PluginWeb_UploadLayout Layout
        {
            get { return _Layout; }
            set { _Layout = value; }
        }


        private List<PluginWeb_File> _uploadFiles;

        public List<PluginWeb_File> UploadFiles
        {
            get { return _uploadFiles; }
            set { _uploadFiles = value; }
        }

    }
}
