/*
 * Describes a folder-selection dialog for the web view and routes its calls to host code.
 * GetFolderSelectionComponentInfo supplies the header, button texts and a folder tree. The two
 * click methods forward to the matching delegate fields, which must be set before the client calls
 * in.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class FolderSelectionCommands : CommandModuleBase
    {
        public class FolderSelectionComponentInfo
        {
            public string HeaderText;
            public string ConfirmButtonText;
            public bool HasBackButton;
            public string BackButtonText;
            public List<FolderSelectionFolder> Folders;
        }

        public class FolderSelectionFolder
        {
            public int ID;
            public string Name;
            public int FileAreaID;
            public FolderFileAreaType FileAreaType;
            public int VersionSetID;
            /// <summary>
            /// Nullable, so a folder can be selected, unselected or left unset.
            /// </summary>
            public bool? Selected;
            public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
        }

        public enum FolderFileAreaType
        {
            Files = 1,
            Shared = 2,
            Published = 3,
            VersionSet = 10,
            /// <summary>
            /// Takes the next value after VersionSet, so it is 11.
            /// </summary>
            VersionSetRoot
        }

        public override string CommandsNamespace => "folderSelectionInfoCommands";

        public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;

        public Action OnBackButtonClickedAction;

        public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;

        public FolderSelectionComponentInfo GetFolderSelectionComponentInfo()
        {
            // Invokes the delegate directly, so the call throws a NullReferenceException if no
            // delegate has been assigned.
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
    }
}
