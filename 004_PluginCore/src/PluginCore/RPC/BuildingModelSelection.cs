/*
 * Bundles a building model's external ID string with a ShowMsgBox flag, a display message and a
 * title, each a plain settable property. ShowMsgBox starts false and the strings start null.
 * Nothing ties the flag to whether the message or title has been filled in.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BuildingModelSelection
    {
        private String _BuildingModelExternalId;
        public String BuildingModelExternalId
        {
            get { return _BuildingModelExternalId; }
            set { _BuildingModelExternalId = value; }
        }

        private bool _ShowMsgBox;
        public bool ShowMsgBox
        {
            get { return _ShowMsgBox; }
            set { _ShowMsgBox = value; }
        }

        private String _DisplayMessage;
        public String DisplayMessage
        {
            get { return _DisplayMessage; }
            set { _DisplayMessage = value; }
        }

        private String _Title;
        public String Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
    }
}
