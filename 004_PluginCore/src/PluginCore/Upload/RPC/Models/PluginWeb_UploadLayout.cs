/*
 * Holds the custom columns and custom buttons of an uploader layout; both lists start empty.
 * AddColumnIfUnique keeps at most one column per PropertyDefinitionMasterId. The first column
 * added wins, and each later duplicate is dropped with a message through AppLogging.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_UploadLayout
    {
        private List<PluginWeb_CustomColumn> _customColumns = new List<PluginWeb_CustomColumn>();
        private List<PluginWeb_CustomButton> _customButtons = new List<PluginWeb_CustomButton>();

        public List<PluginWeb_CustomColumn> CustomColumns
        {
            get
            {
                return _customColumns;
            }
            set
            {
                _customColumns = value;
            }
        }

        public List<PluginWeb_CustomButton> CustomButtons
        {
            get
            {
                return _customButtons;
            }
            set
            {
                _customButtons = value;
            }
        }

        public void AddColumnIfUnique(PluginWeb_CustomColumn columnToBeAdded)
        {
            // Example: adding columns with ids 5, 7 and then 5 leaves [5, 7], and the third call
            // only logs. Comparing the result of Find with null requires PluginWeb_CustomColumn to
            // be a class.
            if(CustomColumns.Find(c => c.PropertyDefinitionMasterId == columnToBeAdded.PropertyDefinitionMasterId) == null)
            {
                CustomColumns.Add(columnToBeAdded);
                return;
            }
            AppLogging.GetInstance().ShowMessage($"Multiple \"{columnToBeAdded.Name}\" ({columnToBeAdded.PropertyDefinitionMasterId}) columns were specified in uploader layout json, only first one will be shown.", null, false, false);
        }
    }
}
