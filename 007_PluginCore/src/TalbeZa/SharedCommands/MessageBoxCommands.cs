/*
 * A command source in the message-box namespace that serves MessageBoxInfo and forwards button
 * clicks by ID to OnMessageBoxButtonClickAction. The host must set both fields first: reading the
 * info while it is unset throws, and clicking with no action set throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands;

[ComVisible(false)]
public partial class MessageBoxCommands : CommandSource
{
    public MessageBoxComponentInfo MessageBoxInfo = null;
    public Action<int> OnMessageBoxButtonClickAction = null;

    public override string CommandsNamespace => Namespaces.MessageBox;

    public MessageBoxComponentInfo GetMessageBoxInfo()
    {
        if (this.MessageBoxInfo == null)
        {
            throw new Exception("Failed to retrieve messageBoxInfo");
        }

        return this.MessageBoxInfo;
    }

    public void OnMessageBoxButtonClick(int buttonID)
    {
        this.OnMessageBoxButtonClickAction(buttonID);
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
}
