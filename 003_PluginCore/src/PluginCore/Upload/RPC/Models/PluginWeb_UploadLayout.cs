/*
 * Holds the custom columns and buttons for the upload layout, both starting as empty lists.
 * Columns are keyed by property definition master ID, so adding one whose ID is already present
 * logs a message and leaves the list unchanged.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadLayout
    {
        public List<PluginWeb_CustomColumn> CustomColumns { get; set; } = new List<PluginWeb_CustomColumn>();
        public List<PluginWeb_CustomButton> CustomButtons { get; set; } = new List<PluginWeb_CustomButton>();

        // Can't have the same column twice, so use this function to add it safely
        public void AddColumnIfUnique(PluginWeb_CustomColumn columnToBeAdded)
        {
            // Only the master ID is compared, so a column with a different name but the same ID is
            // still rejected.
            if (CustomColumns.Find(a => a.PropertyDefinitionMasterId == columnToBeAdded.PropertyDefinitionMasterId) == null)
                CustomColumns.Add(columnToBeAdded);
            else
            {
                AppContext.GetInstance().Log(string.Format("Properties can't have multiple custom columns, yet PluginWeb_UploadLayout was given pid={0} '{1}'", columnToBeAdded.Name, columnToBeAdded.PropertyDefinitionMasterId), null, false, false);
            }
        }
    }
}
