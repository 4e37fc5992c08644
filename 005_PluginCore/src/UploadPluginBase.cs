/*
 * Builds and maintains the upload side of a plugin host. It keeps a FileRepository upload model, a
 * RemoteServiceProxy for the session and a CommandCatalog dispatcher, and sends messages to an
 * UploadClientService shown in a WebView. InitializeWithContext must run first: it creates the
 * session services and the upload model, which nearly every other method reads through
 * GetUploadModel and GetSessionServices. TryInitialize and ApplyBuildingChange run building
 * selection on the UI dispatcher and rebuild the model afterwards. CreateUploadInfo then assembles
 * the page layout, columns, buttons and folder tree, and registers button page types in
 * _commandTypes for LaunchCommand. Saving looks up the files by guid, validates them, stores them
 * with bjo and then raises uploadComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PluginCore.RPC;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.ClientServices;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;
using PluginCore.Shared.Models;
using FluentValidation.Results;

/// <summary>
/// An abstract that contains all the information needed to use the Upload portion of the plugin.
/// </summary>
internal abstract class UploadPluginBase : IServiceHost
{
    #region Variables
    /// <summary>
    /// This is where all major variables will go.
    /// </summary>

    private FileRepository _uploadModel;
    /// <summary>
    /// Replaces the whole model rather than updating it. UpdateClientFromView and TryInitialize go
    /// through here, so readers holding the previous FileRepository keep a stale instance.
    /// </summary>
    internal void SetUploadModel(FileRepository value) => _uploadModel = value;

    /// <summary>
    /// Null until InitializeWithContext runs; it is set only there.
    /// </summary>
    private RemoteServiceProxy _sessionServices;
    private void SetSessionServices(RemoteServiceProxy value) => _sessionServices = value;

    /// <summary>
    /// Set by InitializeDispatcher, so GetDispatcher returns null before that override has run.
    /// </summary>
    private CommandCatalog _dispatcher;
    private void SetDispatcher(CommandCatalog value) => _dispatcher = value;

    /// <summary>
    /// Triggered after files were saved to the upload model. Passes no data.
    /// </summary>
    private EventHandler uploadComplete;

    /// <summary>
    /// Triggered when the upload clients are refreshed. Passes no data.
    /// </summary>
    private EventHandler upload_rebuild;

    /// <summary>
    /// A dictionary of the command names and the Type they need to create in order to fill the message.
    /// </summary>
    private readonly Dictionary<string, Type> _commandTypes = new Dictionary<string, Type>();
    #endregion



    #region Constructor

    /// <summary>
    /// Does no work; all state is filled later by InitializeWithContext and InitializeDispatcher.
    /// </summary>
    protected UploadPluginBase()
    {
    }

    #endregion

    /// <summary>
    /// Returns the upload model
    /// </summary>
    /// <returns></returns>
    public FileRepository GetUploadModel()
    {
        // Null before InitializeWithContext has called UpdateClientFromView, so callers that
        // dereference it directly depend on that order.
        return _uploadModel;
    }

    /// <summary>
    /// Returns the session services
    /// </summary>
    /// <returns></returns>
    public RemoteServiceProxy GetSessionServices()
    {
        return _sessionServices;
    }

    /// <summary>
    /// Returns the command dispatcher
    /// </summary>
    /// <returns></returns>
    public CommandCatalog GetDispatcher()
    {
        return _dispatcher;
    }

    #region Abstract

    /// <summary>
    /// Start up code. Expects the lookup source as the first argument.
    /// </summary>
    protected override void InitializeWithContext(params object[] args)
    {
        // Only args[0] is read. It is cast to ILookupSource, so a first item of another type
        // throws InvalidCastException after this guard passes.
        if (args.Length == 0)
            throw new ArgumentException("Arguments cannot be empty. Set at least ExportSettings on the 1st item in the array.");

        // Session services must exist before the model is rebuilt, because later calls such as
        // CreateUploadInfo pass GetSessionServices() into the model.
        SetSessionServices(new RemoteServiceProxy((ILookupSource)args[0]));
        // On the first call no model exists yet, so CreateUploadModel receives null settings and
        // null canEditFiles.
        UpdateClientFromView();
    }

    /// <summary>
    /// Sends a message to the UploadForm Web Browser
    /// </summary>
    private void TriggerUploadWebContent(Action<UploadClientService> onFormLoaded, WebView preferredForm)
    {
        // A null preferredForm falls back to the view for the Static client target, which is the
        // view RefreshClients and BlockCancellation use.
        WebView defaultForm = preferredForm ?? bgj().Services.bvc(WindowHost.ClientTarget.Static);
        bgj().RunWithService<UploadClientService>(defaultForm, onFormLoaded);
    }

    /// <summary>
    /// Creates the upload model. Can be overridden to use different implementations across plugins.
    /// </summary>
    /// <param name="settings">Should be a new BuildingModel item</param>
    /// <param name="canEditFiles">Enables or Disables enabling/disabling of files because of permissions.</param>
    protected virtual FileRepository CreateUploadModel(BuildingModel settings, bool? canEditFiles)
    {
        // Passes both arguments through unchanged. Subclasses override this to return a different
        // FileRepository, and both UpdateClientFromView and TryInitialize pick up the override.
        return new FileRepository(settings, canEditFiles);
    }

    /// <summary>
    /// Adds a handler that fires when the upload clients are refreshed.
    /// </summary>
    public void AddRefreshed(EventHandler handler)
    {
        // Lock-free add. It reads the current delegate, combines it with the handler and stores
        // the result with CompareExchange only if the field still holds the value it read. If
        // another thread changed the field in between, the loop retries with the newly read value.
        EventHandler initialValue = upload_rebuild;
        EventHandler attemptedValue;
        while (true)
        {
            attemptedValue = initialValue;
            EventHandler newValue = (EventHandler)Delegate.Combine(attemptedValue, handler);
            initialValue = System.Threading.Interlocked.CompareExchange(ref upload_rebuild, newValue, attemptedValue);
            if (initialValue == attemptedValue) { break; }
        }
    }

    /// <summary>
    /// Removes a handler that fires when the upload clients are refreshed.
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveRefreshed(EventHandler handler)
    {
        // Same retry loop as AddRefreshed. Delegate.Remove returns the list unchanged when the
        // handler is absent, and returns null when the last handler is removed; the ?.Invoke in
        // RefreshClients handles that null.
        EventHandler initialValue = upload_rebuild;
        EventHandler attemptedValue;
        while (true)
        {
            attemptedValue = initialValue;
            EventHandler newValue = (EventHandler)Delegate.Remove(attemptedValue, handler);
            initialValue = System.Threading.Interlocked.CompareExchange(ref upload_rebuild, newValue, attemptedValue);
            if (initialValue == attemptedValue) { break; }
        }
    }

    /// <summary>
    /// Adds a handler that fires after files were saved.
    /// </summary>
    public void AddFilesChanged(EventHandler handler)
    {
        // Same compare-and-swap loop as AddRefreshed, applied to the uploadComplete field raised
        // by SaveUploadFiles.
        EventHandler initialValue = uploadComplete;
        EventHandler attemptedValue;
        while (true)
        {
            attemptedValue = initialValue;
            EventHandler newValue = (EventHandler)Delegate.Combine(attemptedValue, handler);
            initialValue = System.Threading.Interlocked.CompareExchange(ref uploadComplete, newValue, attemptedValue);
            if (initialValue == attemptedValue) { break; }
        }
    }

    /// <summary>
    /// Removes a handler that fires after files were saved.
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveFilesChanged(EventHandler handler)
    {
        // Mirrors RemoveRefreshed for uploadComplete. Removing a handler that was never added
        // leaves the field as it was.
        EventHandler initialValue = uploadComplete;
        EventHandler attemptedValue;
        while (true)
        {
            attemptedValue = initialValue;
            EventHandler newValue = (EventHandler)Delegate.Remove(attemptedValue, handler);
            initialValue = System.Threading.Interlocked.CompareExchange(ref uploadComplete, newValue, attemptedValue);
            if (initialValue == attemptedValue) { break; }
        }
    }

    /// <summary>
    /// Validates the files with the given guids and saves them to the upload model.
    /// </summary>
    /// <param name="fileGuids"></param>
    internal void SaveUploadFiles(List<string> fileGuids, string reason)
    {
        List<string> selectedGuids = fileGuids;
        AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417578612), selectedGuids.Count), null, false, true);
        // Matches model files whose Guid appears in the input. Example: input ["a","a"] with one
        // model file "a" gives counts 2 and 1. Input ["a"] with two model files sharing guid "a"
        // gives 1 and 2. Either mismatch stops the save below.
        var selectedFiles = GetUploadModel().bil.Where(f => selectedGuids.Contains(f.Guid)).ToList();

        // Any count mismatch ends the save with only a log entry; nothing is published to the
        // upload page and the event is not raised.
        if (selectedGuids.Count != selectedFiles.Count)
        {
            AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417578504), selectedGuids, selectedFiles.Count), null, false, true);
            return;
        }

        // ValidateFiles publishes its own failure results, so a false return needs no further
        // reporting here.
        if (!ValidateFiles(selectedFiles))
            return;

        // uploadComplete is raised only after bjo has returned, so handlers see the files already
        // stored.
        GetUploadModel().bjo(selectedFiles, reason);
        uploadComplete?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Protected method returning the backend of the session services as the requested type.
    /// </summary>
    protected T ResolveService<T>() where T : ILookupSource
    {
        // Casts through object so any backend can be returned as T. A backend that is not a T
        // throws InvalidCastException.
        return (T)(object)GetSessionServices().GetBackend();
    }

    /// <summary>
    /// Default Behavior for selecting the Model File, setting its default Asset Type and folder
    /// </summary>
    protected virtual bool PrepareFiles(List<PluginWeb_File> filesToUpload)
    {
        try
        {
            // Find returns null when no file is a Model; that case is raised as an
            // InvalidOperationException so the handler below reports the failure.
            PluginWeb_File modelFile = GetUploadModel().bil.Find(f => f.FileAssetType == AssetType.Model);
            if (modelFile == null)
                throw new InvalidOperationException();
            // The rest of the setup runs only when the model file has property -997. Without it
            // the method returns true and does not add the model file to filesToUpload.
            CAD_BoxProperty assetType = modelFile.GetPropertyIfExists(-997);
            if (assetType != null)
            {
                // The null check skips empty slots in Entries. If no entry has the default display
                // name, defaultEntry is null and the selection is cleared.
                CAD_DropdownEntry defaultEntry = assetType.DropdownValue.Entries.Find(by => by != null && by.DisplayValue == DropdownPropertyDefinition.DefaultName);

                // The dropdown is set on the file's own Properties entry with the same master id,
                // not on the object returned by GetPropertyIfExists.
                modelFile.Properties.Find(p => p.PropertyDefinitionMasterID == assetType.PropertyDefinitionMasterID).DropdownValue.SelectedEntry = defaultEntry;
                // With zero folders the ?. yields a null FolderID. With more than one,
                // SingleOrDefault throws InvalidOperationException, which the catch below reports
                // as a failure.
                modelFile.FolderID = GetUploadModel().bju().SingleOrDefault()?.ID;

                // The check avoids adding the model file twice when the caller already included
                // it.
                if (!filesToUpload.Contains(modelFile))
                    filesToUpload.Add(modelFile);
            }
        }
        catch (InvalidOperationException ex)
        {
            // Both the missing-model case and the multiple-folder case end here: the error is
            // logged, a failed result goes to the Static view, and false tells the caller to stop.
            AppLogger.GetInstance().Log(StringTable.cxg(-417578700), ex, true, false);
            PublishExportResult(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.dbp(StringTable.cxg(-417562727)), string.Empty, false, string.Empty), WindowHost.ClientTarget.Static);
            return false;
        }

        return true;
    }
    /// <summary>
    /// Default behavior for deciding whether the upload may proceed
    /// </summary>
    protected virtual bool CanProceed(List<PluginWeb_File> filesToUpload)
    {
        // Default veto point that allows the upload. ValidateFiles calls it last, and only when no
        // validation rule reported an error.
        return true;
    }

    /// <summary>
    /// This validates the files against the validation rules and reports every failure to the upload page.
    /// </summary>
    protected bool ValidateFiles(List<PluginWeb_File> FILES_TO_UPLOAD)
    {
        // A null or empty list is reported to the Static view as a failure, so callers such as
        // SaveUploadFiles need not check it themselves.
        if (FILES_TO_UPLOAD == null || FILES_TO_UPLOAD.Count <= 0)
        {
            PublishExportResult(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.dbp(StringTable.cxg(-417578645)), string.Empty, false, string.Empty), WindowHost.ClientTarget.Static);
            return false;
        }

        // Runs PririLorFileSettingsRule over every file and collects one ValidationResult per
        // file.
        List<ValidationResult> fileValidationResults = ValidationExtensions.ValidateEach(new PririLorFileSettingsRule(), FILES_TO_UPLOAD);
        StringBuilder fileValidationMessages = new StringBuilder();
        // The summary starts with the same localized header that PrepareFiles publishes when it
        // fails.
        fileValidationMessages.AppendLine(Localizer.dbp(StringTable.cxg(-417562727)));
        if (ValidationExtensions.HasErrors(fileValidationResults))
        {
            foreach (ValidationResult fileValidationResult in fileValidationResults)
            {
                // guid is declared once per validation result and filled by RemoveFirstMatch
                // through ref, which also returns the message text without the matched part.
                string guid = null;
                foreach (ValidationFailure vf in fileValidationResult.Errors)
                {
                    var formatedErrMessage = ReflectionHelpers.RemoveFirstMatch(vf.ErrorMessage, ref guid);
                    if (!string.IsNullOrEmpty(guid))
                    {
                        // Failures that carry a guid go to the page one by one, with the per-file
                        // flag true and the guid. continue keeps them out of the summary.
                        PublishExportResult(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, formatedErrMessage, string.Empty, true, guid), WindowHost.ClientTarget.Static);
                        continue;
                    }
                    // Failures without a guid join the summary unless
                    // ValidationReporter.IsEnabledText matches their text.
                    if (!ValidationReporter.IsEnabledText(formatedErrMessage))
                    {
                        fileValidationMessages.AppendLine($"{formatedErrMessage}");
                    }
                }
            }
            // When any error exists, the summary is published once, even if every failure was sent
            // per file; in that case it holds only the header line.
            PublishExportResult(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, fileValidationMessages.ToString(), string.Empty, false, string.Empty), WindowHost.ClientTarget.Static);
            return false;
        }

        // Reached only when no rule failed, so CanProceed has the final say.
        return CanProceed(FILES_TO_UPLOAD);
    }

    /// <summary>
    /// Gets the preview image for drawings/views and the display properties of a file
    /// </summary>
    public PluginWeb_FilePreview BuildFilePreview(string guid)
    {
        // bjl resolves the guid. An unknown guid returns an empty preview with no image and no
        // properties.
        PluginWeb_File file = GetUploadModel().bjl(guid);
        PluginWeb_FilePreview docPreview = new PluginWeb_FilePreview();

        if (file != null)
        {
            if (file.FileAssetType == AssetType.Drawing || file.FileAssetType == AssetType.View)
            {
                // Only drawings and views get an image. A null entry from GetEntry leaves Image
                // null.
                docPreview.Image = GetSessionServices().GetEntry(file.Guid)?.lfh;
            }
            docPreview.DisplayProperties = BuildDisplayProperties(file);
        }


        return docPreview;
    }

    /// <summary>
    /// Creates a dialog request filled with the selected files of the upload model.
    /// </summary>
    internal T CreateDialog<T>() where T : ExportRequest
    {

        // The true argument lets Activator use a non-public parameterless constructor. A T without
        // one throws MissingMethodException.
        T buildingCommandEvent = (T)Activator.CreateInstance(typeof(T), true);

        // The request is marked usable only when bjj() is true and bjf() has at least one item;
        // ddt records that flag on the request.
        bool thisFileIsSelectedTheCurrent = GetUploadModel().bjj() && GetUploadModel().bjf().Count > 0;

        buildingCommandEvent.ddt(thisFileIsSelectedTheCurrent);

        if (!thisFileIsSelectedTheCurrent)
            return buildingCommandEvent;

        UserSession2 session = bgp();
        // A false check resets the flag and returns the request unfilled, as the other early exits
        // do.
        if (!Checks.AlwaysTrue(session != null, StringTable.cxg(-417578659)))
        {
            buildingCommandEvent.ddt(false);
            return buildingCommandEvent;
        }


        // Both lookups use bjc()'s ids, so bjc() must be non-null by this point.
        PririLorSettings siteSettings = session.GetSiteService().fig().ljn(session.GetSite().AdminSiteRightsID, GetUploadModel().bjc().BuildingModelID);
        SiteRestrictions siteRestrictions = session.GetSiteService().fif().GetSiteRestrictions(GetUploadModel().bjc().BuildingID, GetUploadModel().bjc().BuildingModelID);

        var uploadClientValidator = new qk();
        ValidationResult clientValidity = uploadClientValidator.Validate(GetUploadModel());

        // An invalid result is logged and the request goes back with the flag cleared and without
        // the data that dff would add.
        if (!clientValidity.IsValid)
        {
            AppLogger.GetInstance().Log(StringTable.cxg(-417578347), null, false, true);
            buildingCommandEvent.ddt(false);
            return buildingCommandEvent;
        }

        // The request is filled only after every check has passed. oxi gets the bjf() files
        // converted to PririLorFile.
        buildingCommandEvent.dff(GetUploadModel(), session, GetSessionServices(), siteRestrictions, siteSettings);
        buildingCommandEvent.oxi = ConvertCoreBoxPropertyList(GetUploadModel().bjf());
        return buildingCommandEvent;
    }

    /// <summary>
    /// Handles the attach event on the control
    /// </summary>
    protected override void OnContextAttached(StatusEventArgs uploadControlEvent)
    {
        // Adds nothing to the base behaviour; it is kept as an override point.
        base.OnContextAttached(uploadControlEvent);
    }

    //--------------------
    //Convert web properties into core properties
    private static List<PririLorProperty> ConvertToCoreBoxPropertiesList(List<CAD_BoxProperty> props)
    {
        List<PririLorProperty> cadProps = new List<PririLorProperty>();
        foreach (CAD_BoxProperty prop in props)
        {
            // Properties for which HasMasterId is false are dropped, so the output list can be
            // shorter than the input.
            if (!BoxPropertyExtensions.HasMasterId(prop))
                continue;

            cadProps.Add(new PririLorProperty
            {
                PropertyDefinitionMasterID = prop.PropertyDefinitionMasterID,
                PropertyName = prop.PropertyName,
                PropertyType = prop.PropertyType,
                DropdownValues = prop.DropdownValues,
                DummyDateTime = prop.DummyDateTime,
                DummyString = prop.TextValue
            });
        }

        return cadProps;
    }
    /// <summary>
    /// Copies each web file into a PririLorFile. ModelFile is true for both Model and IFC assets,
    /// and AssetTypeName, SelectedStatusID and StatusCodeRequired are reset to null, null and
    /// false.
    /// </summary>
    private static List<PririLorFile> ConvertCoreBoxPropertyList(List<PluginWeb_File> filesToUpload)
    {
        List<PririLorFile> cadFiles = new List<PririLorFile>();
        foreach (PluginWeb_File pFile in filesToUpload)
        {
            cadFiles.Add(new PririLorFile
            {
                AreaFileID = pFile.AreaFileID,
                FolderID = pFile.FolderID,
                Name = pFile.FileName,
                ExistingBoxName = pFile.ExistingBoxName,
                ExternalID = pFile.ExternalID,
                MasterID = pFile.MasterID,
                Version = pFile.Version,
                Properties = ConvertToCoreBoxPropertiesList(pFile.Properties),
                Path = pFile.Path,
                SelectableStatusKeyValues = pFile.SelectableStatusKeyValues,

                ModelFile = pFile.FileAssetType == AssetType.Model || pFile.FileAssetType == AssetType.IFC,
                AssetTypeName = null,
                SelectedStatusID = null,
                StatusCodeRequired = false
            });
        }
        return cadFiles;
    }
    //--------------------

    protected sealed override void RegisterCommands()
    {
        // Sealed, so every upload plugin registers exactly this one UploadServiceCommands bound to
        // the instance.
        bgf().Add(new UploadServiceCommands(this));
    }

    protected sealed override void ShutdownClients()
    {
          try
          {
                // Dynamic is handled before Static inside one try, so an exception from the
                // Dynamic call skips the Static one. Either failure is logged and shown in an
                // error dialog.
                bgj().Services.bvb(ProgramContext.GetProgramInfo(), WindowHost.ClientTarget.Dynamic, ProgramContext.GetClientVersion());
                bgj().Services.bvb(ProgramContext.GetProgramInfo(), WindowHost.ClientTarget.Static, ProgramContext.GetClientVersion());
          }
          catch (Exception ex)
          {
            AppLogger.GetInstance().ShowErrorDialog(AppLogger.GetInstance().Log(StringTable.cxg(-417492424), ex, true, false), null);
          }
    }
    protected override void InitializeDispatcher()
    {
        // Each command the catalog sends is routed back into DispatchMessage with its argument and
        // widget id.
        SetDispatcher(new CommandCatalog(new Action<string, CommandCatalog.CommandArgs, int>((command, commandarg, widgetId) => this.DispatchMessage(command, commandarg, widgetId))));
    }

    public Type GetCommandType(string commandName)
    {
        // TryGetValue leaves value null for unknown names, so null means unregistered. A null
        // commandName throws ArgumentNullException.
        _commandTypes.TryGetValue(commandName, out Type value);
        return value;
    }

    public bool LaunchCommand(string command)
    {
        bool success = false;
        // success is read as soon as juf returns, so it reflects Launch only if juf has run the
        // action by then.
        UiDispatcher.juf(() => Launch(command, ref success), null);
        return success;
    }

    /// <summary>
    /// Opens the page registered for the command name.
    /// </summary>
    private void Launch(string commandName, ref bool succeeded)
    {
        // The view is resolved before the lookup, so it is created even when the command turns out
        // to be unknown.
        WebView view = bgj().Services.bvb<PageBase>(bgf().Cast<CommandModuleBase>().ToList());
        Type pageType = GetCommandType(commandName);
        if (pageType != null)
        {
            // The building selector is not constructed here; ApplyBuildingChange handles it, and
            // succeeded stays false.
            if (pageType == typeof(BuildingSelectorPage))
            {
                ApplyBuildingChange();
                return;
            }

            try
            {
                // Registered page types need a constructor taking (this, view). The as cast yields
                // null for types that are not PageBase, and the method then returns quietly.
                PageBase page = Activator.CreateInstance(pageType, new object[] { this, view }) as PageBase;
                if (page == null)
                    return;

                page.__n9fee2a56e3a850a6b7e202d0();
                // The result comes from the page's fag value after __n9fee2a56e3a850a6b7e202d0
                // returns.
                succeeded = page.fag;
            }
            catch (Exception ex)
            {
                // Construction or display errors are logged but not rethrown, and succeeded stays
                // false.
                AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417571019), pageType, ex.Message), ex, false, true);
            }
        }
        else
        {
            // Names that no button registered, for example before BuildLayout has run, are only
            // logged.
            AppLogger.GetInstance().Log(string.Concat(StringTable.cxg(-417570951), commandName, StringTable.cxg(-417578837)), null, false, false);
        }
    }

    #endregion

    #region Update Client
    private void UpdateClientFromView()
    {
        // Rebuilds the model from the current model's bjc() and bih. Both are null when no model
        // exists yet.
        SetUploadModel(CreateUploadModel(GetUploadModel()?.bjc(), GetUploadModel()?.bih));
    }

    internal PluginWeb_UploadComponentInfo CreateUploadInfo()
    {
        // Any exception in the steps below is logged and turned into a null result, so callers
        // must handle null.
        try
        {
            var angularData = new PluginWeb_UploadComponentInfo();

            BuildingModel uploadData = GetUploadModel().bjc();

            // faw is given the upload data and the session before each is first dereferenced.
            ValidationHelper2.faw(uploadData,
                   StringTable.cxg(-417578299),
                   StringTable.cxg(-417578278));

            UserSession2 session = bgp();

            ValidationHelper2.faw(session,
                   StringTable.cxg(-417578480),
                   StringTable.cxg(-417578369));

            BoxFolderProvider siteSettings = session.GetSiteService().fig();
            CadServiceClient siteRestrictions = session.GetSiteService().fif();

            // bku, bkv and bky run in this order, each with the site objects or the session
            // services.
            GetUploadModel().bku(siteSettings, siteRestrictions, uploadData);

            GetUploadModel().bkv(siteSettings, siteRestrictions, GetSessionServices(), GetUploadModel().bjc());

            GetUploadModel().bky(GetSessionServices());

            string boxfilename = System.IO.Path.GetFileNameWithoutExtension(uploadData.Name);
            // A BuildingModelID of 0 counts as no model: 0 becomes null, while 42 stays 42.
            int? buildingModelId = uploadData.BuildingModelID != 0 ? uploadData.BuildingModelID : (int?)null;
            CAD_BoxUploadData uploadDataList = null;

            // ljh and bjx run only when HasAnyApplication is false. Otherwise uploadDataList stays
            // null and bkj receives null.
            if (!UserSession2.HasAnyApplication())
            {
                uploadDataList = siteSettings.ljh(GetUploadModel().bkq(), true, boxfilename, buildingModelId, uploadData.BuildingBaseID);
                GetUploadModel().bjx(uploadDataList);
            }
            // Subclass settings from CreateUploadSettings feed the header definitions that become
            // the page columns.
            ItemHost _preferences = CreateUploadSettings();
            List<BasePropertyDefinition> _headerDefinitions = GetUploadModel().bkj(_preferences, uploadDataList);

            // BuildLayout also registers the button page types in _commandTypes as a side effect.
            PluginWeb_UploadLayout uploadLayout = BuildLayout(_headerDefinitions, uploadData);

            // The folder tree is stored in the model through bjv; its return value is not used
            // here.
            LoadFolders();

            GetUploadModel().bla(this, _headerDefinitions, session.GetSiteService().fif());
            angularData.Layout = uploadLayout;
            // UploadFiles is given the model's bil list itself.
            angularData.UploadFiles = GetUploadModel().bil;

            return angularData;
        }
        catch (Exception ex)
        {
            AppLogger.GetInstance().Log(StringTable.cxg(-417578053) + ex.Message, ex, true, true);
            return null;
        }
    }

    internal PluginWeb_UploadLayout BuildLayout(List<BasePropertyDefinition> defs, BuildingModel settings)
    {
        var returnItem = new PluginWeb_UploadLayout();
        ValidationHelper2.faw(GetUploadModel(),
               StringTable.cxg(-417577986),
               StringTable.cxg(-417578036));

        // Standard buttons come first, plugin buttons from CreateCustomButton after them.
        List<PluginWeb_CustomButton> customButtons = GetCustomButtons();
        List<PluginWeb_CustomButton> extraCustomButtons = CreateCustomButton();

        returnItem.CustomButtons = customButtons.Concat(extraCustomButtons).ToList();
        // bjr receives the layout after the buttons are set and again after the columns are set,
        // both times with the same object.
        GetUploadModel().bjr(returnItem);

        List<PluginWeb_CustomColumn> cols = new List<PluginWeb_CustomColumn>();

        defs.ForEach(pd =>
        {
            PluginWeb_CustomColumn c = PluginWeb_CustomColumn.PluginColumnFromBoxProperty(pd);
            // Initial visibility comes from IsApplicableTo(this); ToggleColumnVisibility later
            // re-runs the same test.
            c.IsVisible = pd.IsApplicableTo(this);
            cols.Add(c);
        });

        List<PluginWeb_CustomColumn> extraCustomCols = GetExtraColumns();

        // Columns from the definitions come before the plugin's extra columns.
        returnItem.CustomColumns = cols.Concat(extraCustomCols).ToList();
        GetUploadModel().bjr(returnItem);

        return returnItem;
    }

    /// <summary>
    /// This function adds the standard buttons and registers the page type of each.
    /// </summary>
    private List<PluginWeb_CustomButton> GetCustomButtons()
    {
        var buttons = new List<PluginWeb_CustomButton>();

        // The level button and its page type are added only when LevelSelectionPanel allows it for
        // this host.
        if (LevelSelectionPanel.IsLevelAllowed(this))
        {
            var levelButton = LevelSelectionPanel.CreateCustomButton();
            buttons.Add(levelButton);

            // The ContainsKey guards stop repeated layout builds from throwing ArgumentException
            // on a duplicate key.
            if (!_commandTypes.ContainsKey(levelButton.CustomSettingsMenu))
                _commandTypes.Add(levelButton.CustomSettingsMenu, typeof(LevelSelectionPanel));
        }

        // The discipline, property and building buttons are added unconditionally, each keyed by
        // its CustomSettingsMenu value.
        var disciplineButton = DisciplineMappingHost.efo();
        buttons.Add(disciplineButton);
        if (!_commandTypes.ContainsKey(disciplineButton.CustomSettingsMenu))
            _commandTypes.Add(disciplineButton.CustomSettingsMenu, typeof(DisciplineMappingHost));

        var propertyButton = PropertyMappingHost.jzs();
        buttons.Add(propertyButton);
        if (!_commandTypes.ContainsKey(propertyButton.CustomSettingsMenu))
            _commandTypes.Add(propertyButton.CustomSettingsMenu, typeof(PropertyMappingHost));

        var buildingButton = BuildingSelectorPage.CreateCustomButton();
        buttons.Add(buildingButton);
        if (!_commandTypes.ContainsKey(buildingButton.CustomSettingsMenu))
            _commandTypes.Add(buildingButton.CustomSettingsMenu, typeof(BuildingSelectorPage));

        return buttons;
    }

    /// <summary>
    /// This can be used by the plugin module to provide its own upload settings.
    /// </summary>
    /// <returns></returns>
    protected virtual DefaultItemHost CreateUploadSettings()
    {
        // The declared type is DefaultItemHost, and CreateUploadInfo stores the result as an
        // ItemHost.
        return new DefaultItemHost();
    }

    /// <summary>
    /// This can be used by the plugin module to add custom buttons.
    /// </summary>
    /// <returns></returns>
    protected virtual List<PluginWeb_CustomButton> CreateCustomButton()
    {
        return new List<PluginWeb_CustomButton>();
    }

    /// <summary>
    /// This can be used by the plugin module to add custom columns.
    /// </summary>
    /// <returns></returns>
    protected virtual List<PluginWeb_CustomColumn> GetExtraColumns()
    {
        return new List<PluginWeb_CustomColumn>();
    }
    #endregion

    #region Angular Communication
    /// <summary>
    /// Sends a message to the visible page, or to the static window when no page is visible.
    /// </summary>
    protected override void DispatchMessage(string message, CommandCatalog.CommandArgs info, int widgetId)
    {
        // Prefers the visible page's view. A missing or hidden page sends the message to the
        // Static view instead.
        WebView type = bgj().Services.bvf<PageBase>();
        if (type == null || !type.IsVisible)
        {
            type = bgj().Services.bvc(WindowHost.ClientTarget.Static);
        }

        TriggerUploadWebContent(uploadClient => uploadClient.SendMessage(message, info, widgetId), type);
    }
    #endregion

    #region Extractor Checking Methods

    /// <summary>
    /// Raises the refresh event and marks the upload as cancel in progress
    /// </summary>
    public void RefreshClients()
    {
        // Handlers run first, then the Static view is told to set cancel in progress; the null
        // argument selects the Static view.
        upload_rebuild?.Invoke(this, EventArgs.Empty);
        TriggerUploadWebContent(uploadClient => uploadClient.SetCancelInProgress(), null);
    }

    /// <summary>
    /// Blocks the cancellation of the upload
    /// </summary>
    public void BlockCancellation(object sender, System.EventArgs e)
    {
        // The signature matches EventHandler, so this method can be subscribed directly to an
        // event.
        TriggerUploadWebContent(uploadClient => uploadClient.BlockUploadCancellation(), null);
    }

    /// <summary>
    /// Method is called after upload finishes returns list of Errors if any or an empty result set if no errors
    /// </summary>
    public void PublishExportResult(PluginWeb_ExportResult errors, WindowHost.ClientTarget targetForm)
    {
        // Resolves the view for the requested target. If bvc returns null, TriggerUploadWebContent
        // falls back to the Static view.
        WebView defaultForm = bgj().Services.bvc(targetForm);
        TriggerUploadWebContent(uploadClient => uploadClient.ExportProcessingInfoUI(errors), defaultForm);
    }

    /// <summary>
    /// Sends a list of files to the upload page.
    /// </summary>
    public void PublishWebFiles(List<PluginWeb_File> files, WindowHost.ClientTarget targetForm)
    {
        // Same routing as PublishExportResult, carrying a list of files instead of a result.
        WebView defaultForm = bgj().Services.bvc(targetForm);
        TriggerUploadWebContent(uploadClient => uploadClient.UpdateAngularWebFiles(files), defaultForm);
    }
    /// <summary>
    /// Update a webfile and print a message.
    /// </summary>
    public void PublishModelFileUpdate(PluginWeb_File uploadFile, string message, WindowHost.ClientTarget targetForm)
    {
        // Sends one file together with a message through the same target routing.
        WebView defaultForm = bgj().Services.bvc(targetForm);
        TriggerUploadWebContent(uploadClient => uploadClient.UpdateModelFileWithMsg(uploadFile, message), defaultForm);
    }

    /// <summary>
    /// Checks whether the upload module may be used and sets up the upload model.
    /// </summary>
    public override bool TryInitialize()
    {
        // Without a site, cyf is called first. HasSite is then checked again, so the method
        // returns false if there is still no site.
        if (!bgd().HasSite())
        {
            SiteViewPanel.cyf();
        }

        // The Upload module check runs only when a site exists.
        if (bgd().HasSite() && UserSession2.HasCadModule(CADModulesEnum.Upload, true))
        {
            // hasBuilding is read after juf returns, so it depends on SelectBuilding having run by
            // then.
            UiDispatcher.juf(new Action(SelectBuilding), null);
            bool hasBuilding = GetUploadModel().bjc() != null;
            if (!hasBuilding)
            {
                // bgm runs when no building was chosen; the model is still rebuilt below.
                bgm();
            }

            // Needs a non-null model, which holds once InitializeWithContext has run. It reads
            // bjc() from the model before the model is replaced.
            SetUploadModel(CreateUploadModel(GetUploadModel().bjc(), GetUploadModel().bih));
            return hasBuilding;
        }

        return false;
    }

    private bool IsFmSite()
    {
        return bgd().GetSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM);
    }

    /// <summary>
    /// Lets the user pick another building and reloads the upload page when the building changed.
    /// </summary>
    public void ApplyBuildingChange()
    {
        // The previous building is kept for the comparison below.
        BuildingModel previous = GetUploadModel().bjc();
        UiDispatcher.juf(new Action(ReselectBuilding), null);

        if (GetUploadModel().bjc() != null)
        {
            // Example: previous base 7 and model 3, new base 7 and model 3 means no reload. New
            // base 7 and model 4 means reload. A null previous never matches.
            if (previous?.BuildingBaseID == GetUploadModel().bjc().BuildingBaseID
                && previous?.BuildingModelID == GetUploadModel().bjc().BuildingModelID)
            {
                return;
            }

            // The Static page is reloaded before the model is rebuilt from the newly chosen
            // building.
            bgj().RunWithService<UploadClientService>(bgj().Services.bvc(WindowHost.ClientTarget.Static), uploadClient => uploadClient.ReloadPage());
            UpdateClientFromView();
            return;
        }

        // Reached when reselection leaves no building.
        __n5c576ab7941afa3bc89934f5();
    }

    internal string GetDisplayName()
    {
        UiDispatcher.juf(new Action(ShowIfcPage), null);
        // bkc().itt() is read after ShowIfcPage returns through juf.
        return GetUploadModel().bkc().itt();
    }

    /// <summary>
    /// Loads the site folders as a tree and hands them to the upload model.
    /// </summary>
    public List<PluginWeb_Folder> LoadFolders()
    {
        UserSession2 session = bgp();
        // faw is given the session before it is dereferenced.
        ValidationHelper2.faw(session, StringTable.cxg(-417578480), StringTable.cxg(-417578192));

        List<PririLorFolder> folders = session.GetSiteService().fig().ljj();
        // Root folders are those with a null ParentID. Example: A(1,null), B(2,1), C(3,1) gives
        // one root A with children B and C. Folders whose ParentID matches no folder are not
        // reached.
        List<PluginWeb_Folder> folderTree = BuildFolderTree(folders.ToLookup(f => f.ParentID), null);
        GetUploadModel().bjv(folderTree);
        return folderTree;
    }

    private List<PluginWeb_Folder> BuildFolderTree(ILookup<int?, PririLorFolder> foldersByParent, int? parentId)
    {
        List<PluginWeb_Folder> result = new List<PluginWeb_Folder>();
        // A lookup returns an empty sequence for a missing key, which ends the recursion at
        // leaves. The ParentID links must not form a cycle.
        foreach (PririLorFolder folder in foldersByParent[parentId])
        {
            result.Add(new PluginWeb_Folder
            {
                ID = folder.ID,
                Name = folder.Name,
                HasWritePermission = folder.HasWritePermission,
                ParentID = folder.ParentID,
                Children = BuildFolderTree(foldersByParent, folder.ID)
            });
        }
        return result;
    }

    public bool ProcessSingleFile(string guid, int targetId, object context)
    {
        // Wraps one guid in a list so the single-file and batch paths share one implementation.
        return ProcessFiles(new List<string> { guid }, targetId, context);
    }

    /// <summary>
    /// Applies the property definition with the given id to the files and sends the accepted files to the upload page.
    /// </summary>
    public bool ProcessFiles(List<string> guids, int targetId, object context)
    {
        // A count mismatch is only logged; processing continues with the files that were found.
        List<PluginWeb_File> files = GetUploadModel().bil.Where(f => guids.Contains(f.Guid)).ToList();
        if (files.Count != guids.Count)
        {
            AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417578129), targetId, string.Join(StringTable.cxg(-417468323), guids)), null, false, false);
        }

        List<PluginWeb_File> accepted = new List<PluginWeb_File>(guids.Count);
        // Without a definition for targetId no file is accepted and false is returned.
        BasePropertyDefinition definition = GetUploadModel().bkf().Find(d => d.GetMasterId() == targetId);
        if (definition != null)
        {
            files.ForEach(file =>
            {
                string reason = string.Empty;
                // The definition decides for each file; a rejected file gets its reason through
                // ref, which is then logged.
                if (definition.__ne82958269ebee2463318a5b2(this, file, context, ref reason))
                {
                    // The OnFileProcessed hook runs before the file joins the accepted list.
                    OnFileProcessed(file, targetId, context);
                    accepted.Add(file);
                    return;
                }

                AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417578803), targetId, file.Name, context, reason), null, false, true);
            });
        }

        bool anyAccepted = accepted.Count > 0;
        if (anyAccepted)
        {
            AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417577851), targetId, string.Join(StringTable.cxg(-417468323), accepted), context), null, false, false);
            // Only accepted files are sent, and only to the Static view.
            PublishWebFiles(accepted, WindowHost.ClientTarget.Static);
        }

        return anyAccepted;
    }

    public void ToggleColumnVisibility(int pId)
    {
        // bkf() may be null. The ?. then leaves preference null, and the fallback log below is
        // reached.
        BasePropertyDefinition preference = GetUploadModel().bkf()?.Find(a => a.GetMasterId() == pId);
        if (preference != null)
        {
            PluginWeb_CustomColumn column = GetUploadModel().bjp().CustomColumns.Find(a => a.PropertyDefinitionMasterId == pId);
            if (column != null)
            {
                bool showColumn = preference.IsApplicableTo(this);

                //If the visibility of the column is different, update it and send the message.
                if (column.IsVisible != showColumn)
                {
                    column.IsVisible = showColumn;
                    TriggerUploadWebContent(uploadClient => uploadClient.UpdateColumnVisibility(pId, showColumn), null);
                    return;
                }

                //If the preference matches the column, log it.
                AppLogger.GetInstance().Log("Current visibility setting matches column: " + preference.GetDetails() + ". Cancelling refresh call.", null, false, false);
                return;
            }
        }

        // Reached when either the definition or the matching column is missing.
        AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417577880), pId, preference?.GetDetails()), null, false, false);
    }

    /// <summary>
    /// Returns the value of the property definition with the given id for the file.
    /// </summary>
    public string GetFormattedValue(string guid, int prefID)
    {
        PluginWeb_File file = GetUploadModel().bjl(guid);
        if(file == null)
        {
            AppLogger.GetInstance().Log("GetPreferenceValueForItem() guid was not found in UploadClient. ID: " + guid, null, false, true);
            return string.Empty;
        }

        // Files and definitions are looked up separately; a missing one yields an empty string
        // plus a log entry.
        BasePropertyDefinition preference = GetUploadModel().bki(a => a.GetMasterId() == prefID);
        if (preference == null)
        {
            AppLogger.GetInstance().Log($"Unable to find Upload Preference with typeID = {prefID}, for guid = {guid}", null, false, true);
            return string.Empty;
        }

        return preference.__ndfa792a2bb36c94445a1e7b2(file);
    }

    /// <summary>
    /// Returns the text value of every property of the file, using the matching property definition where there is one.
    /// </summary>
    public List<KeyValueIntString> GetPropertyValues(string guid)
    {
        var lststuff = new List<KeyValueIntString>();
        var file = GetUploadModel().bjl(guid);
        if (file == null)
        {
            AppLogger.GetInstance().Log("Files was not found in UploadClient. ID: " + guid, null, false, true);
            return lststuff;
        }

        // Yields one entry per property, so a repeated master id gives repeated keys. The
        // definition's value is preferred; otherwise the property's TextValue is used, and empty
        // if that is null.
        file.Properties.Select(a => a.PropertyDefinitionMasterID).ToList().ForEach(pId => {
            var preference = GetUploadModel().bki(a => a.GetMasterId() == pId);
            string textValue = string.Empty;

            if(preference != null)
            {
                textValue = preference.__ndfa792a2bb36c94445a1e7b2(file);
            }else{
                textValue = file.GetPropertyIfExists(pId)?.TextValue ?? string.Empty;
            }

            lststuff.Add(new KeyValueIntString
            {
                Key = pId,
                Value = textValue
            });
        });

        return lststuff;
    }

    /// <summary>
    /// pulls properties for viewer display for revit views/drawings
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    public List<KeyValueStringString> BuildDisplayProperties(PluginWeb_File f)
    {
        // Name, last upload and version are listed first; a blank LastUpload becomes an empty
        // string.
        List<KeyValueStringString> convertedList = new List<KeyValueStringString>
        {
            new KeyValueStringString {Key = Localizer.dbp(StringTable.cxg(-417567077)), Value = f.Name },

            new KeyValueStringString {Key = Localizer.dbp(StringTable.cxg(-417566997)), Value = string.IsNullOrWhiteSpace(f.LastUpload) ? string.Empty : f.LastUpload},
            new KeyValueStringString {Key = Localizer.dbp(StringTable.cxg(-417497607)), Value = f.Version}
        };
        // Rooms are added only when the file has rooms text.
        if (!string.IsNullOrEmpty(f.ToolTipRooms))
        {
            convertedList.Add(new KeyValueStringString { Key = Localizer.dbp(StringTable.cxg(-417567037)), Value = f.ToolTipRooms });
        }
        if (f.FileAssetType == AssetType.IFC)
        {
            // Only IFC files look for property -998; that entry's key is not passed through
            // Localizer.dbp, unlike the others.
            var DesignDocDate = f.Properties.Find(prop => prop.PropertyDefinitionMasterID == -998);
            if (DesignDocDate != null) {
                convertedList.Add(new KeyValueStringString { Key = StringTable.cxg(-417577683), Value = DesignDocDate.TextValue });
            }
        }

        return convertedList;
    }

    /// <summary>
    /// Empty hook for subclasses, called by ProcessFiles for each accepted file.
    /// </summary>
    public virtual void OnFileProcessed(PluginWeb_File file, int targetId, object context)
    {
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void OnFileSelected(PluginWeb_File file)
    {
    }

    private void SelectBuilding()
    {
        WebView view = bgj().Services.bvb<PageBase>(bgf().Cast<CommandModuleBase>().ToList());
        // Sites with the CalbedexFM application use the FM selector; others use the standard one.
        if (!IsFmSite())
        {
            BuildingSelectorPage page = new BuildingSelectorPage(this, view);
            // The page is shown only when TryCommit fails.
            if (!page.TryCommit())
            {
                page.__n9fee2a56e3a850a6b7e202d0();
                return;
            }
        }
        else
        {
            BuildingSelectorFmPage page = new BuildingSelectorFmPage(this, view);
            if (!page.TryCommit())
            {
                page.__n9fee2a56e3a850a6b7e202d0();
            }
        }
    }

    private void ReselectBuilding()
    {
        WebView view = bgj().Services.bvb<PageBase>(bgf().Cast<CommandModuleBase>().ToList());
        if (!IsFmSite())
        {
            // Unlike SelectBuilding, the page is shown directly without trying TryCommit first.
            new BuildingSelectorPage(this, view).__n9fee2a56e3a850a6b7e202d0();
            return;
        }

        new BuildingSelectorFmPage(this, view).__n9fee2a56e3a850a6b7e202d0();
    }

    private void ShowIfcPage()
    {
        WebView view = bgj().Services.bvb<IfcUploadPage>(bgf().Cast<CommandModuleBase>().ToList());
        // Resolves a view for IfcUploadPage and shows a new page on it.
        new IfcUploadPage(this, view).__n9fee2a56e3a850a6b7e202d0();
    }
    #endregion
}
