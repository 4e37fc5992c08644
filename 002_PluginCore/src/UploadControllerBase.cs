/*
 * Runs an upload session: it holds a BuildingUploadState, builds the layout (buttons, columns,
 * folders) shown in a web view, checks and applies user edits to file properties, and sends
 * results back through UploadClientService. ConfigureInstance must run first, because it wraps
 * args[0] as the host adapter and creates the first state. ShouldStart and RefreshUploadPage later
 * rebuild that state once a building is picked. BuildComponentInfo fills the state in a fixed
 * order and, through CreateCustomButtons, fills the name-to-type map that RunNamedTask reads.
 * Selector windows open inside ThreadMarshal.SendSync, and the caller reads the building model
 * from the state after that call returns.
 */
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.ClientServices;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

internal abstract class UploadControllerBase : SessionCommandBase
{
	/// <summary>
	/// Current upload state. It is replaced as a whole by ResetState and ShouldStart, not edited
	/// field by field, so any reference taken from GetState earlier can go stale after a building
	/// change.
	/// </summary>
	private BuildingUploadState state;

	private HostAdapter hostContext;

	private MessageNotifier messageRouter;

	/// <summary>
	/// Raised by CommitFileSelection once a valid selection has been assigned to the state.
	/// </summary>
	private EventHandler uploadCompleted;

	/// <summary>
	/// Raised by CancelUpload before the client service is told that a cancel is in progress.
	/// </summary>
	private EventHandler refreshed;

	/// <summary>
	/// Maps a button's CustomSettingsMenu key to the window type it opens. Only CreateCustomButtons
	/// writes it, so it stays empty until a layout has been built.
	/// </summary>
	private readonly Dictionary<string, Type> registeredTypes = new Dictionary<string, Type>();

	protected UploadControllerBase()
	{
	}

	public BuildingUploadState GetState()
	{
		return this.state;
	}

	internal void SetState(BuildingUploadState value)
	{
		this.state = value;
	}

	public HostAdapter GetHostContext()
	{
		return this.hostContext;
	}

	private void SetHostContext(HostAdapter value)
	{
		this.hostContext = value;
	}

	public MessageNotifier GetMessageRouter()
	{
		return this.messageRouter;
	}

	private void SetMessageRouter(MessageNotifier value)
	{
		this.messageRouter = value;
	}

	/// <summary>
	/// args must hold at least one item, and args[0] must be an IExportSource, or the cast throws
	/// InvalidCastException. ResetState then runs with no prior state, so the new state starts with
	/// a null building model and a null draft flag.
	/// </summary>
	protected override void ConfigureInstance(object[] args)
	{
		if (args.Length == 0)
		{
			throw new ArgumentException(StringResolver.Decode(344135587));
		}
		this.SetHostContext(new HostAdapter((IExportSource)args[0]));
		this.ResetState();
	}

	private void InvokeClientService(Action<UploadClientService> action, ServiceWebView view)
	{
		// A null view falls back to the static host, so callers pass null when they have no
		// particular window in mind.
		ServiceWebView serviceView = view ?? this.GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Static);
		this.GetCommandHost().LoadService<UploadClientService>(serviceView, action);
	}

	/// <summary>
	/// Override point: subclasses can return a derived state type, and every state rebuild in this
	/// class goes through here.
	/// </summary>
	protected virtual BuildingUploadState CreateState(BuildingModel buildingModel, bool? isDraft)
	{
		return new BuildingUploadState(buildingModel, isDraft);
	}

	public void AddUploadCompletedHandler(EventHandler handler)
	{
		// Lock-free subscribe. It reads the delegate, combines it with the handler and swaps it in
		// only if no other thread changed the field in between; otherwise it retries with the
		// newer value. No handler is lost under concurrent adds and removes.
		EventHandler current = this.uploadCompleted;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref this.uploadCompleted, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveUploadCompletedHandler(EventHandler handler)
	{
		// Same compare-and-swap retry as the add method. Removing a handler that was never added
		// leaves the list unchanged.
		EventHandler current = this.uploadCompleted;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref this.uploadCompleted, remaining, previous);
		}
		while (current != previous);
	}

	public void AddRefreshedHandler(EventHandler handler)
	{
		// Same lock-free add pattern as AddUploadCompletedHandler, applied to the refreshed event.
		EventHandler current = this.refreshed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref this.refreshed, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveRefreshedHandler(EventHandler handler)
	{
		// Same lock-free remove pattern, applied to the refreshed event.
		EventHandler current = this.refreshed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref this.refreshed, remaining, previous);
		}
		while (current != previous);
	}

	internal void CommitFileSelection(List<string> fileGuids, string target)
	{
		ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344135218), fileGuids.Count), null, false, true);
		// Each guid must match exactly one uploaded file. With ["a","a"], one file is found and
		// the count is 2 against 1, so the selection is dropped. The same happens if an uploaded
		// guid appears twice in the state.
		List<PluginWeb_File> list = (from file in this.GetState().UploadedFiles
		where fileGuids.Contains(file.Guid)
		select file).ToList<PluginWeb_File>();
		if (fileGuids.Count != list.Count)
		{
			ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344135238), fileGuids, list.Count), null, false, true);
			return;
		}
		// ValidateSelection already shows its own error to the user, so a failed check just
		// returns here without raising uploadCompleted.
		if (!this.ValidateSelection(list))
		{
			return;
		}
		this.GetState().AssignFiles(list, target);
		this.uploadCompleted?.Invoke(this, EventArgs.Empty);
	}

	protected T GetHost<T>() where T : IExportSource
	{
		// Throws InvalidCastException if the host wrapped by the adapter is not a T.
		return (T)((object)this.GetHostContext().GetHost());
	}

	protected virtual bool AssignDefaultModelFile(List<PluginWeb_File> files)
	{
		try
		{
			// With no model file, file is null and an InvalidOperationException is raised, so the
			// catch below shows the failure.
			PluginWeb_File file = this.GetState().UploadedFiles.Find((PluginWeb_File item) => item.FileAssetType == AssetType.Model);
			if (file == null)
			{
				throw new InvalidOperationException();
			}
			// Only when the file carries this dropdown property is the model entry selected and
			// the folder set. Without it, nothing changes and the method still returns true.
			CAD_BoxProperty dropdownProperty = file.GetPropertyIfExists(-997);
			if (dropdownProperty != null)
			{
				// Find yields null when no entry's display value matches, which clears the
				// selection instead of failing.
				CAD_DropdownEntry entry = dropdownProperty.DropdownValue.Entries.Find((CAD_DropdownEntry item) => item != null && item.DisplayValue == FileAssetTypeProperty.ModelTypeName);
				file.Properties.Find((CAD_BoxProperty property) => property.PropertyDefinitionMasterID == dropdownProperty.PropertyDefinitionMasterID).DropdownValue.SelectedEntry = entry;
				// With no folders the ID becomes null. With more than one folder, SingleOrDefault
				// throws InvalidOperationException, which the catch below turns into the same
				// failure message.
				file.FolderID = this.GetState().GetFolders().SingleOrDefault<PluginWeb_Folder>()?.ID;
				// The passed list is extended in place, so the caller's list then holds the model
				// file exactly once.
				if (!files.Contains(file))
				{
					files.Add(file);
				}
			}
		}
		catch (InvalidOperationException ex)
		{
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344135306), ex, true, false);
			this.ShowExportResult(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344139815)), string.Empty, false, string.Empty), ModalWindowManager.LoadMode.Static);
			return false;
		}
		return true;
	}

	protected virtual bool ValidateFiles(List<PluginWeb_File> files)
	{
		return true;
	}

	protected bool ValidateSelection(List<PluginWeb_File> files)
	{
		// An empty or null selection shows a failure and returns false before any validator runs.
		if (files == null || files.Count <= 0)
		{
			this.ShowExportResult(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344135381)), string.Empty, false, string.Empty), ModalWindowManager.LoadMode.Static);
			return false;
		}
		// Runs PluginWebFileValidator on every file. The subclass hook ValidateFiles is reached
		// only when none of them has a failure.
		List<FluentValidation.Results.ValidationResult> results = ValidationExtensions.ValidateEach<PluginWeb_File>(new PluginWebFileValidator(), files);
		StringBuilder stringBuilder = new StringBuilder();
		// The translated heading is added first, so the combined message always starts with it,
		// followed by one line per plain failure.
		stringBuilder.AppendLine(SettingsCatalog.Translate(StringResolver.Decode(344139815)));
		if (!ValidationExtensions.HasFailures(results))
		{
			return this.ValidateFiles(files);
		}
		foreach (FluentValidation.Results.ValidationResult current in results)
		{
			string link = null;
			foreach (FluentValidation.Results.ValidationFailure failure in current.Errors)
			{
				// RemoveMatch can pull a link out of the message through link. A failure with a
				// link gets its own result window with that link, and its text is left out of the
				// combined message.
				string message = ObjectFileUtilities.RemoveMatch(failure.ErrorMessage, ref link);
				if (!string.IsNullOrEmpty(link))
				{
					this.ShowExportResult(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, message, string.Empty, true, link), ModalWindowManager.LoadMode.Static);
				}
				else if (!ValidationReporter.IsTrueString(message))
				{
					stringBuilder.AppendLine(message);
				}
			}
		}
		// Reached whenever any file had a failure. The combined message is shown even if every
		// failure had a link and only the heading is left.
		this.ShowExportResult(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, stringBuilder.ToString(), string.Empty, false, string.Empty), ModalWindowManager.LoadMode.Static);
		return false;
	}

	public PluginWeb_FilePreview GetFilePreview(string guid)
	{
		// An unknown guid gives an empty preview rather than null.
		PluginWeb_File file = this.GetState().FindFileByGuid(guid);
		PluginWeb_FilePreview pluginWeb_FilePreview = new PluginWeb_FilePreview();
		if (file != null)
		{
			// The image comes from the host item and is looked up only for drawings and views.
			// Other types keep a null image but still get display properties.
			if (file.FileAssetType == AssetType.Drawing || file.FileAssetType == AssetType.View)
			{
				pluginWeb_FilePreview.Image = this.GetHostContext().FindItem(file.Guid)?.Image;
			}
			pluginWeb_FilePreview.DisplayProperties = this.BuildDisplayProperties(file);
		}
		return pluginWeb_FilePreview;
	}

	internal T CreateView<T>() where T : UploadSession
	{
		// The nonPublic flag allows T to have a non-public parameterless constructor.
		T result = (T)Activator.CreateInstance(typeof(T), true);
		// The view is active only when the state is loaded and holds at least one plugin file.
		// Otherwise it is returned right away, without session calls.
		bool includeProjectDocuments = this.GetState().GetIsLoaded() && this.GetState().GetPluginFiles().Count > 0;
		result.SetIsActive(includeProjectDocuments);
		if (!includeProjectDocuments)
		{
			return result;
		}
		AppSession appSession = this.GetCurrentSession();
		// A missing session or a session that fails BuildingUploadStateValidator gives an inactive view rather
		// than an exception.
		if (!Guard.Always(appSession != null, StringResolver.Decode(344135395)))
		{
			result.SetIsActive(false);
			return result;
		}
		// Settings and site restrictions are fetched before the state check below, so those
		// service calls run even when the view ends up inactive.
		PririLorSettings cadSettings = appSession.GetClient().GetExportRequest().GetSettings(appSession.GetCurrentSite().AdminSiteRightsID, new int?(this.GetState().GetBuildingModel().BuildingModelID));
		SiteRestrictions siteRestrictions = appSession.GetClient().GetService().GetSiteRestrictions(this.GetState().GetBuildingModel().BuildingID, new int?(this.GetState().GetBuildingModel().BuildingModelID));
		if (!new BuildingUploadStateValidator().Validate(this.GetState()).IsValid)
		{
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344134955), null, false, true);
			result.SetIsActive(false);
			return result;
		}
		result.Apply(this.GetState(), appSession, this.GetHostContext(), siteRestrictions, cadSettings);
		// The plugin files are converted to the flat box form as well as being applied through
		// Apply.
		result.PririLorFiles = UploadControllerBase.ToBoxFiles(this.GetState().GetPluginFiles());
		return result;
	}

	protected override void OnResultReceived(OperationCompletedEventArgs args)
	{
		base.OnResultReceived(args);
	}

	private static List<PririLorProperty> ToBoxProperties(List<CAD_BoxProperty> properties)
	{
		// Properties without a master definition are skipped, so the result can be shorter than
		// the input.
		List<PririLorProperty> result = new List<PririLorProperty>();
		foreach (CAD_BoxProperty cADBoxProperty in properties)
		{
			if (!BoxPropertyExtensions.HasMasterDefinition(cADBoxProperty))
			{
				continue;
			}
			result.Add(new PririLorProperty
			{
				PropertyDefinitionMasterID = cADBoxProperty.PropertyDefinitionMasterID,
				PropertyName = cADBoxProperty.PropertyName,
				PropertyType = cADBoxProperty.PropertyType,
				DropdownValues = cADBoxProperty.DropdownValues,
				DummyDateTime = cADBoxProperty.DummyDateTime,
				DummyString = cADBoxProperty.TextValue
			});
		}
		return result;
	}

	private static List<PririLorFile> ToBoxFiles(List<PluginWeb_File> files)
	{
		List<PririLorFile> result = new List<PririLorFile>();
		foreach (PluginWeb_File file in files)
		{
			PririLorFile pririLorFile = new PririLorFile
			{
				AreaFileID = file.AreaFileID,
				FolderID = file.FolderID,
				Name = file.FileName,
				ExistingBoxName = file.ExistingBoxName,
				ExternalID = file.ExternalID,
				MasterID = file.MasterID,
				Version = file.Version,
				Properties = UploadControllerBase.ToBoxProperties(file.Properties),
				Path = file.Path,
				SelectableStatusKeyValues = file.SelectableStatusKeyValues
			};
			// IFC files count as model files here too. The next three fields are always reset,
			// whatever the source file held.
			pririLorFile.ModelFile = file.FileAssetType == AssetType.Model || file.FileAssetType == AssetType.IFC;
			pririLorFile.AssetTypeName = null;
			pririLorFile.SelectedStatusID = null;
			pririLorFile.StatusCodeRequired = false;
			result.Add(pririLorFile);
		}
		return result;
	}

	protected sealed override void InitializeState()
	{
		// Adds the RPC command module that routes web calls back into this controller. It is
		// sealed so that subclasses cannot skip it.
		this.GetCommands().Add(new UploadServiceCommands(this));
	}

	protected sealed override void BindServices()
	{
		try
		{
			// Creates both a dynamic and a static host. A failure is logged and shown to the user
			// instead of stopping the session, and later GetHost calls depend on these hosts
			// existing.
			this.GetCommandHost().resolver.CreateHost(CadProgramRegistry.GetProgramInfo(), ModalWindowManager.LoadMode.Dynamic, CadProgramRegistry.GetUserName());
			this.GetCommandHost().resolver.CreateHost(CadProgramRegistry.GetProgramInfo(), ModalWindowManager.LoadMode.Static, CadProgramRegistry.GetUserName());
		}
		catch (Exception ex)
		{
			ErrorLogger.GetInstance().ShowMessage(ErrorLogger.GetInstance().Log(StringResolver.Decode(344114566), ex, true, false), null);
		}
	}

	protected override void OnReady()
	{
		// Incoming messages are routed through OnMessage into HandleCommand, which forwards them
		// to the web client.
		this.SetMessageRouter(new MessageNotifier(new Action<string, MessageNotifier.MessageKind, int>(this.OnMessage)));
	}

	public Type GetRegisteredType(string name)
	{
		Type result;
		// TryGetValue leaves result null for an unknown name. A null name makes the dictionary
		// throw ArgumentNullException.
		this.registeredTypes.TryGetValue(name, out result);
		return result;
	}

	public bool RunNamedTask(string taskTypeName)
	{
		bool result = false;
		// The window is created and opened inside SendSync. result is a captured local that is
		// read after SendSync returns, so it only reflects the window when the delegate has
		// finished by then.
		ThreadMarshal.SendSync(delegate ()
		{
			ServiceWebView view = this.GetCommandHost().resolver.CreateTypedHostWithExtras<ViewRequest>(this.GetCommands().Cast<CommandModuleBase>().ToList<CommandModuleBase>());
			Type type = this.GetRegisteredType(taskTypeName);
			if (type != null)
			{
				// The building selector is not built from the map. It goes through
				// RefreshUploadPage, which also handles a building change and the page reload.
				if (type == typeof(BuildingSelector))
				{
					this.RefreshUploadPage();
					return;
				}
				try
				{
					// Registered types must have a constructor taking (controller, view). A type
					// that is not a ViewRequest gives null and returns false without an error,
					// while a constructor failure is logged.
					ViewRequest request = Activator.CreateInstance(type, new object[]
					{
						this,
						view
					}) as ViewRequest;
					if (request == null)
					{
						return;
					}
					request.Open();
					// The return value is the window's IsConnected after Open, not whether the
					// window opened.
					result = request.IsConnected;
				}
				catch (Exception ex)
				{
					ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344131723), type, ex.Message), ex, false, true);
				}
			}
			else
			{
				// Reached for names not yet in the map, such as when no layout has been built yet.
				ErrorLogger.GetInstance().Log(StringResolver.Decode(344131783) + taskTypeName + StringResolver.Decode(344135445), null, false, false);
			}
		}, null);
		return result;
	}

	private void ResetState()
	{
		// Keeps only the building model and the draft flag. Files, columns, folders and layout
		// start fresh. When there is no prior state, both values are null.
		this.SetState(this.CreateState(this.GetState()?.GetBuildingModel(), this.GetState()?.IsDraft));
	}

	internal PluginWeb_UploadComponentInfo BuildComponentInfo()
	{
		try
		{
			PluginWeb_UploadComponentInfo componentInfo = new PluginWeb_UploadComponentInfo();
			BuildingModel buildingModel = this.GetState().GetBuildingModel();
			// Missing model or session throws, and the catch below turns that into a log entry and
			// a null result.
			ArgumentGuard.ThrowIfNull<BuildingModel>(buildingModel, StringResolver.Decode(344135035), StringResolver.Decode(344135012));
			AppSession appSession = this.GetCurrentSession();
			ArgumentGuard.ThrowIfNull<AppSession>(appSession, StringResolver.Decode(344135086), StringResolver.Decode(344135105));
			TypeNameBinder cadClient = appSession.GetClient().GetExportRequest();
			CadServiceClient serviceClient = appSession.GetClient().GetService();
			// Order matters: the state is filled from the request, then from the session and host,
			// then export blocks load, before columns are built from the state's key values.
			this.GetState().InitializeFromRequest(cadClient, serviceClient, buildingModel);
			this.GetState().PopulateSession(cadClient, serviceClient, this.GetHostContext(), this.GetState().GetBuildingModel());
			this.GetState().LoadExportBlocks(this.GetHostContext());
			string fileName = Path.GetFileNameWithoutExtension(buildingModel.Name);
			// A model ID of 0 is sent as null. For example, BuildingModelID 0 gives null and 42
			// gives 42.
			int? buildingModelId = (buildingModel.BuildingModelID == 0) ? null : new int?(buildingModel.BuildingModelID);
			CAD_BoxUploadData uploadData = null;
			// Upload data is prepared only when no BIM or FM application is present. Otherwise
			// BuildColumns receives null upload data.
			if (!AppSession.HasAnyBimOrFmApplication())
			{
				uploadData = cadClient.PrepareUpload(this.GetState().GetKeyValues(), true, fileName, buildingModelId, buildingModel.BuildingBaseID);
				this.GetState().SetBoxUploadData(uploadData);
			}
			ResultListHolder uploadOptions = this.CreateUploadOptions();
			List<FileUploadPolicy> columns = this.GetState().BuildColumns(uploadOptions, uploadData);
			PluginWeb_UploadLayout layout = this.BuildLayout(columns, buildingModel);
			// Also stores the folder tree in the state, where AssignDefaultModelFile later reads
			// it.
			this.LoadFolders();
			this.GetState().ApplyColumnVisibility(this, columns, appSession.GetClient().GetService());
			componentInfo.Layout = layout;
			componentInfo.UploadFiles = this.GetState().UploadedFiles;
			return componentInfo;
		}
		catch (Exception ex)
		{
			// Any failure in the steps above returns null, so callers must handle a missing
			// component info.
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344134661) + ex.Message, ex, true, true);
			return null;
		}
	}

	internal PluginWeb_UploadLayout BuildLayout(List<FileUploadPolicy> columns, BuildingModel buildingModel)
	{
		PluginWeb_UploadLayout layout = new PluginWeb_UploadLayout();
		ArgumentGuard.ThrowIfNull<BuildingUploadState>(this.GetState(), StringResolver.Decode(344134720), StringResolver.Decode(344134770));
		// Building the buttons also registers their window types for RunNamedTask.
		List<PluginWeb_CustomButton> customButtons = this.CreateCustomButtons();
		List<PluginWeb_CustomButton> extraButtons = this.CreateExtraButtons();
		layout.CustomButtons = customButtons.Concat(extraButtons).ToList<PluginWeb_CustomButton>();
		// The layout is stored once with buttons only, then stored again below once the columns
		// are set.
		this.GetState().SetUploadLayout(layout);
		List<PluginWeb_CustomColumn> customColumns = new List<PluginWeb_CustomColumn>();
		columns.ForEach(delegate(FileUploadPolicy column)
		{
			PluginWeb_CustomColumn customColumn = PluginWeb_CustomColumn.PluginColumnFromBoxProperty(column);
			// A column's visibility is fixed here from CanApply. SetColumnVisibility later
			// recomputes it and pushes changes to the client.
			customColumn.IsVisible = column.CanApply(this);
			customColumns.Add(customColumn);
		});
		List<PluginWeb_CustomColumn> extraColumns = this.CreateExtraColumns();
		layout.CustomColumns = customColumns.Concat(extraColumns).ToList<PluginWeb_CustomColumn>();
		this.GetState().SetUploadLayout(layout);
		return layout;
	}

	private List<PluginWeb_CustomButton> CreateCustomButtons()
	{
		List<PluginWeb_CustomButton> buttons = new List<PluginWeb_CustomButton>();
		// The level button appears only when LevelMappingWindow allows levels. The other three
		// buttons are always added.
		if (LevelMappingWindow.HasLevelsAllowed(this))
		{
			PluginWeb_CustomButton levelButton = LevelMappingWindow.CreateCustomButton();
			buttons.Add(levelButton);
			// The key check avoids the ArgumentException that Dictionary.Add throws for a
			// duplicate key when the layout is built more than once.
			if (!this.registeredTypes.ContainsKey(levelButton.CustomSettingsMenu))
			{
				this.registeredTypes.Add(levelButton.CustomSettingsMenu, typeof(LevelMappingWindow));
			}
		}
		PluginWeb_CustomButton disciplineButton = DisciplineMappingService.CreateCustomButton();
		buttons.Add(disciplineButton);
		if (!this.registeredTypes.ContainsKey(disciplineButton.CustomSettingsMenu))
		{
			this.registeredTypes.Add(disciplineButton.CustomSettingsMenu, typeof(DisciplineMappingService));
		}
		PluginWeb_CustomButton propertyButton = PropertyMappingServiceEndpoint.CreateButton();
		buttons.Add(propertyButton);
		if (!this.registeredTypes.ContainsKey(propertyButton.CustomSettingsMenu))
		{
			this.registeredTypes.Add(propertyButton.CustomSettingsMenu, typeof(PropertyMappingServiceEndpoint));
		}
		PluginWeb_CustomButton buildingButton = BuildingSelector.CreateCustomButton();
		buttons.Add(buildingButton);
		if (!this.registeredTypes.ContainsKey(buildingButton.CustomSettingsMenu))
		{
			this.registeredTypes.Add(buildingButton.CustomSettingsMenu, typeof(BuildingSelector));
		}
		return buttons;
	}

	/// <summary>
	/// Override points: the base returns an empty registry and empty button and column lists, which
	/// BuildLayout appends after the built-in ones.
	/// </summary>
	protected virtual PluginRegistry CreateUploadOptions()
	{
		return new PluginRegistry();
	}

	protected virtual List<PluginWeb_CustomButton> CreateExtraButtons()
	{
		return new List<PluginWeb_CustomButton>();
	}

	protected virtual List<PluginWeb_CustomColumn> CreateExtraColumns()
	{
		return new List<PluginWeb_CustomColumn>();
	}

	protected override void HandleCommand(string methodName, MessageNotifier.MessageKind messageKind, int messageValue)
	{
		// Prefers a visible ViewRequest window, so messages reach the window the user is looking
		// at. Otherwise it falls back to the static host.
		ServiceWebView view = this.GetCommandHost().resolver.FindHost<ViewRequest>();
		if (view == null || !view.IsVisible)
		{
			view = this.GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Static);
		}
		this.InvokeClientService(delegate(UploadClientService service)
		{
			service.SendMessage(methodName, messageKind, messageValue);
		}, view);
	}

	public void CancelUpload()
	{
		// Subscribers to refreshed run before the client is told that a cancel is in progress.
		this.refreshed?.Invoke(this, EventArgs.Empty);
		this.InvokeClientService((UploadClientService service) => service.SetCancelInProgress(), null);
	}

	/// <summary>
	/// Has the EventHandler signature so that it can be subscribed to an event directly. The sender
	/// and args are ignored.
	/// </summary>
	public void BlockUploadCancellation(object sender, EventArgs e)
	{
		this.InvokeClientService((UploadClientService service) => service.BlockUploadCancellation(), null);
	}

	public void ShowExportResult(PluginWeb_ExportResult exportResult, ModalWindowManager.LoadMode mode)
	{
		// Each push method picks the host for the given mode instead of relying on the null
		// fallback in InvokeClientService.
		ServiceWebView view = this.GetCommandHost().resolver.GetHost(mode);
		this.InvokeClientService(delegate(UploadClientService service)
		{
			service.ExportProcessingInfoUI(exportResult);
		}, view);
	}

	public void UpdateAngularFiles(List<PluginWeb_File> modelFiles, ModalWindowManager.LoadMode mode)
	{
		ServiceWebView view = this.GetCommandHost().resolver.GetHost(mode);
		this.InvokeClientService(delegate(UploadClientService service)
		{
			service.UpdateAngularWebFiles(modelFiles);
		}, view);
	}

	public void UpdateModelFileMessage(PluginWeb_File updatedModelFile, string additionalMessage, ModalWindowManager.LoadMode mode)
	{
		ServiceWebView view = this.GetCommandHost().resolver.GetHost(mode);
		this.InvokeClientService(delegate(UploadClientService service)
		{
			service.UpdateModelFileWithMsg(updatedModelFile, additionalMessage);
		}, view);
	}

	public override bool ShouldStart()
	{
		// With no current site, the user is asked to pick a project first. The site is checked
		// again afterwards because that prompt may not set one.
		if (!this.GetSession().HasCurrentSite())
		{
			SiteSelectorPane.ChangeProject();
		}
		if (this.GetSession().HasCurrentSite() && AppSession.HasModuleAccess(CADModulesEnum.Upload, true))
		{
			// ShowBuildingSelector runs inside SendSync and may commit a building without showing
			// a window. The model is read from the state afterwards.
			ThreadMarshal.SendSync(new Action(this.ShowBuildingSelector), null);
			bool result = this.GetState().GetBuildingModel() != null;
			if (!result)
			{
				// With no building picked, the session is stopped, but the state is still rebuilt
				// below and false is returned.
				this.Stop();
			}
			// Replaces the state, keeping only the chosen model and the draft flag.
			this.SetState(this.CreateState(this.GetState().GetBuildingModel(), new bool?(this.GetState().IsDraft)));
			return result;
		}
		return false;
	}

	private bool IsFmSite()
	{
		return this.GetSession().GetCurrentSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM);
	}

	public void RefreshUploadPage()
	{
		// The model from before the selector is compared with the model after it to decide whether
		// the page must reload.
		BuildingModel previousModel = this.GetState().GetBuildingModel();
		ThreadMarshal.SendSync(delegate ()
		{
			ServiceWebView view = this.GetCommandHost().resolver.CreateTypedHostWithExtras<ViewRequest>(this.GetCommands().Cast<CommandModuleBase>().ToList<CommandModuleBase>());
			if (!this.IsFmSite())
			{
				new BuildingSelector(this, view).Open();
				return;
			}
			new FmBuildingSelector(this, view).Open();
		}, null);
		if (this.GetState().GetBuildingModel() != null)
		{
			// Same BuildingBaseID and BuildingModelID means nothing changed, for example (5, 12)
			// before and (5, 12) after. Changing to (5, 13), or starting from a null previous
			// model, reloads the page and resets the state.
			if (previousModel?.BuildingBaseID == this.GetState().GetBuildingModel().BuildingBaseID && previousModel?.BuildingModelID == this.GetState().GetBuildingModel().BuildingModelID)
			{
				return;
			}
			this.GetCommandHost().LoadService<UploadClientService>(this.GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Static), delegate(UploadClientService service)
			{
				service.ReloadPage();
			});
			this.ResetState();
			return;
		}
		// The selector left no building model, so the session is stopped.
		this.OnSessionStopping();
	}

	internal string GetLayoutId()
	{
		ThreadMarshal.SendSync(delegate ()
		{
			ServiceWebView view = this.GetCommandHost().resolver.CreateTypedHostWithExtras<IfcUploadPage>(this.GetCommands().Cast<CommandModuleBase>().ToList<CommandModuleBase>());
			new IfcUploadPage(this, view).Open();
		}, null);
		// Opens the IFC upload window synchronously, then reads whatever optional value the layout
		// controller holds once the window returns.
		return this.GetState().GetLayoutController().GetOptionalValue();
	}

	public List<PluginWeb_Folder> LoadFolders()
	{
		AppSession appSession = this.GetCurrentSession();
		ArgumentGuard.ThrowIfNull<AppSession>(appSession, StringResolver.Decode(344135086), StringResolver.Decode(344134798));
		List<PririLorFolder> folders = appSession.GetClient().GetExportRequest().ListFolders();
		// Folders are grouped by ParentID, and the tree starts from those whose ParentID is null.
		// A folder whose parent ID is not in the list never appears in the tree.
		List<PluginWeb_Folder> result = this.BuildFolderTree(folders.ToLookup((PririLorFolder folder) => folder.ParentID), null);
		this.GetState().SetFolders(result);
		return result;
	}

	private List<PluginWeb_Folder> BuildFolderTree(ILookup<int?, PririLorFolder> foldersByParent, int? parentId)
	{
		List<PluginWeb_Folder> result = new List<PluginWeb_Folder>();
		// Indexing an ILookup with a key that has no entries gives an empty sequence, so leaf
		// folders end with empty Children lists.
		foreach (PririLorFolder folder in foldersByParent[parentId])
		{
			result.Add(new PluginWeb_Folder
			{
				ID = folder.ID,
				Name = folder.Name,
				HasWritePermission = folder.HasWritePermission,
				ParentID = folder.ParentID,
				Children = this.BuildFolderTree(foldersByParent, new int?(folder.ID))
			});
		}
		return result;
	}

	public bool ProcessSingleFile(string fileGuid, int columnId, object value)
	{
		List<string> fileGuids = new List<string>
		{
			fileGuid
		};
		return this.ProcessFiles(fileGuids, columnId, value);
	}

	public bool ProcessFiles(List<string> fileGuids, int columnId, object value)
	{
		List<PluginWeb_File> list = (from file in this.GetState().UploadedFiles
		where fileGuids.Contains(file.Guid)
		select file).ToList<PluginWeb_File>();
		// Guids with no matching file are only logged. Processing goes on with the files that were
		// found, unlike in CommitFileSelection.
		if (list.Count != fileGuids.Count)
		{
			ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344134865), columnId, string.Join(StringResolver.Decode(344106979), fileGuids)), null, false, false);
		}
		List<PluginWeb_File> acceptedFiles = new List<PluginWeb_File>(fileGuids.Count);
		FileUploadPolicy column = this.GetState().GetColumns().Find((FileUploadPolicy item) => item.GetPropertyDefinitionId() == columnId);
		// If no column has this property definition ID, no file is accepted and the method returns
		// false.
		if (column != null)
		{
			list.ForEach(delegate(PluginWeb_File file)
			{
				string reason = string.Empty;
				// Each file is checked on its own. Accepted files pass through the OnFileProcessed
				// hook, and rejected ones are logged with the reason from the column.
				if (column.TryValidateFile(this, file, value, ref reason))
				{
					this.OnFileProcessed(file, columnId, value);
					acceptedFiles.Add(file);
					return;
				}
				ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344135539), new object[]
				{
					columnId,
					file.Name,
					value,
					reason
				}), null, false, true);
			});
		}
		bool anyAccepted = acceptedFiles.Count > 0;
		if (anyAccepted)
		{
			ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344134459), columnId, string.Join<PluginWeb_File>(StringResolver.Decode(344106979), acceptedFiles), value), null, false, false);
			// Only the accepted files are pushed to the client, through the static host.
			this.UpdateAngularFiles(acceptedFiles, ModalWindowManager.LoadMode.Static);
		}
		return anyAccepted;
	}

	public void SetColumnVisibility(int columnId)
	{
		// GetColumns may be null before the columns are built, which is treated like a missing
		// column.
		FileUploadPolicy column = this.GetState().GetColumns()?.Find((FileUploadPolicy item) => item.GetPropertyDefinitionId() == columnId);
		if (column != null)
		{
			PluginWeb_CustomColumn customColumn = this.GetState().GetUploadLayout().CustomColumns.Find((PluginWeb_CustomColumn item) => item.PropertyDefinitionMasterId == columnId);
			if (customColumn != null)
			{
				bool show = column.CanApply(this);
				// The client is updated only when the recomputed visibility differs from the
				// stored one. An unchanged value is only logged.
				if (customColumn.IsVisible != show)
				{
					customColumn.IsVisible = show;
					this.InvokeClientService(delegate(UploadClientService service)
					{
						service.UpdateColumnVisibility(columnId, show);
					}, null);
					return;
				}
				ErrorLogger.GetInstance().Log(StringResolver.Decode(344134525) + column.GetDisplayName() + StringResolver.Decode(344134537), null, false, false);
				return;
			}
		}
		// Reached when either the column or its layout column is missing. The display name is null
		// when the column itself is missing.
		ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344134614), columnId, (column != null) ? column.GetDisplayName() : null), null, false, false);
	}

	public string GetPropertyValue(string fileGuid, int columnId)
	{
		PluginWeb_File file = this.GetState().FindFileByGuid(fileGuid);
		if (file == null)
		{
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344134144) + fileGuid, null, false, true);
			return string.Empty;
		}
		// An unknown file or column gives an empty string, not null, after logging.
		FileUploadPolicy column = this.GetState().FindColumn((FileUploadPolicy item) => item.GetPropertyDefinitionId() == columnId);
		if (column == null)
		{
			ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344134207), fileGuid, columnId), null, false, true);
			return string.Empty;
		}
		return column.GetDisplayPath(file);
	}

	public List<KeyValueIntString> GetPropertyValues(string fileGuid)
	{
		List<KeyValueIntString> keyValueList = new List<KeyValueIntString>();
		PluginWeb_File file = this.GetState().FindFileByGuid(fileGuid);
		if (file == null)
		{
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344134212) + fileGuid, null, false, true);
			return keyValueList;
		}
		(from property in file.Properties
		select property.PropertyDefinitionMasterID).ToList<int>().ForEach(delegate(int propertyId)
		{
			// A property with a matching column uses the column's display path, and any other
			// property uses its raw text value. Null becomes empty, and a repeated property ID
			// gives repeated entries.
			FileUploadPolicy column = this.GetState().FindColumn((FileUploadPolicy item) => item.GetPropertyDefinitionId() == propertyId);
			string displayValue = string.Empty;
			if (column != null)
			{
				displayValue = column.GetDisplayPath(file);
			}
			else
			{
				CAD_BoxProperty propertyIfExists = file.GetPropertyIfExists(propertyId);
				displayValue = ((propertyIfExists != null) ? propertyIfExists.TextValue : null);
			}
			keyValueList.Add(new KeyValueIntString
			{
				Key = propertyId,
				Value = (displayValue ?? string.Empty)
			});
		});
		return keyValueList;
	}

	public List<KeyValueStringString> BuildDisplayProperties(PluginWeb_File file)
	{
		// Name, last upload and version always come first, in that order. A blank last upload is
		// shown as an empty string.
		List<KeyValueStringString> list = new List<KeyValueStringString>
		{
			new KeyValueStringString
			{
				Key = SettingsCatalog.Translate(StringResolver.Decode(344144165)),
				Value = file.Name
			},
			new KeyValueStringString
			{
				Key = SettingsCatalog.Translate(StringResolver.Decode(344144213)),
				Value = (string.IsNullOrWhiteSpace(file.LastUpload) ? string.Empty : file.LastUpload)
			},
			new KeyValueStringString
			{
				Key = SettingsCatalog.Translate(StringResolver.Decode(344074823)),
				Value = file.Version
			}
		};
		if (!string.IsNullOrEmpty(file.ToolTipRooms))
		{
			list.Add(new KeyValueStringString
			{
				Key = SettingsCatalog.Translate(StringResolver.Decode(344144253)),
				Value = file.ToolTipRooms
			});
		}
		// Only IFC files get this extra entry, and only when that property is present. Its key is
		// not passed through Translate.
		if (file.FileAssetType == AssetType.IFC)
		{
			List<CAD_BoxProperty> properties = file.Properties;
			CAD_BoxProperty cAD_BoxProperty = properties.Find((CAD_BoxProperty property) => property.PropertyDefinitionMasterID == -998);
			if (cAD_BoxProperty != null)
			{
				list.Add(new KeyValueStringString
				{
					Key = StringResolver.Decode(344134291),
					Value = cAD_BoxProperty.TextValue
				});
			}
		}
		return list;
	}

	/// <summary>
	/// Empty hooks for subclasses. OnFileProcessed is called for each accepted file in
	/// ProcessFiles.
	/// </summary>
	public virtual void OnFileProcessed(PluginWeb_File file, int columnId, object value)
	{
	}

	public virtual void OnFileSelected(PluginWeb_File file)
	{
	}

	private void OnMessage(string methodName, MessageNotifier.MessageKind messageKind, int messageValue)
	{
		this.HandleCommand(methodName, messageKind, messageValue);
	}

	private void ShowBuildingSelector()
	{
		ServiceWebView view = this.GetCommandHost().resolver.CreateTypedHostWithExtras<ViewRequest>(this.GetCommands().Cast<CommandModuleBase>().ToList<CommandModuleBase>());
		// Both branches first try to commit a selection without a window, and open the selector
		// only when that fails.
		if (!this.IsFmSite())
		{
			BuildingSelector buildingSelector = new BuildingSelector(this, view);
			if (!buildingSelector.TryCommitSelection())
			{
				buildingSelector.Open();
				return;
			}
		}
		else
		{
			FmBuildingSelector fmBuildingSelector = new FmBuildingSelector(this, view);
			if (!fmBuildingSelector.TryCommitSelection())
			{
				fmBuildingSelector.Open();
			}
		}
	}
}
