/*
 * Holds the content of a message box shown in the web view under messageBoxInfoCommands and
 * reports the pressed button back to the host. The host must set MessageBoxInfo and
 * OnMessageBoxButtonClickAction before the client asks for the info or clicks a button.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class MessageBoxCommands : CommandModuleBase
    {
        public enum MessageBoxIconType2
        {
            None,
            Confirm,
            Info,
            Warning
        }
        public enum MessageBoxButtonType
        {
            Close,
            Cancel,
            Save,
            Default,
            BluePrimary,
            Back,
            Create,
            BackPrimary,
        }

        public class MessageBoxComponentInfo
        {
            public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos;
            public string MessageBoxHeaderText;
            public string MessageBoxBodyText;
            public MessageBoxIconType2 MessageBoxIconType;
        }

        public class MessageBoxComponentButtonInfo
        {
            /// <summary>
            /// Sent back through OnMessageBoxButtonClick, so each button needs its own ID for the
            /// host to tell them apart.
            /// </summary>
            public int ButtonID;
            public string ButtonText;
            public MessageBoxButtonType ButtonType;
        }

        public override string CommandsNamespace => "messageBoxInfoCommands";

        public MessageBoxComponentInfo MessageBoxInfo;

        public Action<int> OnMessageBoxButtonClickAction;

        public MessageBoxComponentInfo GetMessageBoxInfo()
        {
            // Asking before MessageBoxInfo is assigned throws an exception instead of returning
            // null.
            if (MessageBoxInfo == null)
            {
                throw new Exception("No info provided");
            }
            return MessageBoxInfo;
        }

        public void OnMessageBoxButtonClick(int buttonID)
        {
            OnMessageBoxButtonClickAction(buttonID);
        }
    }
}
