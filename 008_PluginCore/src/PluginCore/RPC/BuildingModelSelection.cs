/*
 * Bundles the result of choosing a building model: its external id, plus a flag, message text and
 * title for an optional message box. Each property passes straight through to its field.
 */
using System.Data.SqlClient;
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BuildingModelSelection
    {
        private string _buildingModelExternalId;
        private bool _showMsgBox;
        private string _displayMessage;
        private string _title;
        public string BuildingModelExternalId { get { return _buildingModelExternalId; } set { _buildingModelExternalId = value; } }

        public bool ShowMsgBox { get { return _showMsgBox; } set { _showMsgBox = value; } }

        public string DisplayMessage { get { return _displayMessage; } set { _displayMessage = value; } }

        public string Title { get { return _title; } set { _title = value; } }
    }
}
