/*
 * Pairs a guid string with its list of PropertyChange entries. Neither field is initialized, so
 * Changes is null until assigned and must be set before items are added.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_PropertyChanges
    {
        string guid;
        List<PropertyChange> changes;

        public string Guid
        {
            get
            {
                return guid;
            }

            set
            {
                guid = value;
            }
        }

        public List<PropertyChange> Changes
        {
            get
            {
                return changes;
            }

            set
            {
                changes = value;
            }
        }
    }
}
