/*
 * Command module registered under the namespace MessageBoxCommands. The host fills MessageBoxInfo
 * with the header, body, icon and buttons, GetMessageBoxInfo hands it out, and a button click is
 * forwarded by its numeric id to OnMessageBoxButtonClickAction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public partial class MessageBoxCommands : CommandModuleBase
    {
        public override string CommandsNamespace => "MessageBoxCommands";

        public MessageBoxComponentInfo MessageBoxInfo;

        /// <summary>
        /// Throws if MessageBoxInfo was not assigned first, rather than returning null.
        /// </summary>
        public  MessageBoxComponentInfo GetMessageBoxInfo()
        {
            if (MessageBoxInfo == null)
            {
                throw new Exception("Message Box info was null");
            }

            return MessageBoxInfo;
        }

        public class MessageBoxComponentInfo
        {
            public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos;
            public string MessageBoxHeaderText;
            public string MessageBoxBodyText;
            public MessageBoxIconKind MessageBoxIconType;
        }

        public class MessageBoxComponentButtonInfo
        {
            public int ButtonID;
            public string ButtonText;
            public MessageBoxButtonType ButtonType;
        }

        public Action<int> OnMessageBoxButtonClickAction;

        /// <summary>
        /// The id is passed on unchanged, so the handler can match it against the ButtonID values
        /// in MessageBoxButtonInfos; an unset handler throws NullReferenceException.
        /// </summary>
        public void OnMessageBoxButtonClick(int buttonID)
        {
            OnMessageBoxButtonClickAction(buttonID);
        }
    }
}
