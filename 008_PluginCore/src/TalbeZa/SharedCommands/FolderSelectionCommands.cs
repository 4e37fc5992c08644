using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
	[ComVisible(false)]
	public class FolderSelectionCommands : CommandModuleBase
	{
		/// <summary>
		/// These delegates must be assigned before the web view calls the matching methods, or
		/// Invoke throws.
		/// </summary>
		public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;
		/// <summary>
		/// Gets the information for the folder selection component.
		/// </summary>
		/// <returns>A FolderSelectionComponentInfo object with component information</returns>
		public FolderSelectionComponentInfo GetFolderSelectionComponentInfo() => GetFolderSelectionComponentInfoFunc.Invoke();

		public Action OnBackButtonClickedAction;
		/// <summary>
		/// Handler for the event when the back button is clicked.
		/// </summary>
		public void OnBackButtonClicked() => OnBackButtonClickedAction.Invoke();


		public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;
		/// <summary>
		///  Handler for the event when the confirm button is clicked.
		/// </summary>
		/// <param name="selectedFolders">The folders that were selected</param>
		public void OnConfirmButtonClicked(List<FolderSelectionFolder> selectedFolders) => OnConfirmButtonClickedAction.Invoke(selectedFolders);

		public override string CommandsNamespace => "FolderSelectionCommands";

		/// <summary>
		/// Values are fixed numbers sent across to the web view, so they must not be renumbered.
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

		public class FolderSelectionFolder
		{
			public int ID;
			public string Name;
			public int FileAreaID;
			public FolderFileAreaType FileAreaType;
			public int VersionSetID;
			/// <summary>
			/// Nullable so a folder can be neither selected nor cleared, for example when only some
			/// children are selected.
			/// </summary>
			public bool? Selected;
			/// <summary>
			/// Initialised so a leaf folder serialises with an empty list rather than null.
			/// </summary>
			public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
		}
	}
}
