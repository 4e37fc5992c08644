using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    /// <summary>
    /// Class for the folder selection commands.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class FolderSelectionCommands : CommandsBase
    {
        /// <summary>
        /// The function that gets the FolderSelection component info.
        /// </summary>
        public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;
        /// <summary>
        /// The action to take when the back button is clicked.
        /// </summary>
        public Action OnBackButtonClickedAction;
        /// <summary>
        /// The action to take when the confirm button is clicked.
        /// </summary>
        public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;

        /// <summary>
        /// Gets the namespace.
        /// </summary>
        /// <value>
        /// The namespace.
        /// </value>
        public override string CommandsNamespace
        {
            get
            {
                // The folder selection page addresses these commands through this namespace.
                return Constants.WebviewFileSelectionCommandsNamespace;
            }
        }

        /// <summary>
        /// Gets the folder selection component information.
        /// </summary>
        /// <returns>The folder selection component information.</returns>
        public FolderSelectionComponentInfo GetFolderSelectionComponentInfo()
        {
            // The delegate fields must be assigned before the web page calls these methods, or a
            // NullReferenceException follows.
            return this.GetFolderSelectionComponentInfoFunc();
        }
        /// <summary>
        /// Called when back button is clicked.
        /// </summary>
        public void OnBackButtonClicked()
        {
            this.OnBackButtonClickedAction();
        }
        /// <summary>
        /// Called when confirm button is clicked.
        /// </summary>
        /// <param name="selectedFolders">The selected Folders.</param>
        public void OnConfirmButtonClicked(List<FolderSelectionFolder> selectedFolders)
        {
            // The web page passes back the folder tree with Selected set on the chosen folders.
            this.OnConfirmButtonClickedAction(selectedFolders);
        }

        /// <summary>
        /// Class that describes the info for the folder selection component
        /// </summary>
        public class FolderSelectionComponentInfo
        {
            /// <summary>
            /// The header text for the folder selection component.
            /// </summary>
            public string HeaderText;
            /// <summary>
            /// The text for the confirm button for the folder selection component.
            /// </summary>
            public string ConfirmButtonText;
            /// <summary>
            /// The boolean to describe if the folder selection component should have a back button.
            /// </summary>
            public bool HasBackButton;
            /// <summary>
            /// The text for the back button for the folder selection component.
            /// </summary>
            public string BackButtonText; 
            /// <summary>
            /// The list of folders for the folder selection component.
            /// </summary>
            public List<FolderSelectionFolder> Folders;
        }

        /// <summary>
        /// Enum to determine what file area a folder is in. Either normal folder of a version set.
        /// </summary>
        public enum FolderFileAreaType
        { 
            /// <summary>
            /// The regular Files file area.
            /// </summary>
            Files = 1,
            /// <summary>
            /// The shared folder type.
            /// </summary>
            Shared = 2,
            /// <summary>
            /// The published folder type.
            /// </summary>
            Published = 3,
            /// <summary>
            /// The version set file area type.
            /// </summary>
            VersionSet = 10,
            /// <summary>
            /// The version set root file area type.
            /// </summary>
            VersionSetRoot = 11,
        }

        /// <summary>
        /// Class that describes the info for a folder
        /// </summary>
        public class FolderSelectionFolder
        {
            /// <summary>
            /// The id for the folder.
            /// </summary>
            public int ID;
            /// <summary>
            /// The name for the folder.
            /// </summary>
            public string Name;
            /// <summary>
            /// The children folders for the folder.
            /// </summary>
            public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
            /// <summary>
            /// The id for the file area that the folder is part of.
            /// </summary>
            public int FileAreaID;
            /// <summary>
            /// The type of the file area that the folder is part of.
            /// </summary>
            public FolderFileAreaType FileAreaType;
            /// <summary>
            /// A Parent version set folder can exist. They are of file area type VersionSetRoot.
            /// Only folders of this file area type will have the versionSetID set.
            /// </summary>
            public int VersionSetID;
            /// <summary>
            /// State of whether the folder is selected or not.
            /// </summary>
            public bool? Selected;
        }
    }

    /// <summary>
    /// Class for the MessageBox Commands.
    /// </summary>
    [ComVisibleAttribute(false)]
    public partial class MessageBoxCommands : CommandsBase
    {
        /// <summary>
        /// The messagebox info.
        /// </summary>
        public MessageBoxComponentInfo MessageBoxInfo;
        /// <summary>
        /// The action to take when a messagebox button is clicked.
        /// </summary>
        public Action<int> OnMessageBoxButtonClickAction;

        /// <summary>
        /// Gets the namespace.
        /// </summary>
        /// <value>
        /// The namespace.
        /// </value>
        public override string CommandsNamespace
        {
            get
            {
                return Constants.WebviewMessageBoxCommandsNamespace;
            }
        }

        /// <summary>
        /// Gets the message box information.
        /// </summary>
        /// <returns>The message box information.</returns>
        public MessageBoxComponentInfo GetMessageBoxInfo()
        {
            // The info is read once into a local so that the check and the return use the same
            // value.
            MessageBoxComponentInfo messageBoxInfo = this.MessageBoxInfo;
            if (messageBoxInfo == null)
                throw new Exception("MessageBoxInfo cannot be null in the plugin code.");

            return messageBoxInfo;
        }

        /// <summary>
        /// Called when a button is clicked.
        /// </summary>
        /// <param name="buttonID">The button ID.</param>
        public void OnMessageBoxButtonClick(int buttonID)
        {
            // The id passed back is the ButtonID of the clicked button from MessageBoxButtonInfos,
            // not its position in the list.
            this.OnMessageBoxButtonClickAction(buttonID);
        }

        /// <summary>
        /// Class that describes the info for the message box component
        /// </summary>
        public class MessageBoxComponentInfo
        {
            /// <summary>
            /// The list of available buttons in the message box that will be displayed. 
            /// The order of buttons in this list is determining the order the buttons are displayed.
            /// </summary>
            public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos;
            /// <summary>
            /// The header of the message box.
            /// </summary>
            public string MessageBoxHeaderText;
            /// <summary>
            /// The body text of the message box.
            /// </summary>
            public string MessageBoxBodyText;
            /// <summary>
            /// The message box icon type of the message box.
            /// </summary>
            public MessageBoxIconType MessageBoxIconType;
        }

        /// <summary>
        /// Class that describes a single button info in the messagebox
        /// </summary>
        public class MessageBoxComponentButtonInfo
        {
            /// <summary>
            /// The button ID for a single button.
            /// </summary>
            public int ButtonID;
            /// <summary>
            /// The text for the button.
            /// </summary>
            public string ButtonText;
            /// <summary>
            /// The type of button.
            /// </summary>
            public MessageBoxButtonType ButtonType;
        }
    }
}
