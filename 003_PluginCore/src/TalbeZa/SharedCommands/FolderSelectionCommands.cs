/*
 * Exposes folder-selection commands to the web client, each forwarding to a delegate that the host
 * assigns. One delegate supplies the dialog contents, one handles the back button, and one
 * receives the chosen folders. The delegates must be set before the client calls in, because an
 * unset one throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TalbeZa.SharedCommands;

namespace TalbeZa.SharedCommands
{
   [ComVisible(false)]
   public class FolderSelectionCommands : PluginCommandBase
   {
      public override string CommandsNamespace => "TalbeZa.JSClient.Services.WebView.SharedCommands.FolderSelectionCommands";

      public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;
      public Action OnBackButtonClickedAction;
      public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;

      public FolderSelectionComponentInfo GetFolderSelectionComponentInfo()
      {
         return GetFolderSelectionComponentInfoFunc();
      }

      public void OnBackButtonClicked()
      {
         OnBackButtonClickedAction();
      }

      public void OnConfirmButtonClicked(List<FolderSelectionFolder> selectedFolders)
      {
         OnConfirmButtonClickedAction(selectedFolders);
      }

      public class FolderSelectionFolder
      {
         public int ID;
         public string Name;
         public int FileAreaID;
         public FolderFileAreaType FileAreaType;
         public int VersionSetID;
         /// <summary>
         /// Children starts empty, so leaf folders need no null check, and folders can nest to any
         /// depth.
         /// </summary>
         public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
         /// <summary>
         /// Nullable, so a folder can be selected, unselected or left unset.
         /// </summary>
         public bool? Selected;
      }

      public enum FolderFileAreaType : int
      {
         /// <summary>
         /// Values are fixed explicitly, so inserting or reordering members would not shift the
         /// numbers of existing ones.
         /// </summary>
         Files = 1,
         Shared = 2,
         Published = 3,
         VersionSet = 10,
         VersionSetRoot = 11
      }

      public class FolderSelectionComponentInfo
      {
         public string HeaderText;
         public string ConfirmButtonText;
         public bool HasBackButton;
         public string BackButtonText;

         public List<FolderSelectionFolder> Folders;

      }
   }
}
