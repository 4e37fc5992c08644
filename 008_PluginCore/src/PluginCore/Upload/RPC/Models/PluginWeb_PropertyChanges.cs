/*
 * Pairs an item's guid with the list of property changes made to it.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_PropertyChanges
    {
        private string _guid;

        public string Guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }

        /// <summary>
        /// No initializer, so Changes is null until a list is assigned.
        /// </summary>
        private List<PropertyChange> _changes;

        public List<PropertyChange> Changes
        {
            get { return _changes; }
            set { _changes = value; }
        }

    }
}
