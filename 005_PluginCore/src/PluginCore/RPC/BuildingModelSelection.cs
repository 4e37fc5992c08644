/*
 * Bundles a building model's external ID with message box settings: a flag for whether to show
 * one, the message text and a title. The fields are independent, so DisplayMessage and Title may
 * stay null even when ShowMsgBox is true, and any caller acting on the flag must handle that.
 */
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BuildingModelSelection
    {
        private string buildingModelExternalId;
        /// <summary>
        /// False by default, so no message box is requested unless set.
        /// </summary>
        private bool showMsgBox;
        private string displayMessage;
        private string title;

        public string BuildingModelExternalId
        {
            get
            {
                return buildingModelExternalId;
            }
            set
            {
                buildingModelExternalId = value;
            }
        }
        public bool ShowMsgBox
        {
            get
            {
                return showMsgBox;
            }
            set
            {
                showMsgBox = value;
            }
        }
        public string DisplayMessage
        {
            get
            {
                return displayMessage;
            }
            set
            {
                displayMessage = value;
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
    }
}
