/*
 * Bundles the upload layout with the files to upload; both properties start null until set.
 */
using System.Collections.Generic;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadComponentInfo
    {
        public PluginWeb_UploadLayout Layout { get; set; }
        public List<PluginWeb_File> UploadFiles { get; set; }
    }
}
