/*
 * Command modules for web view components, each under its own response namespace. Each public
 * method hands its call to a delegate field that the owner must assign first, and an unassigned
 * delegate fails with a NullReferenceException. The nested classes carry the data these components
 * display and send back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
	#region Class definition

	[ComVisible(false)]
	public partial class MessageBoxCommands : CommandModuleBase
	{
		public override string CommandsNamespace => "events.response.messageBoxResponded";

		public MessageBoxComponentInfo MessageBoxInfo;
		public Action<int> OnMessageBoxButtonClickAction;

		/// <summary>
		/// Throws instead of returning null when MessageBoxInfo was never assigned.
		/// </summary>
		public MessageBoxComponentInfo GetMessageBoxInfo()
		{
			if (MessageBoxInfo == null)
			{
				throw new Exception("The message box info hasn't been set. Please set it before requesting it.");
			}

			return MessageBoxInfo;
		}

		public void OnMessageBoxButtonClick(int buttonID)
		{
			OnMessageBoxButtonClickAction(buttonID);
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
			public MessageBoxButtonKind ButtonType;
		}
	}

	[ComVisible(false)]
	public class ProjectSelectorCommands : CommandModuleBase
	{
		public override string CommandsNamespace => "events.response.projectSelectorResponded";

		public Func<List<WebViewProject>> GetProjectsAction;
		public Action<WebViewProject> SelectProjectAction;

		public void SelectProject(WebViewProject webViewProject)
		{
			SelectProjectAction(webViewProject);
		}

		public List<WebViewProject> GetProjects()
		{
			return GetProjectsAction();
		}
	}

	#region Folder selection window

	[ComVisible(false)]
	public class FolderSelectionCommands : CommandModuleBase
	{
		public override string CommandsNamespace => "events.response.folderSelectionResponded";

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

			/// <summary>
			/// Starts as an empty list, so a leaf folder has an empty Children list rather than
			/// null.
			/// </summary>
			public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
			public string Name;
			public int FileAreaID;
			public FolderFileAreaType FileAreaType;
			public int VersionSetID;

			/// <summary>
			/// Nullable, so a folder can also have no selection value.
			/// </summary>
			public bool? Selected;
		}

		public enum FolderFileAreaType
		{
			/// <summary>
			/// Files is 1, Shared 2 and Published 3. VersionSet jumps to 10, which makes
			/// VersionSetRoot 11, so reordering these members changes their numbers.
			/// </summary>
			Files = 1,

			Shared,

			Published,

			VersionSet = 10,

			/// <summary>
			/// A fileArea type for the root folder of a version set. 
			/// Version sets have unique root IDs and unique useful rules for their root folders
			/// </summary>
			VersionSetRoot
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
	#endregion
	#endregion
}
