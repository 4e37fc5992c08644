/*
 * Upload layout made of custom columns and custom buttons, both starting as empty lists.
 * AddColumnIfUnique keeps at most one column per property definition id when columns are added
 * through it.
 */
using PluginCore.Shared;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadLayout
    {
        private List<PluginWeb_CustomColumn> _customColumns = new List<PluginWeb_CustomColumn>();

        public List<PluginWeb_CustomColumn> CustomColumns
        {
            get { return _customColumns; }
            set { _customColumns = value; }
        }

        private List<PluginWeb_CustomButton> _customButtons = new List<PluginWeb_CustomButton>();

        public List<PluginWeb_CustomButton> CustomButtons
        {
            get { return _customButtons; }
            set { _customButtons = value; }
        }




        /// <summary>
        /// Scans the list linearly, so the first column added for an id wins. For example, if a
        /// column with id 12 exists, adding another with id 12 only logs a message and leaves the
        /// list unchanged. Adding directly to CustomColumns bypasses this check.
        /// </summary>
        public void AddColumnIfUnique(PluginWeb_CustomColumn columnToBeAdded)
        {
            var existingSameColumn = this.CustomColumns.Find(i => i.PropertyDefinitionMasterId == columnToBeAdded.PropertyDefinitionMasterId);
            if (existingSameColumn == null)
            {
                this.CustomColumns.Add(columnToBeAdded);
            }
            else
            {
                Logger.Instance.LogInfoCascading("Didn't add column " + columnToBeAdded.Name + " because there was another column with the same Property DefinitionMasterId of " + columnToBeAdded.PropertyDefinitionMasterId, null, false, false);
            }

        }


    }
}
