/*
 * Bundles a building model's external ID with the data for an optional message box: a show flag,
 * the message text and a title. The fields are set and read directly, with no checks.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BuildingModelSelection
    {
        private String _buildingModelExternalId;
        /// <summary>
        /// Defaults to false on a new instance; this class does not tie it to whether
        /// DisplayMessage or Title are set.
        /// </summary>
        private bool _showMsgBox;
        private String _displayMessage;
        private String _title;
        public String BuildingModelExternalId
        {
            get { return _buildingModelExternalId; }
            set { _buildingModelExternalId = value; }
        }
        public bool ShowMsgBox
        {
            get { return _showMsgBox; }
            set { _showMsgBox = value; }
        }
        public String DisplayMessage
        {
            get { return _displayMessage; }
            set { _displayMessage = value; }
        }
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }
    }
}
