using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadComponentInfo
    {
        /// <summary>
        /// Component 1 gets all the information needed to interact with the GUI for Uploading / Updating
        /// </summary>
        public PluginWeb_UploadLayout Layout { get; set; }

        /// <summary>
        /// Component 2 gets the list of all the files in the current project, IE all the metadata (no actual binary)
        /// This should be all the files that have already been uploaded, and allowed for the current user to see and manage
        /// </summary>
        public List<PluginWeb_File> UploadFiles { get; set; }
    }

    class PluginWeb_UploadLayout
    {
        /// <summary>
        /// Both lists start empty rather than null, so columns and buttons can be added without a
        /// null check.
        /// </summary>
        public List<PluginWeb_CustomColumn> CustomColumns { get; set; } = new List<PluginWeb_CustomColumn>();
        public List<PluginWeb_CustomButton> CustomButtons { get; set; } = new List<PluginWeb_CustomButton>();

        /// <summary>
        /// Columns are unique by PropertyDefinitionMasterId only, so a column with a different Name
        /// but the same id is still treated as a duplicate and dropped.
        /// </summary>
        public void AddColumnIfUnique(PluginWeb_CustomColumn columnToBeAdded)
        {
            // Compares ids by value, so a null PropertyDefinitionMasterId on both columns also
            // counts as a match if that property is nullable.
            var found = CustomColumns.Find(column => column.PropertyDefinitionMasterId == columnToBeAdded.PropertyDefinitionMasterId);
            if (found == null)
            {
                CustomColumns.Add(columnToBeAdded);
            }
            else
            {
                // A duplicate is not added and not thrown; it is only logged with its name and id,
                // and the column already in the list is kept.
                ErrorLogger.GetInstance().Log($"Duplicate [{columnToBeAdded.Name},{columnToBeAdded.PropertyDefinitionMasterId}]", null, false, false); 
            }
        }
    }
}
