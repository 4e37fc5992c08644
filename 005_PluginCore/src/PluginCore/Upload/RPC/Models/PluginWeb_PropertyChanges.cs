using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
    internal class PluginWeb_PropertyChanges
    {
        /// <summary>
        /// Names the file version these changes apply to, in the same form as PluginWeb_File.Guid.
        /// </summary>
        public string Guid { get; set; }
        public List<ValueHolder> Changes { get; set; }
    }
}
