/*
 * Commands under the folderselection namespace that give a folder picker its data and its button
 * events by calling delegates the host sets beforehand. Each command invokes its delegate
 * directly, so all three must be assigned before the page calls in. Folders form a tree through
 * Children, each carrying its file area and an optional selection flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Calbedex.CleanerMode.WebView2;

namespace TalbeZa.SharedCommands
{
	[ComVisible(false)]
	public class FolderSelectionCommands : CommandProvider
	{
		public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;
		public Action OnBackButtonClickedAction;
		public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;
		
		public class FolderSelectionComponentInfo
		{
			public string HeaderText;
			public string ConfirmButtonText;
			public bool HasBackButton;
			public string BackButtonText;
			public List<FolderSelectionFolder> Folders;
		}
		
		/// <summary>
		/// Values are explicit and not contiguous; 4 to 9 have no member.
		/// </summary>
		public enum FolderFileAreaType
		{
			Files = 1,
			Shared = 2,
			Published = 3,
			VersionSet = 10,
			VersionSetRoot = 11
		}
		
		public class FolderSelectionFolder
		{
			public int ID;
			public string Name;
			public int FileAreaID;
			public FolderFileAreaType FileAreaType;
			public int VersionSetID;
			/// <summary>
			/// Nullable, so a folder can carry no selection value as well as true or false.
			/// </summary>
			public bool? Selected;
			public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
		}
		
		#region WebViewCommandBase
		public override string CommandsNamespace => "folderselection";
		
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
		
		#endregion
	}
}
