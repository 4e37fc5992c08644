/*
 * A command source in the folder-selection namespace whose three public methods forward to
 * delegate fields, which the host must assign before those methods are called. The nested types
 * describe the dialog's text and buttons and a folder tree.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands;

[ComVisible(false)]
public class FolderSelectionCommands : CommandSource
{
    /// <summary>
    /// An unassigned delegate here throws NullReferenceException when its forwarding method runs.
    /// </summary>
    public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;
    public Action OnBackButtonClickedAction;
    public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;    
        
    public override string CommandsNamespace => Namespaces.FolderSelection;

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
        /// Null by default, so an untouched folder can be told apart from one explicitly set to
        /// false.
        /// </summary>
        public bool? Selected = null;

        /// <summary>
        /// Starts as an empty list, so a leaf folder has no children rather than null unless the
        /// field is overwritten.
        /// </summary>
        public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
    }
    
    /// <summary>
    /// The implicit members continue from the value before them: Shared is 2, Published is 3 and
    /// VersionSetRoot is 11.
    /// </summary>
    public enum FolderFileAreaType
    {
        Files = 1,
        Shared,
        Published,
        VersionSet = 10,
        VersionSetRoot,
    }
}
