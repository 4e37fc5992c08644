/*
 * Builds per-file export packages from a CAD session and sends them to the server as one upload.
 * ExecuteUpload drives each run. It prepares on the captured UI context and runs server-side
 * pre-checks. It then builds model and drawing packages into the shared ScanSession, validates
 * them and fills in their metadata, and checks the total size before handing off to
 * SubmitFragments, which reads each package's archive and uploads it with its fragment data.
 * Subclasses supply the CAD-specific hooks, which run synchronously on the context captured at
 * construction. Per-file outcomes go to result handlers as they happen, the return value carries
 * the overall outcome, and cancellation is a flag on the shared state that the loops check between
 * steps.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Linq;

internal abstract partial class UploadExporter
{
    /// <summary>
    /// CAD program identifier passed to package.Export and to the export and upload clients; it is
    /// fixed for the life of the exporter.
    /// </summary>
    private readonly CADServiceCommandsCADProgramEnum _exportCADProgram;
    /// <summary>
    /// These three strings go unchanged to package.Export for every package in PopulateMetadata,
    /// and the first two also appear in the session log line at the start of ExecuteUpload. The
    /// resource namespace may be null, which is the constructor default.
    /// </summary>
    private readonly string _dbeNameSpace;
    private readonly string _dbeAssemblyName;
    private readonly string _dbeAssemblyResourceNamespace;

    /// <summary>
    /// Per-run state shared by every method: Items holds the built packages in the order they were
    /// added, and IsDirty is the cancel flag set by OnCancelRequested or SetCancelled. Reset is
    /// called at the start of ExecuteUpload and after submission.
    /// </summary>
    protected readonly ScanSession state;

    /// <summary>
    /// Per-file result handlers, changed only through AddResultHandler and RemoveResultHandler and
    /// raised by RaiseResultReported on whatever thread is running the export.
    /// </summary>
    private EventHandler<ExportResultEventArgs> Per2dFileExportResult;
    /// <summary>
    /// Raised once, after the model and drawing packages are built without failure and before they
    /// are validated.
    /// </summary>
    private EventHandler<EventArgs> FileConstructionComplete;
    /// <summary>
    /// Context of the thread that constructed the exporter. PrepareExport and the hooks run on it
    /// through Send, which blocks the export thread until the callback returns.
    /// </summary>
    private readonly SynchronizationContext uiSynchronizationContext;

    /// <summary>
    /// Runs once per upload through the captured context, before any pre-check runs or any package
    /// is built.
    /// </summary>
    public abstract void PrepareExport();

    /// <summary>
    /// A non-null result means the model file failed: ExportModel reports it under the model file's
    /// ExternalID and stops, so null is the success value. ExportIfcFile follows the same rule.
    /// </summary>
    public abstract PluginWeb_ExportResult ExportModelFile(ExportPackage package, UploadSession session, PluginWeb_File file);

    public abstract PluginWeb_ExportResult ExportIfcFile(ExportPackage package, UploadSession session, PluginWeb_File file);

    public abstract void OnModelFileStarted(ExportPackage package, UploadSession session);

    public abstract void OnModelPartStarted(ExportPackage package, UploadSession session);

    public abstract void OnModelPartCompleted(ExportPackage package, UploadSession session);

    public abstract void OnIfcFileStarted(ExportPackage package, UploadSession session);

    /// <summary>
    /// A non-null result marks this drawing as failed and skips it, but the loop in ExportDrawings
    /// carries on with the next drawing.
    /// </summary>
    public abstract PluginWeb_ExportResult ExportDrawingFile(ExportPackage package, UploadSession session, PluginWeb_File file);

    /// <summary>
    /// Called only after ExportDrawingFile returned null, and before the metadata file is added to
    /// the package.
    /// </summary>
    public abstract void OnDrawingFileStarted(ExportPackage package, UploadSession session, PluginWeb_File file);

    protected UploadExporter(CADServiceCommandsCADProgramEnum exportCADProgram, string dbeAssemblyName, string dbeNameSpace, string dbeAssemblyResourceNamespace = null)
    {
        _exportCADProgram = exportCADProgram;
        _dbeAssemblyName = dbeAssemblyName;
        _dbeNameSpace = dbeNameSpace;
        _dbeAssemblyResourceNamespace = dbeAssemblyResourceNamespace;
        state = new ScanSession();

        // SynchronizationContext.Current belongs to the constructing thread, so constructing the
        // exporter on the UI thread is what makes later Send calls run the hooks there.
        uiSynchronizationContext = SynchronizationContext.Current;
    }

    /// <summary>
    /// Lock-free add: it reads the delegate, combines the handler in, and swaps the result in only
    /// if no other thread changed the field meanwhile. If one did, CompareExchange returns the
    /// newer value and the loop retries from it. Adding the same handler twice subscribes it twice.
    /// </summary>
    public void AddResultHandler(EventHandler<ExportResultEventArgs> handler)
    {
        EventHandler<ExportResultEventArgs> current = Per2dFileExportResult;
        EventHandler<ExportResultEventArgs> previous;
        do
        {
            previous = current;
            var combined = (EventHandler<ExportResultEventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref Per2dFileExportResult, combined, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddResultHandler. Delegate.Remove drops the last occurrence of
    /// the handler, leaves the list unchanged if the handler is absent, and yields null when the
    /// last handler goes.
    /// </summary>
    public void RemoveResultHandler(EventHandler<ExportResultEventArgs> handler)
    {
        EventHandler<ExportResultEventArgs> current = Per2dFileExportResult;
        EventHandler<ExportResultEventArgs> previous;
        do
        {
            previous = current;
            var remaining = (EventHandler<ExportResultEventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref Per2dFileExportResult, remaining, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Compare-and-swap add for the completion handlers, built like AddResultHandler.
    /// </summary>
    public void AddFinishedHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = FileConstructionComplete;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            var combined = (EventHandler<EventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref FileConstructionComplete, combined, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Compare-and-swap remove for the completion handlers, built like RemoveResultHandler.
    /// </summary>
    public void RemoveFinishedHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = FileConstructionComplete;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            var remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref FileConstructionComplete, remaining, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Runs one full upload and returns the overall result. Steps inside the try turn exceptions
    /// into failed results; the session guard and the PrepareExport call sit before it, so their
    /// exceptions reach the caller. After the try, site support and CanExport are checked, then the
    /// packages are submitted; a null result from a step means carry on.
    /// </summary>
    public virtual PluginWeb_ExportResult ExecuteUpload(UploadSession session)
    {
        AppPaths.CleanupStaleSessions();
        ErrorLogger.GetInstance().Log(StringResolver.Decode(344069068), null, false, false);
        // Starts each run from a reset state, since several failure paths below return without
        // resetting.
        state.Reset();
        ArgumentGuard.ThrowIfNull(session, StringResolver.Decode(344140173), StringResolver.Decode(344140223));
        // PrepareExport runs synchronously on the UI context, and the export thread waits for it.
        uiSynchronizationContext.Send(new SendOrPostCallback(PrepareExport_OnThread), null);

        // The null-conditional operators keep this log line from throwing when parts of the upload
        // model are missing; missing IDs show as empty text.
        ErrorLogger.GetInstance().Log(string.Concat(new string[]
        {
            StringResolver.Decode(344077110),
            AuthenticationHelper.GetLoginPrefix(session?.GetSessionToken()) ?? StringResolver.Decode(344140269),
            StringResolver.Decode(344077089),
            session?.UploadModel?.Building?.BuildingID.ToString(),
            StringResolver.Decode(344077142),
            session?.UploadModel?.Building?.BuildingModelID.ToString(),
            StringResolver.Decode(344077126),
            session?.UploadModel?.DisplayName,
            StringResolver.Decode(344139802),
            _dbeNameSpace,
            StringResolver.Decode(344139791),
            _dbeAssemblyName
        }), null, false, false);

        try
        {
            // Non-null means a pre-check refused the upload (missing site data, drawing quota,
            // selection errors or log folder creation), and nothing has been built yet.
            PluginWeb_ExportResult result = Run3DExportTasks(session);
            if (result != null)
                return result;

            ErrorLogger.GetInstance().Log(StringResolver.Decode(344068824), null, false, false);
            // Both build steps return true on failure. The model is built first, so its packages
            // come ahead of the drawing packages in state.Items.
            bool modelFailed = ExportModel(session, uiSynchronizationContext);
            bool drawingsFailed = ExportDrawings(session);
            // Either failure ends the run with a generic translated message.
            if (modelFailed | drawingsFailed)
            {
                return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344139815)), string.Empty, false, string.Empty);
            }

            // Raised before validation, so handlers see the packages built but not yet checked.
            FileConstructionComplete?.Invoke(this, EventArgs.Empty);

            if (!ValidatePackages(session))
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344139895), null, false, true);
                return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate("UploadFailed"), string.Empty, false, string.Empty);
            }

            ErrorLogger.GetInstance().Log(StringResolver.Decode(344071303), null, false, false);
            // Sums the temp archives of all packages, in bytes. FileInfo.Length throws
            // FileNotFoundException if an archive is missing, and that falls to the general catch.
            long totalExportFileSize = state.Items.Sum(package => new FileInfo(package.TempArchivePath).Length);
            // The limit is Constants.BuildNumber, in bytes. The message shows both values in whole
            // MiB by integer division: for example, 157,286,400 bytes becomes 150.
            if (totalExportFileSize > Constants.BuildNumber)
            {
                throw new Constants.SizeLimitExceededException(SettingsCatalog.Translate(StringResolver.Decode(344071335), new object[] { totalExportFileSize / 1024L / 1024L, Constants.BuildNumber / 1024 / 1024 }));
            }
        }
        catch (ExportFailedException ex)
        {
            ErrorLogger.GetInstance().Log(ex.GetType()?.ToString() + StringResolver.Decode(344071037) + ex.Message, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, StringResolver.Decode(344139937) + ex.Message, state.Status, false, string.Empty);
        }
        catch (Constants.SizeLimitExceededException ex)
        {
            ErrorLogger.GetInstance().Log(ex.GetType()?.ToString() + StringResolver.Decode(344071037) + ex.Message, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344139937)) + ex.Message, state.Status, false, string.Empty);
        }
        catch (ProtectedTypeBinder.AuthenticationException ex)
        {
            // ProtectedTypeBinder raises this exception for one error code only; its class carries
            // no ErrorCode, so the code is the one IsHandledError maps to it.
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344071156) + StringResolver.Decode(344089488) + " Message: " + ex.Message, null, false, false);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, ex.Message, state.Status, false, string.Empty);
        }
        catch (ApiClient.ServiceFaultException ex)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344071156) + ex.ErrorCode + " Message: " + ex.Message, null, false, false);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344070677)), state.Status, false, string.Empty);
        }
        catch (OperationCanceledException ex)
        {
            // Cancellation comes from RunUnlessCancelled, EvaluateUnlessCancelled or the drawing
            // loop once IsDirty is set. The packages are disposed here, but the state is not reset
            // until the next run.
            ErrorLogger.GetInstance().Log("Export Canceled by User:" + ex.Message, null, false, false);
            // clean up delayed File Deletes, or file Closes
            state.Items.ForEach(x => x.Dispose());
            return PluginWeb_ExportResult_Cancel();
        }
        catch (Exception ex)
        {
            // Anything else ends as a generic failure, including the ArgumentException for an
            // unknown asset type in ExportModel and XML parse errors from stored geometry
            // selections.
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344070743) + ex.Message, null, false, false);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate("UploadFailed"), state.Status, false, string.Empty);
        }

        string exportResult;
        // Checked only after all packages are built and validated. Failure here resets the state,
        // since nothing will be submitted.
        if (!TryValidateMetadata(session, out exportResult))
        {
            PluginWeb_ExportResult failedResult = PluginWeb_ExportResult.Failed(ExportStatus.FAILED, exportResult, string.Empty, false, string.Empty);
            ResetState();
            return failedResult;
        }

        // SubmitFragments resets the state itself in its finally block.
        return SubmitFragments(session);
    }

    /// <summary>
    /// Returns true when the upload can go ahead; otherwise exportResult holds the reason, which
    /// ExecuteUpload returns as the failure message.
    /// </summary>
    private bool TryValidateMetadata(UploadSession session, out string exportResult)
    {
        exportResult = string.Empty;
        if (session.GetUploadHandle().IsBlocked())
        {
            exportResult = "The current site does not support metadata";
            ErrorLogger.GetInstance().Log(exportResult, null, false, false);
            return false;
        }

        // CanExport is the subclass hook, and the base version always allows the export.
        if (!CanExport(out exportResult))
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344143671) + exportResult, null, false, false);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the checker over every package and returns false if any result failed. An invalid
    /// result is reported to handlers only when one of its errors maps to an alternate message, and
    /// the first mapped error wins. Invalid results with no mapped error still fail validation but
    /// raise no event.
    /// </summary>
    private bool ValidateMetadata(List<ExportPackage> packageModel, ReportingValidator<ExportPackage> checker)
    {
        ArgumentGuard.ThrowIfNull(checker, StringResolver.Decode(344143686), StringResolver.Decode(344143734));
        var validateResults = ValidationExtensions.ValidateEach(checker, packageModel);

        foreach (var validationResult in validateResults)
        {
            if (validationResult.IsValid) continue;

            string alternateErrorMessage = null;
            foreach (var errors in validationResult.Errors)
            {
                if (ObjectFileUtilities.TryMatch(errors.ErrorMessage, ref alternateErrorMessage))
                    break;
            }

            if (!string.IsNullOrEmpty(alternateErrorMessage))
            {
                var validationResultString = PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                   "Validator error", string.Empty, false, string.Empty);
                // The second argument, which elsewhere is a file's ExternalID, here carries the
                // mapped message.
                RaiseResultReported(new ExportResultEventArgs(validationResultString, alternateErrorMessage));
            }
        }

        return !ValidationExtensions.HasFailures(validateResults);
    }

    /// <summary>
    /// Override to block the export with a message. Returning false makes ExecuteUpload fail with
    /// that message after all packages are built.
    /// </summary>
    protected virtual bool CanExport(out string message)
    {
        message = string.Empty;
        return true;
    }

    /// <summary>
    /// Builds the single package used when the session is synced: it points at the selected
    /// external ID, clears tag, notes, secondary archive name and drawing, and is marked external.
    /// It returns true on failure without raising a result event; on success it adds the package to
    /// state.Items.
    /// </summary>
    private bool ExportSyncedModel(UploadSession session, SynchronizationContext uiContext, ExportPackage package)
    {
        package.ViewKey = session.GetSelectedExternalId();
        package.Tag = null;
        package.Notes = string.Empty;
        package.SecondaryArchiveName = string.Empty;
        package.CurrentDrawing = null;
        package.SetExternal(true);

        // Only a full upload marks the package multi-sheet and runs the model-file hook.
        // Multi-sheet packages get a secondary archive upload in SubmitFragments.
        if (session.isFullUpload)
        {
            package.SetMultiSheet(true);
            RunUnlessCancelled(() => uiContext.Send(_ => OnModelFileStarted(package, session), null), state);
        }

        // Find returns null when no model file exists; AddSheetFile then falls back to the
        // PririLorFiles entry flagged as the model file.
        PluginWeb_File modelFile = session.UploadModel.Files.Find(FileAssetTypeProperty.IsModelFile);
        // A failed result while the cancel flag is set is not treated as a failure; the package is
        // added instead.
        if (EvaluateUnlessCancelled(() => AddSheetFile(package, session, modelFile), state) != null && !state.IsDirty)
        {
            return true;
        }

        state.Items.Add(package);
        return false;
    }

    /// <summary>
    /// Builds one package per file of the upload model and returns true as soon as one fails, after
    /// reporting the failure. It returns false without building anything when the session has no
    /// surroundings, and hands synced sessions to ExportSyncedModel.
    /// </summary>
    public virtual bool ExportModel(UploadSession session, SynchronizationContext uiContext)
    {
        PluginWeb_ExportResult result = null;
        // Every result in this method is reported under this ID: the ExternalID of the first
        // PririLorFiles entry flagged as the model file, not the ID of the file being exported. It
        // is null if no such entry exists.
        string modelExternalId = session.PririLorFiles.Find(file => file.ModelFile)?.ExternalID;

        if (!session.GetHasSurroundings())
            return false;

        if (session.GetIsSynced())
            return ExportSyncedModel(session, uiContext, new ExportPackage());

        // Packages are added in file order, so state.Items follows UploadModel.Files.
        foreach (PluginWeb_File file in session.UploadModel.Files)
        {
            // A cancel set between files stops the loop quietly, keeping the packages built so
            // far.
            if (state.IsDirty)
                break;

            var stripPackage = new ExportPackage();

            switch (file.FileAssetType)
            {
                case AssetType.Model:
                    stripPackage.SetMultiSheet(true);
                    // result is assigned inside the callback; because Send is synchronous, it is
                    // set by the time the next line reads it.
                    RunUnlessCancelled(() => uiContext.Send(_ => result = ExportModelFile(stripPackage, session, file), null), state);
                    if (result != null)
                    {
                        RaiseResultReported(new ExportResultEventArgs(result, modelExternalId));
                        return true;
                    }

                    RunUnlessCancelled(() => uiContext.Send(_ => OnModelFileStarted(stripPackage, session), null), state);

                    // The part and IFC hooks run only when the session is not synced; synced
                    // sessions returned earlier through ExportSyncedModel.
                    if (!session.GetIsSynced())
                    {
                        RunUnlessCancelled(() => uiContext.Send(_ => OnModelPartStarted(stripPackage, session), null), state);
                        RunUnlessCancelled(() => uiContext.Send(_ => OnModelPartCompleted(stripPackage, session), null), state);
                        RunUnlessCancelled(() => uiContext.Send(_ => OnIfcFileStarted(stripPackage, session), null), state);
                    }

                    // This success is reported before the metadata file is added, so a later
                    // AddSheetFile failure is reported again under the same ID.
                    result = PluginWeb_ExportResult.Success(state.Status, false, string.Empty);
                    RaiseResultReported(new ExportResultEventArgs(result, modelExternalId));
                    break;
                case AssetType.IFC:
                    stripPackage.SetMultiSheet(false);
                    RunUnlessCancelled(() => uiContext.Send(_ => result = ExportIfcFile(stripPackage, session, file), null), state);
                    if (result != null)
                    {
                        RaiseResultReported(new ExportResultEventArgs(result, modelExternalId));
                        return true;
                    }

                    break;
                default:
                    // A file that is neither a model nor an IFC aborts the whole upload;
                    // ExecuteUpload's general catch turns this into a generic failure.
                    throw new ArgumentException(string.Format("UploadFile {0} is not an 3d export file type, exists {1}", file.Name, file.FileAssetType));
            }

            // The result from the switch is overwritten here, so from this point it reflects only
            // the metadata step.
            result = EvaluateUnlessCancelled(() => AddSheetFile(stripPackage, session, file), state);
            if (result != null && !state.IsDirty)
            {
                RaiseResultReported(new ExportResultEventArgs(result, modelExternalId));
                return true;
            }

            state.Items.Add(stripPackage);
        }

        return false;
    }

    /// <summary>
    /// Checks the cancel flag before the action, not during it; a cancel set while the action runs
    /// is seen at the next check. The exception is caught in ExecuteUpload, which disposes the
    /// packages and returns the cancel result.
    /// </summary>
    private static void RunUnlessCancelled(Action action, ScanSession session)
    {
        if (session.IsDirty)
            throw new OperationCanceledException(StringResolver.Decode(344143417));

        action();
    }

    /// <summary>
    /// Same check as RunUnlessCancelled, for actions that return a result.
    /// </summary>
    private static PluginWeb_ExportResult EvaluateUnlessCancelled(Func<PluginWeb_ExportResult> action, ScanSession session)
    {
        if (session.IsDirty)
            throw new OperationCanceledException(StringResolver.Decode(344143417));

        return action();
    }

    /// <summary>
    /// Cancellation is reported with status FAILED and a translated message, not with a status of
    /// its own.
    /// </summary>
    private static PluginWeb_ExportResult PluginWeb_ExportResult_Cancel()
    {
        return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344143446)), string.Empty, false, string.Empty);
    }

    /// <summary>
    /// Builds one package per drawing file and returns true if any failed. Unlike ExportModel, it
    /// keeps going after a failed drawing, and it reports each failure and each success under that
    /// drawing's own ExternalID. Drawings are skipped entirely when the upload model is dirty, but
    /// the geometry check below still runs.
    /// </summary>
    private bool ExportDrawings(UploadSession session)
    {
        PluginWeb_ExportResult result = null;
        bool failed = false;

        // Must run before the check at the end, which asks the user about stored selections.
        PopulatePreviousGeometryViews(session);

        if (!session.UploadModel.GetIsDirty())
        {
            if (session.DrawingPackage.Files.Count > 0)
            {
                foreach (PluginWeb_File file in session.DrawingPackage.Files)
                {
                    // The cancel flag is checked once per drawing, before that drawing's hooks
                    // run.
                    if (state.IsDirty)
                        throw new OperationCanceledException(StringResolver.Decode(344143417));

                    var currentPackage = new ExportPackage();
                    // Send is synchronous, so result is set before it is read. It is reassigned
                    // for each file, so one drawing's failure does not carry into the next.
                    uiSynchronizationContext.Send(_ => result = ExportDrawingFile(currentPackage, session, file), null);

                    if (result != null)
                    {
                        RaiseResultReported(new ExportResultEventArgs(result, file.ExternalID));
                        failed = true;
                    }
                    else
                    {
                        uiSynchronizationContext.Send(_ => OnDrawingFileStarted(currentPackage, session, file), null);
                        result = AddSheetFile(currentPackage, session, file);
                        if (result != null)
                        {
                            RaiseResultReported(new ExportResultEventArgs(result, file.ExternalID));
                            failed = true;
                        }
                        else
                        {
                            // Only drawings that pass both steps become packages.
                            state.Items.Add(currentPackage);
                            RaiseResultReported(new ExportResultEventArgs(PluginWeb_ExportResult.Success(string.Empty, false, string.Empty), file.ExternalID));
                        }
                    }
                }
            }
        }

        // Runs even when drawings failed. A declined dialog returns true with a REFILL_OPTIONS
        // result reported under an empty file ID.
        result = CheckPreviousGeometrySelections();
        if (result != null)
        {
            RaiseResultReported(new ExportResultEventArgs(result, string.Empty));
            return true;
        }

        return failed;
    }

    /// <summary>
    /// Two passes in a fixed order. The file validator runs on the bare packages; then metadata is
    /// filled in and the packages exported; then the project validator runs on the result. False at
    /// either stage stops the upload.
    /// </summary>
    private bool ValidatePackages(UploadSession session)
    {
        if (!ValidateMetadata(state.Items, new ModelFileValidator(session.isFullUpload)))
        {
            ErrorLogger.GetInstance().Log("Validate metadata failed with FileNameValidator", null, false, true);
            ErrorLogger.GetInstance().Log("Validate metadata failed with FileNameValidator", null, false, true);
            return false;
        }

        PopulateMetadata(session);
        if (!ValidateMetadata(state.Items, new ProjectFileValidator()))
        {
            ErrorLogger.GetInstance().Log("Validate metadata failed with AreaNameValidator", null, false, true);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Copies model-level values from the session into every package, attaches the request context
    /// rendered for the package's file, and exports the package with the exporter's settings. This
    /// runs before the size check and SubmitFragments read each package's TempArchivePath.
    /// </summary>
    private void PopulateMetadata(UploadSession session)
    {
        foreach (ExportPackage package in state.Items)
        {
            package.ProjectName = session.UploadModel.DisplayName;
            package.ExtraElements.AddRange(session.UploadModel.GetXmlElements());
            package.ProjectKey = session.UploadModel.Building.ExternalID;
            package.BaseOrigin = session.UploadModel.Origin;
            package.Angle = session.UploadModel.Scale;
            package.Location = session.UploadModel.Offset;
            package.Levels = session.Levels;
            // The lookup uses the package's ViewKey, which ExportSyncedModel sets to the selected
            // external ID.
            PluginWeb_File file = session.FindFileByGuid(package.ViewKey);
            package.Tag = session.GetRequestContext().ToXmlString(package.Comment, file);
            package.Export(_exportCADProgram, _dbeAssemblyName, _dbeNameSpace, _dbeAssemblyResourceNamespace);
        }
    }

    /// <summary>
    /// Server-side checks before anything is built; returns null to continue or a failed result to
    /// stop. The order is: site data present, drawing quota, and then, only when PririLorSettings
    /// exist, an optional server file listing, selection validation and the upload log folder.
    /// </summary>
    private PluginWeb_ExportResult Run3DExportTasks(UploadSession session)
    {
        if (session.GetSiteRestrictions() == null)
        {
            ErrorLogger.GetInstance().Log(string.Concat(StringResolver.Decode(344143127), Environment.NewLine, StringResolver.Decode(344143114)), null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344068690)), state.Status, false, string.Empty);
        }

        string restrictionMessage;
        // True means over quota, with the message ready for the user.
        if (DoSiteRestrictions_OnThread(session, out restrictionMessage))
        {
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, restrictionMessage, state.Status, false, string.Empty);
        }

        if (session.PririLorSettings != null)
        {
            if (session.PririLorSettings.UploadAllHiddden)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344068678), null, false, false);
                // Replaces the user's file selection with the server's listing for all drawing
                // files, before that selection is validated.
                session.PririLorFiles = CreateAutoLoggerPackage(session);
            }

            ErrorLogger.GetInstance().Log(StringResolver.Decode(344068716), null, false, false);
            // A null validation result counts as valid.
            ValidationResult validConnection = ValidatePackageSelections(session, new List<string>());
            if (validConnection != null)
            {
                // Each per-file error is reported under its file GUID. The run then fails with the
                // overall error, or with a generic translated one when the overall error is empty.
                if (validConnection.fileGUIDToError.Any())
                {
                    foreach (KeyValueStringString fileError in validConnection.fileGUIDToError)
                    {
                        RaiseResultReported(new ExportResultEventArgs(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, fileError.Value, string.Empty, false, string.Empty), fileError.Key));
                    }

                    return PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                        string.IsNullOrEmpty(validConnection.overAllError) ? SettingsCatalog.Translate("UploadFailed") : validConnection.overAllError, state.Status,
                        false, string.Empty);
                }

                if (!string.IsNullOrEmpty(validConnection.overAllError))
                {
                    return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, validConnection.overAllError, state.Status, false, string.Empty);
                }
            }

            // On success the returned folder ID is stored as the selected level, so a later call
            // with the same session skips this block.
            if (session.PririLorSettings.ShowUploadLogTextBox && !session.GetSelectedLevelId().HasValue)
            {
                Tuple<int?, string> writeLogResults = WriteUploadLog(session, session.GetSourcePath());
                if (writeLogResults.Item2 != null)
                {
                    return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, writeLogResults.Item2, state.Status, false, string.Empty);
                }

                session.SetSelectedLevelId(writeLogResults.Item1);
            }
        }

        return null;
    }

    /// <summary>
    /// Reads every package's archive into memory and deletes the temp file, sends secondary
    /// archives for the packages that need them, then uploads all fragments in one call. Service
    /// errors are mapped to a status and message, and any other exception gives CONNECTION_ERROR.
    /// The state is reset however the method ends.
    /// </summary>
    public virtual PluginWeb_ExportResult SubmitFragments(UploadSession session)
    {
        try
        {
            ErrorLogger.GetInstance().Log("Opening connections to upload 3d activities logs", null, false, false);

            var lFileDataList = new List<FragmentInfo>();

            int sumWeb3DPayload = 0;

            foreach (ExportPackage fileMeta in state.Items)
            {
                // The whole archive is held in memory. The temp file is deleted right after, and a
                // failed delete is ignored.
                byte[] fileData = File.ReadAllBytes(fileMeta.TempArchivePath);
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344070866) + (fileData.Length / 1024).ToString() + "kb", null, false, false);

                try
                {
                    string path = fileMeta.TempArchivePath;
                    File.Delete(path);
                }
                catch (Exception)
                {
                }

                sumWeb3DPayload += fileData.Length;
                // A package may carry at most one linked item. Two or more throw, and the outer
                // catch reports that as a communication failure.
                if (fileMeta.Items.Count(x => x.IsLinked) > 1)
                    throw new Exception("Content data from one 2d mapping to two 3d files is not allowed. Offending 2d file: " + fileMeta.ViewKey);

                // Bounding volume, polygon and room counts are sent only for packages that have
                // dimensioned or attributed items or are marked external; others carry just the
                // data, ID, selection and drawing.
                bool upload = fileMeta.Items.Exists(x => x is DimensionedItem) || fileMeta.Items.Exists(x => x is AttributedItem) || fileMeta.GetExternal();
                var fileInfo = new FragmentInfo()
                {
                    BoundingVolume = upload ? fileMeta.Description : null,
                    FileData = fileData,
                    FileID = fileMeta.ViewKey,
                    GeometrySelection = fileMeta.Tag,
                    Drawing = fileMeta.CurrentDrawing,
                };

                // Exactly one entry is added per package, in order, so lFileDataList[i] and
                // state.Items[i] describe the same package in the loop below.
                lFileDataList.Add(fileInfo);
                if (upload)
                {
                    fileInfo.PolygonCount = fileMeta.Sequence;
                    fileInfo.GrossPolygonCount = fileMeta.Generation;
                    fileInfo.RoomCount = fileMeta.Revision;
                    // Synced sessions mark every fragment that carries counts as a main file.
                    fileInfo.IsMainFile = fileMeta.GetMultiSheet() || session.GetIsSynced();
                }
            }

            TextPreset preset = session.GetUploadHandle().PrimaryFormat();
            var archiveUploader = new TimedSession(preset.GetNote(), 20);
            var uploadFileResult = string.Empty;
            ExportStatus Web3dFinalResult = ExportStatus.SUCCESS;

            string sessionToken = session.GetSessionToken();
            CADServiceCommandsCADProgramEnum exportProgram = _exportCADProgram;
            preset = session.GetUploadHandle().PrimaryFormat();
            ProtectedTypeBinder drvTransact = new TimedCadCommand(sessionToken, exportProgram, preset.GetCode(), 20);
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344070427) + (sumWeb3DPayload / 1024).ToString() + "kb", null, false, false);

            try
            {
                // Ping runs first, so a failure there is mapped by the catches below before any
                // archive is sent.
                drvTransact.Ping();

                // Counts the packages that need a secondary archive: those with a linked item or
                // marked multi-sheet. The server returns that many names, which are used as
                // payload GUIDs in order.
                var countResult = state.Items.Count(x => x.Items.Any(y => y.IsLinked) || x.GetMultiSheet());
                List<string> hashes = drvTransact.GetLevelNames(countResult, session.GetWorkspace().ID);

                var hashesForDataStorage = 0;

                // Walks fragments and packages together by index. Example: packages A
                // (multi-sheet), B (plain) and C (linked) give a count of 2; A takes hashes[0], B
                // takes none and C takes hashes[1]. If fewer names come back, indexing throws and
                // the general catch reports a communication failure.
                for (int i = 0; i < lFileDataList.Count; ++i)
                {
                    FragmentInfo retrieveWeb3DResult = lFileDataList[i];

                    ExportPackage forAssignemnt = state.Items[i];
                    if (forAssignemnt.Items.Any(x => x.IsLinked) || forAssignemnt.GetMultiSheet())
                    {
                        string archivePath = Path.Combine(forAssignemnt.OutputDirectory, forAssignemnt.SecondaryArchiveName);
                        string payloadGuid = hashes[hashesForDataStorage];
                        byte[] archiveData = File.ReadAllBytes(archivePath);
                        // The key sent with the archive is computed from its bytes.
                        string archiveToken = KeyHasher.ComputeKey(archiveData);
                        archiveUploader.UploadArchive(archiveData, Path.GetFileName(archivePath), payloadGuid, archiveToken);
                        retrieveWeb3DResult.PayloadGuid = payloadGuid;
                        hashesForDataStorage++;
                    }
                }

                var messageDescription = new List<string>();
                string uploadComment = StringResolver.Decode(344143226);

                // One call sends all fragments along with the model's building IDs, file and
                // display names, external ID and the session levels.
                drvTransact.UploadFragments(session.Levels, lFileDataList.ToList(), messageDescription, session.UploadModel.Building.BuildingID, session.UploadModel.Building.BuildingModelID, session.UploadModel.GetIsDirty(), session.UploadModel.FileName, session.UploadModel.DisplayName, session.UploadModel.Building.ExternalID, uploadComment);
            }
            catch (SecondMatchException ex)
            {
                uploadFileResult = SettingsCatalog.Translate(StringResolver.Decode(344143269));
                Web3dFinalResult = ExportStatus.FAILED;
                ErrorLogger.GetInstance().Log(uploadFileResult + " Message: " + ex.Message, null, false, false);
            }
            catch (ProtectedTypeBinder.ServiceFaultException ex)
            {
                uploadFileResult = SettingsCatalog.Translate(StringResolver.Decode(344143348));
                Web3dFinalResult = ExportStatus.SERVER_REJECTED_AUTHENTICATION;
                ErrorLogger.GetInstance().Log(uploadFileResult + " Message: " + ex.Message, null, false, false);
            }
            catch (ProtectedTypeBinder.RequestFaultException ex)
            {
                uploadFileResult = SettingsCatalog.Translate(StringResolver.Decode(344143269));
                Web3dFinalResult = ExportStatus.FAILED;
                ErrorLogger.GetInstance().Log(uploadFileResult + " Message: " + ex.Message, null, false, false);
            }
            catch (ProtectedTypeBinder.AuthenticationException ex)
            {
                uploadFileResult = StringResolver.Decode(344070557) + ex.Message;
                Web3dFinalResult = ExportStatus.FAILED;
                ErrorLogger.GetInstance().Log(uploadFileResult + " Message: " + ex.Message, null, false, false);
            }
            catch (ApiClient.ApiTransportException ex)
            {
                uploadFileResult = SettingsCatalog.Translate(StringResolver.Decode(344080315));
                Web3dFinalResult = ExportStatus.CONNECTION_ERROR;
                ErrorLogger.GetInstance().Log(uploadFileResult + " Message: " + ex.Message, null, false, false);
            }
            catch (ApiClient.ApiTimeoutException ex)
            {
                uploadFileResult = SettingsCatalog.Translate("UploadFailedToCommunicate");
                Web3dFinalResult = ExportStatus.CONNECTION_ERROR;
                ErrorLogger.GetInstance().Log(uploadFileResult + " Message: " + ex.Message, null, false, false);
            }
            catch (ApiClient.ServiceFaultException ex)
            {
                uploadFileResult = SettingsCatalog.Translate(StringResolver.Decode(344142859));
                Web3dFinalResult = ExportStatus.FAILED;
                ErrorLogger.GetInstance().Log(uploadFileResult + " Message: " + ex.Message, null, false, false);
            }
            catch (Exception ex)
            {
                uploadFileResult = SettingsCatalog.Translate("UploadFailedToCommunicate");
                Web3dFinalResult = ExportStatus.CONNECTION_ERROR;
                ErrorLogger.GetInstance().Log(uploadFileResult + " Message: " + ex.ToString(), null, false, false);
            }

            ErrorLogger.GetInstance().Log("Files done uploading", null, false, false);

            if (Web3dFinalResult != ExportStatus.SUCCESS)
            {
                return PluginWeb_ExportResult.Failed(Web3dFinalResult, uploadFileResult, string.Empty, false, string.Empty);
            }

            return PluginWeb_ExportResult.Success(string.Empty, false, string.Empty);
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(ex.GetType().ToString() + StringResolver.Decode(344071037) + ex.Message, null, false, false);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.CONNECTION_ERROR,
                SettingsCatalog.Translate("UploadFailedToCommunicate"), string.Empty,
                false, string.Empty);
        }
        finally
        {
            // Runs on every exit, so packages never carry into the next upload.
            ResetState();
        }
    }

    /// <summary>
    /// Public so callers can reset the shared state outside an upload.
    /// </summary>
    public void ResetState()
    {
        state.Reset();
    }

    /// <summary>
    /// Writes the metadata file for a package and returns null. It returns a failed result when the
    /// file's ExternalID is not in PririLorFiles. A null file selects the model file entry, and
    /// Single throws if more than one entry matches.
    /// </summary>
    private PluginWeb_ExportResult AddSheetFile(ExportPackage package, UploadSession session, PluginWeb_File file)
    {
        if (file == null ? session.PririLorFiles.Exists(x => x.ModelFile) : session.PririLorFiles.Exists(x => x.ExternalID == file.ExternalID))
        {
            PririLorFile fileFound = file != null
                ? session.PririLorFiles.Single(x => x.ExternalID == file.ExternalID)
                : session.PririLorFiles.Single(x => x.ModelFile);
            AddSheetFile_OnThread(package, session, fileFound);
        }
        else
        {
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                SettingsCatalog.Translate("AreaFileIdNotFound"), state.Status,
                false, string.Empty);
        }

        return null;
    }

    /// <summary>
    /// Writes the package's metadata XML into its output directory under a fixed name and records
    /// that file in package.Items. Only properties with a master definition are written, each as
    /// its master ID and value. A second call for the same output directory overwrites the file.
    /// </summary>
    private static void AddSheetFile_OnThread(ExportPackage package, UploadSession session, PririLorFile boxSettings)
    {
        var allFilteredProperties = boxSettings.Properties.Where(x => BoxPropertyExtensions.HasMasterDefinition(x));

        var metaData = new BoxUploadMetaData
        {
            Filename = boxSettings.Name,
            FolderID = boxSettings.FolderID,
            MasterID = boxSettings.MasterID,
            AreaFileID = boxSettings.AreaFileID,
            Properties = allFilteredProperties.Select(item => new KeyValueIntString { Key = item.PropertyDefinitionMasterID, Value = item.DummyString }).ToList(),
            StatusCodeID = boxSettings.SelectedStatusID,
            DbePdfFilePath = package.Notes,
            UploadLogID = session.GetSelectedLevelId(),
            SelectedPackageID = session.GetActiveLevelId()
        };

        string metadataFileName = StringResolver.Decode(344066586);
        string metadataPath = Path.Combine(package.OutputDirectory, metadataFileName);

        XElement xml = new XmlObjectMapper().ToElement(metaData, metadataFileName);
        XDocument xmlDocumengt = new XDocument();
        xmlDocumengt.Add(xml);
        xmlDocumengt.Save(metadataPath);

        package.Items.Add(new ConstantNameDescriptor(metadataFileName));
    }

    /// <summary>
    /// Client for drawing export settings, built from the session token, the exporter's program and
    /// the primary format code of the upload handle.
    /// </summary>
    public CadServiceClient CreateExportClient(UploadSession session)
    {
        TextPreset preset = session.GetUploadHandle().PrimaryFormat();
        return new CadServiceClient(session.GetSessionToken(), _exportCADProgram, preset.GetCode(), null);
    }

    /// <summary>
    /// Client for selection checks and file listing, tied to the session's project and the primary
    /// format title.
    /// </summary>
    public TypeNameBinder CreateValidationClient(UploadSession session)
    {
        TextPreset preset = session.GetUploadHandle().PrimaryFormat();
        return new TypeNameBinder(session.GetSessionToken(), session.PririLorSettings.ProjectID, preset.GetTitle(), CadProgramEnumExtensions.ToProgramEnum(_exportCADProgram));
    }

    /// <summary>
    /// Logs the result, then calls each subscribed handler synchronously on the current thread, so
    /// a slow handler delays the export.
    /// </summary>
    protected void RaiseResultReported(ExportResultEventArgs e)
    {
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344142997), e.GetResult().FileID, e.GetResult().Status, e.GetResult().Message), null, false, true);
        Per2dFileExportResult(this, e);
    }

    /// <summary>
    /// Event-handler form of SetCancelled(true). The run notices it at its next cancel check, not
    /// immediately.
    /// </summary>
    public void OnCancelRequested(object sender, EventArgs e)
    {
        state.IsDirty = true;
    }

    /// <summary>
    /// Counts the drawings this upload adds to the site: files whose ExternalID is not already
    /// shared count as new. Example: 10 drawing files with 3 shared entries give 7 new and 3
    /// counted.
    /// </summary>
    private static bool DoSiteRestrictions_OnThread(UploadSession session, out string message)
    {
        SiteRestrictions restrictions = session.GetSiteRestrictions();

        int totalProposedDrawings = session.DrawingPackage.Files.Select(file => file.ExternalID).ToList()
            .Count(externalId => !session.DrawingPackage.GetSharedFiles().ContainsKey(externalId));
        int sharedDrawings = session.DrawingPackage.GetSharedFiles().Count;

        return ExceedsDrawingQuota(restrictions, totalProposedDrawings, sharedDrawings, out message);
    }

    /// <summary>
    /// The drawing quota that the upload and the box export share: true, with the refusal listing
    /// the limit, the drawings used, those already on the server (when any) and the new ones, when
    /// the new drawings would take the site past MaxDrawings (zero or less means no limit).
    /// </summary>
    internal static bool ExceedsDrawingQuota(SiteRestrictions restrictions, int newDrawings, int countedDrawings, out string message)
    {
        message = string.Empty;
        // Example: MaxDrawings 100 and UsedDrawings 95 with 6 new gives 100 < 101, so the quota is
        // exceeded; 5 new gives 100 < 100, which is false. Already-shared drawings appear only in
        // the message and do not count toward the limit.
        if (restrictions.MaxDrawings > 0 && restrictions.MaxDrawings < newDrawings + restrictions.UsedDrawings)
        {
            message = StringResolver.Decode(344069414)
                + string.Format(StringResolver.Decode(344143040), Environment.NewLine, restrictions.MaxDrawings)
                + string.Format(StringResolver.Decode(344143074), Environment.NewLine, restrictions.UsedDrawings)
                + (countedDrawings > 0 ? string.Format(StringResolver.Decode(344142606), Environment.NewLine, countedDrawings) : string.Empty)
                + string.Format(StringResolver.Decode(344142662), Environment.NewLine, newDrawings);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Finds a marker in the selection string, parses everything from the marker to the end as XML,
    /// and returns one attribute of the root. It returns null if the marker or the attribute is
    /// missing, and text after the marker that is not well-formed XML makes XDocument.Parse throw.
    /// </summary>
    private static string ExtractExternalIdFromSelectionString(string selection)
    {
        int start = selection.IndexOf(StringResolver.Decode(344065165));
        if (start >= 0)
        {
            XDocument document = XDocument.Parse(selection.Substring(start));
            if (document.Root.Attribute(StringResolver.Decode(344065123)) != null)
            {
                return document.Root.Attribute(StringResolver.Decode(344065123)).Value;
            }

            return null;
        }

        return null;
    }

    /// <summary>
    /// Only when the drawing package has views, this fetches the server's stored settings for the
    /// building model and records, for each drawing ExternalID, the external ID its sheet or view
    /// selection points to. Sheets are read before views.
    /// </summary>
    private void PopulatePreviousGeometryViews(UploadSession session)
    {
        if (session.DrawingPackage.HasViews())
        {
            DrawingExportSettings settings = CreateExportClient(session).GetDrawingExportSettings(session.UploadModel.Building.BuildingID, session.UploadModel.Building.BuildingModelID);
            foreach (ViewFragment viewWithoutGeometry in settings.Sheets.Concat(settings.Views))
            {
                string externalIdSelectionString = ExtractExternalIdFromSelectionString(viewWithoutGeometry.GeometrySelection);
                // Selections without the marker are skipped.
                if (externalIdSelectionString == null) continue;
                state.Metadata.Add(viewWithoutGeometry.DrawingExternalID, externalIdSelectionString);
            }
        }
    }

    /// <summary>
    /// Asks the user only when state.Values is not empty, listing its values. OK continues the
    /// upload, and any other answer returns REFILL_OPTIONS. Returns null when there is nothing to
    /// ask or the user agrees.
    /// </summary>
    private PluginWeb_ExportResult CheckPreviousGeometrySelections()
    {
        if (state.Values.Count > 0)
        {
            string fileList = string.Empty;
            if (state.Values.Count == 1)
            {
                fileList = @"the following content" + state.Values.Values.First() + "previously stored in Calbedex Manage.";
            }
            else if (state.Values.Count > 1)
            {
                fileList = @"the following contents" + string.Join(", ", state.Values.Values) + @"previously stored in Calbedex Manage.";
            }

            MessageBoxResult dialogResult = MessageBox.Show(fileList + Environment.NewLine + "Would you like to select new content?", "Mismatched model content", MessageBoxButton.OKCancel);
            if (dialogResult != MessageBoxResult.OK)
            {
                return PluginWeb_ExportResult.Failed(ExportStatus.REFILL_OPTIONS, SettingsCatalog.Translate("RestartUploader"), null, false, string.Empty);
            }
        }

        return null;
    }

    private ValidationResult ValidatePackageSelections(UploadSession session, List<string> failedFiles)
    {
        TypeNameBinder client = CreateValidationClient(session);
        return client.ValidateSelectionWithLimit(session.PririLorFiles, failedFiles, session.UploadModel.Building.BuildingBaseID, false);
    }

    /// <summary>
    /// Pairs each drawing's ExternalID with the name chosen by the request context's
    /// NameFormatIndex, then asks the server for the matching file entries, which become the
    /// session's selection.
    /// </summary>
    private List<PririLorFile> CreateAutoLoggerPackage(UploadSession session)
    {
        List<KeyValueStringString> fileExternalIDsGuids = new List<KeyValueStringString>();
        foreach (PluginWeb_File package in session.DrawingPackage.Files)
        {
            fileExternalIDsGuids.Add(new KeyValueStringString { Key = package.ExternalID, Value = GetFilename(package.FileName, package.SheetNumber, session.GetRequestContext().NameFormatIndex) });
        }

        TypeNameBinder client = CreateValidationClient(session);
        string servicePath = TextUtilities.GetBaseFileName(session.UploadModel.DisplayName);
        return client.ListFiles(fileExternalIDsGuids, session.GetHasSurroundings(), servicePath, session.UploadModel.Building.BuildingModelID, session.UploadModel.Building.BuildingBaseID);
    }

    /// <summary>
    /// Returns the created folder ID with a null message, or a null ID with a message on failure;
    /// the caller tests the message, not the ID. Authentication failures include the exception
    /// message, and other failures use a fixed one.
    /// </summary>
    private static Tuple<int?, string> WriteUploadLog(UploadSession session, string logComment)
    {
        try
        {
            TextPreset preset = session.GetUploadHandle().PrimaryFormat();
            var logger = new TypeNameBinder(session.GetSessionToken(), session.PririLorSettings.ProjectID, preset.GetTitle(), CADProgramEnum.Revit);
            return new Tuple<int?, string>(logger.CreateFolder(logComment), null);
        }
        catch (Exception ex)
        {
            var logMessage = ex is TypeNameBinder.AuthenticationException || ex is TypeNameBinder.AuthException
                ? StringResolver.Decode(344090030) + ex.Message
                : StringResolver.Decode(344090100);
            ErrorLogger.GetInstance().Log(ex.GetType().ToString() + StringResolver.Decode(344071037) + ex.Message, null, false, false);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, false, false);
            return new Tuple<int?, string>(default(int?), logMessage);
        }
    }

    /// <summary>
    /// Picks the display name from NameFormatIndex: 0 gives the file name, 1 the sheet number, 2
    /// the sheet number then the file name, and 3 the file name then the sheet number, both joined
    /// by the same separator. A null sheet number or any other index gives the file name. Example:
    /// sheet "A101" and file "Plan" with index 1 give "A101".
    /// </summary>
    private static string GetFilename(string fileName, string sheetNumber, int NameFormatIndex)
    {
        string name = sheetNumber;
        if (name == null)
            return fileName;

        switch (NameFormatIndex)
        {
            case 0:
                return fileName;
            case 1:
                return sheetNumber;
            case 2:
                return sheetNumber + StringResolver.Decode(344077228) + fileName;
            case 3:
                return fileName + StringResolver.Decode(344077228) + sheetNumber;
        }

        return fileName;
    }

    /// <summary>
    /// Unlike OnCancelRequested, this can also clear the flag.
    /// </summary>
    public void SetCancelled(bool cancelled)
    {
        state.IsDirty = cancelled;
    }

    /// <summary>
    /// Has the SendOrPostCallback signature so that PrepareExport can be passed to Send; the
    /// argument is ignored.
    /// </summary>
    private void PrepareExport_OnThread(object input)
    {
        PrepareExport();
    }
}
