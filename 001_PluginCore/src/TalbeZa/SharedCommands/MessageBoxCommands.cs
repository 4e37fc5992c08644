/*
 * Commands under the messagebox namespace: the host sets MessageBoxInfo with header, body, icon
 * and buttons, and the page reads it back and reports a clicked button's ID through
 * OnMessageBoxButtonClickAction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Calbedex.CleanerMode.WebView2;

namespace TalbeZa.SharedCommands
{
	[ComVisible(false)]
	public class MessageBoxCommands : CommandProvider
	{
		public enum MessageBoxButtonType
		{
			Cancel,
			Confirm,
			Neutral,
			Default
		}  
	  
		public enum MessageBoxIcon
		{
			None,
			Exclamation,
			Question
		}  
	  
		public class MessageBoxComponentButtonInfo
		{
			public int ButtonID;
			public string ButtonText;
			public MessageBoxButtonType ButtonType;
		}

		public class MessageBoxComponentInfo
		{
			public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos;
			public string MessageBoxHeaderText;
			public string MessageBoxBodyText;
			public MessageBoxIcon MessageBoxIconType;
		}

		public Action<int> OnMessageBoxButtonClickAction;
		public MessageBoxComponentInfo MessageBoxInfo;
		
		#region WebViewCommandBase
		public override string CommandsNamespace => "messagebox";
		
		/// <summary>
		/// Throws when the host has not set MessageBoxInfo, rather than returning null to the
		/// caller.
		/// </summary>
		public MessageBoxComponentInfo GetMessageBoxInfo()
		{
			if (MessageBoxInfo == null)
			{
				throw new Exception("MessageBoxInfo is not set");
			}
		 
			return MessageBoxInfo;
		}
		
		public void OnMessageBoxButtonClick(int buttonID)
		{
			OnMessageBoxButtonClickAction(buttonID);
		}

		#endregion
	}
}
