/*
 * Pairs a Guid string with a list of PropertyChange records. Both start null until set, so Changes
 * must be checked before iterating.
 */
using PluginCore.RPC;

using System;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_PropertyChanges
    {
        private string _guid;
        private List<PropertyChange> _changes;

        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        public List<PropertyChange> Changes
        {
            get { return _changes; }
            set { _changes = value; }
        }
    }
}
