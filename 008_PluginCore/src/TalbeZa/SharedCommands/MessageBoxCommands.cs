/*
 * Supplies a message box's header, body, icon and buttons through GetMessageBoxInfo, and passes
 * the id of a clicked button to a delegate. MessageBoxInfo must be set before GetMessageBoxInfo is
 * called, or that call throws. OnMessageBoxButtonClickAction must be set before a click arrives.
 */
using System;
using System.Collections.Generic;

namespace TalbeZa.SharedCommands
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class MessageBoxCommands : CommandModuleBase
	{
		public MessageBoxComponentInfo MessageBoxInfo;
		public MessageBoxComponentInfo GetMessageBoxInfo()
		{
			if (MessageBoxInfo == null)
				throw new Exception("BoxsyncMessageBoxCommand - No MessageBoxInfo");
			return MessageBoxInfo;
		}

		public Action<int> OnMessageBoxButtonClickAction;
		public void OnMessageBoxButtonClick(int buttonID) => OnMessageBoxButtonClickAction.Invoke(buttonID);

		public override string CommandsNamespace => "MessageBoxCommands";

		public class MessageBoxComponentInfo
		{
			public string MessageBoxHeaderText;
			public string MessageBoxBodyText;
			public MessageBoxIconKind MessageBoxIconType;
			public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos;
		}

		public class MessageBoxComponentButtonInfo
		{
			public int ButtonID;
			public string ButtonText;
			public MessageBoxButtonType ButtonType;
		}
	}
}
