/*
 * Command module registered under the namespace FolderSelectionCommands. Its three methods forward
 * to delegates that the host supplies: one returns the header, button texts and folder tree, and
 * the other two handle the back and confirm buttons. Each delegate must be set before its method
 * is called, because invoking an unset delegate throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class FolderSelectionCommands : CommandModuleBase
    {
        public override string CommandsNamespace => "FolderSelectionCommands";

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
       
        /// <summary>
        /// A node in the folder tree; Children starts as an empty list, so leaf folders never hold
        /// null.
        /// </summary>
        public class FolderSelectionFolder
        {
            public int ID;
            public string Name;
            public int FileAreaID;
            public FolderFileAreaType FileAreaType;
            public int VersionSetID;
            public bool? Selected;
            public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
        }

        /// <summary>
        /// The numbers are set explicitly and are not consecutive: 1 to 3, then 10 and 11.
        /// </summary>
        public enum FolderFileAreaType
        {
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
