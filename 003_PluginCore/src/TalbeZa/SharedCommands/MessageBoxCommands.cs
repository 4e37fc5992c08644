/*
 * Serves one message box definition to the web client and reports the pressed button back to the
 * host. The host must assign MessageBoxInfo and OnMessageBoxButtonClickAction first, because
 * GetMessageBoxInfo throws while the info is null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
   [ComVisible(false)]
      public class MessageBoxCommands : PluginCommandBase
   {
      public override string CommandsNamespace => "TalbeZa.JSClient.Services.WebView.SharedCommands.Notifications.MessageBoxCommands";

      public MessageBoxComponentInfo MessageBoxInfo;
      public Action<int> OnMessageBoxButtonClickAction;

      public MessageBoxComponentInfo GetMessageBoxInfo()
      {
         if (MessageBoxInfo == null)
         {
            throw new Exception("Message box info wasn't set. Did you forget to subscribe the SetMessageBoxAction? That must be called by the app inside the WebViewApp.MessageBoxVM constructor.");
         }

         return MessageBoxInfo;
      }

      public void OnMessageBoxButtonClick(int buttonID)
      {
         // The client passes a ButtonID taken from MessageBoxComponentButtonInfo, so the host's
         // handler can tell which of its buttons was pressed.
         OnMessageBoxButtonClickAction(buttonID);
      }

      /// <summary>
      /// Explicit values keep each icon kind tied to a fixed number.
      /// </summary>
      public enum MessageBoxComponentIconType
      {
         Info = 0,
         Warning = 1,
         Error = 2
      }

      public enum MessageBoxComponentButtonType
      {
         Primary = 0,
         Secondary = 1
      }

      public class MessageBoxComponentButtonInfo
      {
         public int ButtonID;
         public string ButtonText;
         public MessageBoxComponentButtonType ButtonType;
      }

      public class MessageBoxComponentInfo
      {
         public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos;
         public string MessageBoxHeaderText;
         public string MessageBoxBodyText;
         public MessageBoxComponentIconType MessageBoxIconType;
      }
   }
}
