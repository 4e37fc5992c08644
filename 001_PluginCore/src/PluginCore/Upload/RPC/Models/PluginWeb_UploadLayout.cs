/*
 * Collects the custom columns and custom buttons used for an upload layout, both starting as empty
 * lists. Columns are meant to be added through AddColumnIfUnique, which keeps at most one column
 * per property definition master id. Buttons have no such check.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadLayout
    {
        List<PluginWeb_CustomColumn> customColumns = new List<PluginWeb_CustomColumn>();
        List<PluginWeb_CustomButton> customButtons = new List<PluginWeb_CustomButton>();

        public PluginWeb_UploadLayout() { }

        public List<PluginWeb_CustomColumn> CustomColumns
        {
            get
            {
                return this.customColumns;
            }

            set
            {
                this.customColumns = value;
            }
        }

        public List<PluginWeb_CustomButton> CustomButtons
        {
            get
            {
                return this.customButtons;
            }

            set
            {
                this.customButtons = value;
            }
        }

        /// <summary>
        /// Adds the column only if no existing column has the same PropertyDefinitionMasterId.
        /// Otherwise it writes a log entry naming the column and id, and leaves the list unchanged.
        /// For example, adding two columns with master id 7 keeps only the first and logs the
        /// second. The method neither throws nor returns a status, so callers cannot tell from the
        /// call alone whether the column was added.
        /// </summary>
        public void AddColumnIfUnique(PluginWeb_CustomColumn columnToBeAdded)
        {
            if(CustomColumns.Find(a => a.PropertyDefinitionMasterId == columnToBeAdded.PropertyDefinitionMasterId) == null)
                CustomColumns.Add(columnToBeAdded);
            else
                Logger.LogService().WriteEntry(string.Format("You are attempting to upload with a duplicate custom column: {0} with masterId: {1}, stopping upload", columnToBeAdded.Name, columnToBeAdded.PropertyDefinitionMasterId), null, false, false);
        }
    }
}
