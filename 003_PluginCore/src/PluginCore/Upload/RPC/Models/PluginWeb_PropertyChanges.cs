/*
 * Groups property changes under the Guid of the file they apply to; Changes starts null.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_PropertyChanges
    {
        public string Guid { get; set; }

        public List<PropertyChange> Changes { get; set; }
    }
}
