/*
 * Pairs a building model's external ID with the message-box settings that go with a selection:
 * whether to show one, its text and its title. The properties only store values, so any display
 * logic happens where the object is read.
 */
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Xml.Serialization;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BuildingModelSelection
    {
        private string _buildingModelExternalId;
        public string BuildingModelExternalId
        {
            get { return _buildingModelExternalId; }
            set { _buildingModelExternalId = value; }
        }

        /// <summary>
        /// False by default, so DisplayMessage and Title are carried even when no box is requested.
        /// </summary>
        private bool _showMsgBox;
        public bool ShowMsgBox
        {
            get { return _showMsgBox; }
            set { _showMsgBox = value; }
        }

        private string _displayMessage;
        public string DisplayMessage
        {
            get { return _displayMessage; }
            set { _displayMessage = value; }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
    }
}
