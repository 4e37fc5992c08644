/*
 * Runs one upload of a CAD model to the server and reports the result for each file. Export first
 * resets the shared session and checks the upload session: site restrictions, the drawing limit, a
 * server check of the box files and an optional upload log. It then exports the model or IFC files
 * and the views through abstract hooks, which run synchronously on the SynchronizationContext
 * captured at construction. Each exported item becomes a FilesInExport with a box metadata XML
 * file in session.MetadataFiles. Those files are validated, filled with model data, checked
 * against the size limit, and then read, deleted and sent by ExportFilesToServer. Per-file
 * outcomes go to ResultReady subscribers, and a cancel flag on the session is checked before each
 * step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using FluentValidation.Results;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using ValidationResult = FluentValidation.Results.ValidationResult;

internal abstract partial class CadExportBase
{
    /// <summary>
    /// Program identifier sent to the server-side helpers (FileUploader, BuildingService, and
    /// converted for FmSession) and written into property files by SavePropertyFilesAs.
    /// </summary>
    private readonly CADServiceCommandsCADProgramEnum CadProgramOnUploadServer;
    /// <summary>
    /// Logged at the start of Export and passed to SavePropertyFilesAs together with the plugin
    /// version and model name.
    /// </summary>
    private readonly string CurrentModelVersion;
    private readonly string CurrentPluginVersion;
    /// <summary>
    /// May be null, because the constructor parameter defaults to null; it is passed unchanged to
    /// SavePropertyFilesAs.
    /// </summary>
    private readonly string CurrentModelName;
    /// <summary>
    /// Per-export state shared by every step: collected MetadataFiles, the CancelUpload flag,
    /// DrawingSelections, ExportWarnings and PluginSessionID. Export clears it at the start and
    /// ReleaseSession clears it after the upload or after a late failure.
    /// </summary>
    protected readonly UploadParameter session;
    /// <summary>
    /// Backing delegate for the result event; ReportResult invokes it for every per-file outcome.
    /// </summary>
    private EventHandler<ExportResultEventArgs> _ResultReady;
    /// <summary>
    /// Raised once per Export, after files and views exported without failure and before metadata
    /// validation.
    /// </summary>
    private EventHandler<EventArgs> _Prepared;
    /// <summary>
    /// Every call to an abstract hook goes through Send on this context, so the object has to be
    /// constructed on the thread whose context should run those hooks; Export calls Send on it
    /// without a null check.
    /// </summary>
    private readonly SynchronizationContext _synchronizationContext;

    /// <summary>
    /// Called once per Export on the captured context, after the session reset and the null check
    /// of the upload session, before any validation.
    /// </summary>
    public abstract void OnStarted();

    /// <summary>
    /// A null return means success. A non-null result is reported under the model box file's
    /// external ID and ends UploadBoxFiles with failure.
    /// </summary>
    public abstract PluginWeb_ExportResult ExportMainModel(FilesInExport file, UploadSession uploadSession, PluginWeb_File webFile);

    /// <summary>
    /// Same contract as ExportMainModel: null continues to AttachBoxMetadata, and a non-null result
    /// is reported and stops the file loop.
    /// </summary>
    public abstract PluginWeb_ExportResult ExportIfc(FilesInExport file, UploadSession uploadSession, PluginWeb_File webFile);

    /// <summary>
    /// Runs after ExportMainModel succeeds. For a locked model it runs only in public view, before
    /// box metadata is attached.
    /// </summary>
    public abstract void BeginFile(FilesInExport file, UploadSession uploadSession);

    /// <summary>
    /// First of three model-file steps, which always run in the order Prepare, Complete, Finish and
    /// only for a model that is not locked.
    /// </summary>
    public abstract void PrepareModelFile(FilesInExport file, UploadSession uploadSession);

    public abstract void CompleteModelFile(FilesInExport file, UploadSession uploadSession);

    public abstract void FinishModelFile(FilesInExport file, UploadSession uploadSession);

    /// <summary>
    /// Export a designated view.
    /// Returns null if successful, otherwise the failed result.
    /// </summary>
    public abstract PluginWeb_ExportResult ExportView(FilesInExport file, UploadSession uploadSession, PluginWeb_File webFile);

    /// <summary>
    /// Called only after ExportView returned null. It runs on the captured context before
    /// AttachBoxMetadata reads the same file object.
    /// </summary>
    public abstract void ApplyFileResult(FilesInExport file, UploadSession uploadSession, PluginWeb_File webFile);

    protected CadExportBase(
        CADServiceCommandsCADProgramEnum cadProgramOnServer,
        string pluginVersion,
        string modelVersion,
        string modelName = null)
    {
        this.CadProgramOnUploadServer = cadProgramOnServer;
        this.CurrentPluginVersion = pluginVersion;
        this.CurrentModelVersion = modelVersion;
        this.CurrentModelName = modelName;
        this.session = new UploadParameter();
        // Captured here rather than at Export time, so hooks run on the constructing thread's
        // context even when Export is called from a worker thread.
        this._synchronizationContext = SynchronizationContext.Current;
    }

    /// <summary>
    /// Adds a handler without a lock. It reads the current delegate, builds a combined one and
    /// swaps it in with CompareExchange only if the field still holds what was read. If another
    /// thread changed the field in between, the loop retries with the new value, so no concurrent
    /// add or remove is lost.
    /// </summary>
    public void AddResultReady(EventHandler<ExportResultEventArgs> handler)
    {
        EventHandler<ExportResultEventArgs> handler2;
        EventHandler<ExportResultEventArgs> resultReady = this._ResultReady;
        do
        {
            handler2 = resultReady;
            // Delegate.Combine with a null first argument returns the handler itself, so the first
            // subscription needs no special case.
            EventHandler<ExportResultEventArgs> value = (EventHandler<ExportResultEventArgs>)Delegate.Combine(handler2, handler);
            resultReady = Interlocked.CompareExchange(ref this._ResultReady, value, handler2);
        } while ((object)resultReady != (object)handler2);
    }

    /// <summary>
    /// Lock-free removal that mirrors AddResultReady. Delegate.Remove returns the list unchanged
    /// when the handler is absent, and null when the last handler is removed.
    /// </summary>
    public void RemoveResultReady(EventHandler<ExportResultEventArgs> handler)
    {
        EventHandler<ExportResultEventArgs> handler2;
        EventHandler<ExportResultEventArgs> resultReady = this._ResultReady;
        do
        {
            handler2 = resultReady;
            EventHandler<ExportResultEventArgs> value = (EventHandler<ExportResultEventArgs>)Delegate.Remove(handler2, handler);
            resultReady = Interlocked.CompareExchange(ref this._ResultReady, value, handler2);
        } while ((object)resultReady != (object)handler2);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddResultReady, applied to the Prepared event.
    /// </summary>
    public void AddPrepared(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> handler2;
        EventHandler<EventArgs> prepared = this._Prepared;
        do
        {
            handler2 = prepared;
            EventHandler<EventArgs> value = (EventHandler<EventArgs>)Delegate.Combine(handler2, handler);
            prepared = Interlocked.CompareExchange(ref this._Prepared, value, handler2);
        } while ((object)prepared != (object)handler2);
    }

    /// <summary>
    /// Same compare-and-swap loop as RemoveResultReady, applied to the Prepared event.
    /// </summary>
    public void RemovePrepared(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> handler2;
        EventHandler<EventArgs> prepared = this._Prepared;
        do
        {
            handler2 = prepared;
            EventHandler<EventArgs> value = (EventHandler<EventArgs>)Delegate.Remove(handler2, handler);
            prepared = Interlocked.CompareExchange(ref this._Prepared, value, handler2);
        } while ((object)prepared != (object)handler2);
    }

    /// <summary>
    /// Runs the whole upload and returns a single overall result; per-file outcomes are sent
    /// separately through ResultReady. The order is validate, export files, export views, raise
    /// Prepared, validate metadata, check the size limit, check that upload can proceed, then send.
    /// Exceptions from the first part are turned into failed results here. The last two steps run
    /// outside that try block.
    /// </summary>
    public virtual PluginWeb_ExportResult Export(UploadSession uploadSession)
    {
        ErrorLogService.StartErrorLog();
        Logger.GetInstance().Log(ResourceDecoder.GetString(1125778950), null, false, false);
        // Clears anything left in the session by an earlier run before the null check, so even a
        // rejected call starts from a clean state.
        this.session.Reset();
        ArgumentGuard.ThrowIfNull<UploadSession>(uploadSession, ResourceDecoder.GetString(1125858432), ResourceDecoder.GetString(1125858482));
        // Send blocks until OnStarted has finished on the captured context, so the subclass is set
        // up before any validation runs.
        this._synchronizationContext.Send(o => this.OnStarted(), null);
        // The ?. operators let missing package or building data log as empty pieces instead of
        // throwing while the message is built.
        Logger.GetInstance().Log(string.Concat(new string[]
        {
            ResourceDecoder.GetString(1125787378),
            UserServiceFacade.ExtractPrefix(uploadSession?.GetProjectId()) ?? ResourceDecoder.GetString(1125858400),
            ResourceDecoder.GetString(1125787365),
            uploadSession?.ImportPackage?.BuildingModel?.BuildingID.ToString(),
            ResourceDecoder.GetString(1125787282),
            uploadSession?.ImportPackage?.BuildingModel?.BuildingModelID.ToString(),
            ResourceDecoder.GetString(1125787266),
            uploadSession?.ImportPackage?.ModelFileName,
            ResourceDecoder.GetString(1125858325),
            this.CurrentModelVersion,
            ResourceDecoder.GetString(1125858306),
            this.CurrentPluginVersion
        }), null, false, false);
        try
        {
            // A non-null result means a precondition failed; per-file errors from the server check
            // have already been reported by then.
            PluginWeb_ExportResult validationResult = this.ValidateBeforeExport(uploadSession);
            if (validationResult != null)
                return validationResult;
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125779306), null, false, false);
            // Both methods return true on failure. The views are exported even when the box files
            // failed, so their individual results are still reported.
            bool filesFailed = this.UploadBoxFiles(uploadSession, this._synchronizationContext);
            bool viewsFailed = this.ExportViews(uploadSession);
            // The combined failure carries an empty session ID; the detailed reasons have already
            // gone to ResultReady.
            if (filesFailed | viewsFailed)
                return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, MessageCatalog.Translate(ResourceDecoder.GetString(1125858362)), string.Empty, false, string.Empty);
            // Raised only when both file and view export succeeded. Subscribers see it before
            // metadata validation, so a later failure is still possible.
            this._Prepared?.Invoke(this, EventArgs.Empty);
            if (!this.ValidateMetadata(uploadSession))
            {
                Logger.GetInstance().Log(ResourceDecoder.GetString(1125858762), null, false, true);
                return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, MessageCatalog.Translate(ResourceDecoder.GetString(1125781400)), string.Empty, false, string.Empty);
            }
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125779793), null, false, false);
            // Sums the on-disk sizes of the collected metadata files. FileInfo.Length throws
            // FileNotFoundException for a missing file, and that lands in the general catch below.
            long sum = this.session.MetadataFiles.Sum(x => new FileInfo(x.FileName).Length);
            if (sum > Config.MaxUploadSizeBytes)
            {
                // Both sizes are shown in whole megabytes by integer division; for example
                // 157,286,400 bytes become 150. The exception is caught a few lines below and
                // turned into a failed result.
                throw new Config.UploadFileSizeTooBigException(MessageCatalog.Translate(ResourceDecoder.GetString(1125779825), new object[]
                {
                    sum / 1024L / 1024L,
                    Config.MaxUploadSizeBytes / 1024 / 1024
                }));
            }
        }
        catch (ExportValidationException ex)
        {
            // Validation exceptions keep their raw message, prefixed with a fixed text, and carry
            // the session ID.
            Logger.GetInstance().Log(ex.GetType()?.ToString() + ResourceDecoder.GetString(1125781175) + ex.Message, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                ResourceDecoder.GetString(1125858748) + ex.Message, this.session.PluginSessionID, false, string.Empty);
        }
        catch (Config.UploadFileSizeTooBigException ex)
        {
            // Unlike the validation case, the prefix goes through MessageCatalog.Translate before
            // the exception message is appended.
            Logger.GetInstance().Log(ex.GetType()?.ToString() + ResourceDecoder.GetString(1125781175) + ex.Message, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                MessageCatalog.Translate(ResourceDecoder.GetString(1125858748)) + ex.Message, this.session.PluginSessionID, false, string.Empty);
        }
        catch (ReservedNameGuard.ProtectedNameException ex)
        {
            // Protected-name errors log the server-side exception type and stack trace, and return
            // the exception message to the user unchanged.
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125781006) + ex.ServerExceptionTypeName + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            Logger.GetInstance().Log(ex.StackTrace, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, ex.Message, this.session.PluginSessionID, false, string.Empty);
        }
        catch (PluginExceptions.RevitPluginException ex)
        {
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125781006) + ex.ServerExceptionTypeName + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            Logger.GetInstance().Log(ex.StackTrace, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                MessageCatalog.Translate(ResourceDecoder.GetString(1125781039)), this.session.PluginSessionID, false, string.Empty);
        }
        catch (OperationCanceledException ex)
        {
            // Reached when a cancel-checking helper throws. The metadata files collected so far
            // are disposed before the canceled result is returned.
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125858654) + ex.Message, null, false, false);
            this.session.MetadataFiles.ForEach(x => x.Dispose());
            return CadExportBase.UploadCanceled();
        }
        catch (Exception ex)
        {
            // Any other exception, including the ArgumentException for an unknown file kind in
            // UploadBoxFiles, becomes a generic translated failure.
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125781473) + ex.Message, null, false, false);
            Logger.GetInstance().Log(ex.StackTrace, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, MessageCatalog.Translate(ResourceDecoder.GetString(1125781400)), this.session.PluginSessionID, false, string.Empty);
        }
        string errorMessage;
        // These checks run after the try block, so exceptions thrown here are not turned into
        // failed results by the handlers above.
        if (!this.IsUploadSuccessfullyCompleted(uploadSession, out errorMessage))
        {
            PluginWeb_ExportResult failedResult = PluginWeb_ExportResult.Failed(ExportStatus.FAILED, errorMessage, string.Empty, false, string.Empty);
            // The session is cleared here because ExportFilesToServer, whose finally clause would
            // otherwise clear it, is skipped.
            this.ReleaseSession();
            return failedResult;
        }
        // ExportFilesToServer clears the session in its finally clause whatever the outcome.
        return this.ExportFilesToServer(uploadSession);
    }

    /// <summary>
    /// Fails when the model document is detached or when the CanProceed hook refuses; either way
    /// the message is logged and returned through errorMessage.
    /// </summary>
    private bool IsUploadSuccessfullyCompleted(UploadSession uploadSession, out string errorMessage)
    {
        errorMessage = string.Empty;
        if (uploadSession.GetModelDocument().IsDetached())
        {
            errorMessage = ResourceDecoder.GetString(1125858673);
            Logger.GetInstance().Log(errorMessage, null, false, false);
            return false;
        }
        if (!this.CanProceed(out errorMessage))
        {
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125858570) + errorMessage, null, false, false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs the validator on every file. For each invalid result it looks for the first error
    /// message that ObjectHelpers.TryExtractMatch accepts and reports a failed result with that
    /// text. Returns false when any result has failures, even if no message was extracted and
    /// nothing was reported.
    /// </summary>
    private bool ValidateFiles(List<FilesInExport> files, ValidatorBase<FilesInExport> validator)
    {
        ArgumentGuard.ThrowIfNull<ValidatorBase<FilesInExport>>(validator, ResourceDecoder.GetString(1125851865), ResourceDecoder.GetString(1125851849));
        List<ValidationResult> source = ValidationExtensions.ValidateEach<FilesInExport>(validator, files);
        foreach (ValidationResult validationResult in source)
        {
            if (!validationResult.IsValid)
            {
                string overAllError = null;
                foreach (ValidationFailure error in validationResult.Errors)
                {
                    // Stops at the first error that yields a match; errors after it in the same
                    // result are not examined.
                    if (ObjectHelpers.TryExtractMatch(error.ErrorMessage, ref overAllError))
                        break;
                }
                if (!string.IsNullOrEmpty(overAllError))
                {
                    PluginWeb_ExportResult uploadSuccessResult = PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                        ResourceDecoder.GetString(1125851809), string.Empty, false, string.Empty);
                    // Passes the extracted text as the event's second argument, the slot other
                    // callers fill with a file's external ID.
                    this.ReportResult(new ExportResultEventArgs(uploadSuccessResult, overAllError));
                }
            }
        }
        return !ValidationExtensions.HasFailures(source);
    }

    /// <summary>
    /// Default hook allows the upload with an empty message; subclasses override it to block upload
    /// after export.
    /// </summary>
    protected virtual bool CanProceed(out string message)
    {
        message = string.Empty;
        return true;
    }

    /// <summary>
    /// Handles a locked model without calling any export hook. It points the file at the model's
    /// external ID, clears the PDF, download name, drawing and geometry selection, and marks it
    /// exported. Returns true on failure, matching UploadBoxFiles.
    /// </summary>
    private bool ExportLockedModel(UploadSession uploadSession, SynchronizationContext context, FilesInExport file)
    {
        file.FileID = uploadSession.GetModelExternalId();
        file.FragmentGeometrySelection = null;
        file.PdfPath = string.Empty;
        file.DownloadFileName = string.Empty;
        file.Drawing = null;
        file.SetIsExported(true);
        // In public view the locked file is treated as the model and BeginFile runs on it;
        // otherwise no hook runs at all.
        if (uploadSession.IsPublicView)
        {
            file.SetIsModel(true);
            CadExportBase.InvokeUnlessCanceled(() => context.Send(o => this.BeginFile(file, uploadSession), null), this.session);
        }
        // Find may return null. AttachBoxMetadata then looks for the box file flagged as the model
        // file instead of matching by external ID.
        PluginWeb_File webFile = uploadSession.ImportPackage.FilesToUpload.Find(FileKeyBuilder.IsModelFile);
        // A metadata failure counts only when no cancel is pending; a failure that coincides with
        // a cancel request adds the file and returns false.
        if (CadExportBase.EvaluateUnlessCanceled(() => this.AttachBoxMetadata(file, uploadSession, webFile), this.session) != null && !this.session.CancelUpload)
            return true;
        this.session.MetadataFiles.Add(file);
        return false;
    }

    /// <summary>
    /// Exports every file to upload, in order, and returns true on failure. Each failure has
    /// already been reported and stops the loop. All reports from here use the model box file's
    /// external ID, even for IFC files. Without a model file nothing is exported and false is
    /// returned.
    /// </summary>
    public virtual bool UploadBoxFiles(UploadSession uploadSession, SynchronizationContext context)
    {
        PluginWeb_ExportResult result = null;
        // Null when no box file is flagged as the model file; the reports below then carry a null
        // ID.
        string modelExternalId = uploadSession.BoxFiles.Find(x => x.ModelFile)?.ExternalID;
        if (!uploadSession.GetHasModelFile())
            return false;
        if (uploadSession.GetIsModelLocked())
        {
            FilesInExport lockedFile = new FilesInExport();
            return this.ExportLockedModel(uploadSession, context, lockedFile);
        }
        foreach (PluginWeb_File current in uploadSession.ImportPackage.FilesToUpload)
        {
            // A cancel seen here ends the loop quietly and reports no failure; the cancel-checking
            // helpers below throw instead.
            if (this.session.CancelUpload)
                break;
            FilesInExport file = new FilesInExport();
            switch (current.FileAssetType)
            {
                case ExportItemKind.Model:
                    file.SetIsModel(true);
                    // result is a captured variable assigned inside the callback. Send is
                    // synchronous, so it holds the hook's return value when the next line reads
                    // it.
                    CadExportBase.InvokeUnlessCanceled(() => context.Send(o => result = this.ExportMainModel(file, uploadSession, current), null), this.session);
                    if (result != null)
                    {
                        this.ReportResult(new ExportResultEventArgs(result, modelExternalId));
                        return true;
                    }
                    CadExportBase.InvokeUnlessCanceled(() => context.Send(o => this.BeginFile(file, uploadSession), null), this.session);
                    if (!uploadSession.GetIsModelLocked())
                    {
                        // Prepare, Complete and Finish each check for cancellation first, so a
                        // cancel between them stops the sequence with OperationCanceledException.
                        CadExportBase.InvokeUnlessCanceled(() => context.Send(o => this.PrepareModelFile(file, uploadSession), null), this.session);
                        CadExportBase.InvokeUnlessCanceled(() => context.Send(o => this.CompleteModelFile(file, uploadSession), null), this.session);
                        CadExportBase.InvokeUnlessCanceled(() => context.Send(o => this.FinishModelFile(file, uploadSession), null), this.session);
                    }
                    // ExportMainModel succeeded, so the model file is reported as successful at
                    // this point.
                    result = PluginWeb_ExportResult.Success(this.session.PluginSessionID, false, string.Empty);
                    // The model is reported as successful before its box metadata is attached. If
                    // attaching fails below, a second, failed report follows for the same ID.
                    this.ReportResult(new ExportResultEventArgs(result, modelExternalId));
                    break;
                case ExportItemKind.IFC:
                    file.SetIsModel(false);
                    // A failed IFC result ends the export; otherwise AttachBoxMetadata below gives
                    // the result.
                    CadExportBase.InvokeUnlessCanceled(() => context.Send(o => result = this.ExportIfc(file, uploadSession, current), null), this.session);
                    if (result != null)
                    {
                        this.ReportResult(new ExportResultEventArgs(result, modelExternalId));
                        return true;
                    }
                    break;
                default:
                    // An unknown kind aborts the whole export; Export's general catch turns this
                    // into a generic failure.
                    throw new ArgumentException(string.Format(ResourceDecoder.GetString(1125851769), (object)current.Name, (object)current.FileAssetType));
            }
            // Overwrites the success result set in the model branch, so only a missing box
            // metadata entry makes this non-null.
            result = CadExportBase.EvaluateUnlessCanceled(() => this.AttachBoxMetadata(file, uploadSession, current), this.session);
            if (result != null && !this.session.CancelUpload)
            {
                this.ReportResult(new ExportResultEventArgs(result, modelExternalId));
                return true;
            }
            // Only files that exported and got box metadata reach MetadataFiles, which
            // ValidateMetadata and ExportFilesToServer work on later.
            this.session.MetadataFiles.Add(file);
        }
        return false;
    }

    /// <summary>
    /// The flag is checked only before the action starts, so a cancel during a long hook is noticed
    /// at the next helper call.
    /// </summary>
    private static void InvokeUnlessCanceled(Action action, UploadParameter uploadParameter)
    {
        if (uploadParameter.CancelUpload)
            throw new OperationCanceledException(ResourceDecoder.GetString(1125851700));
        action();
    }

    /// <summary>
    /// Same check as InvokeUnlessCanceled, for steps that return a result.
    /// </summary>
    private static PluginWeb_ExportResult EvaluateUnlessCanceled(Func<PluginWeb_ExportResult> func, UploadParameter uploadParameter)
    {
        if (uploadParameter.CancelUpload)
            throw new OperationCanceledException(ResourceDecoder.GetString(1125851700));
        return func();
    }

    private static PluginWeb_ExportResult UploadCanceled()
    {
        // Carries an empty session ID, unlike most other failures in Export.
        return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, MessageCatalog.Translate(ResourceDecoder.GetString(1125851689)), string.Empty, false, string.Empty);
    }

    /// <summary>
    /// Exports every viewer file and returns true if any failed. Unlike UploadBoxFiles, a failed
    /// view is reported and the loop goes on to the next one. ConfirmWarnings runs afterwards even
    /// for model-only packages, and a user cancel there also counts as failure.
    /// </summary>
    private bool ExportViews(UploadSession uploadSession)
    {
        PluginWeb_ExportResult result = null;
        bool failed = false;
        // Runs before the model-only check, so drawing selections are loaded whenever the viewer
        // has drawings.
        this.LoadDrawingSelections(uploadSession);
        if (!uploadSession.ImportPackage.IsModelOnly())
        {
            if (uploadSession.Viewer.Files.Count > 0)
            {
                foreach (PluginWeb_File viewFile in uploadSession.Viewer.Files)
                {
                    if (this.session.CancelUpload)
                        throw new OperationCanceledException(ResourceDecoder.GetString(1125851700));
                    FilesInExport file = new FilesInExport();
                    this._synchronizationContext.Send(o => result = this.ExportView(file, uploadSession, viewFile), null);
                    if (result != null)
                    {
                        this.ReportResult(new ExportResultEventArgs(result, viewFile.ExternalID));
                        failed = true;
                    }
                    else
                    {
                        this._synchronizationContext.Send(o => this.ApplyFileResult(file, uploadSession, viewFile), null);
                        // Called directly on the current thread rather than through the captured
                        // context, unlike ExportView and ApplyFileResult.
                        result = this.AttachBoxMetadata(file, uploadSession, viewFile);
                        if (result != null)
                        {
                            this.ReportResult(new ExportResultEventArgs(result, viewFile.ExternalID));
                            failed = true;
                        }
                        else
                        {
                            this.session.MetadataFiles.Add(file);
                            // The success report carries an empty session ID and the view's own
                            // external ID.
                            this.ReportResult(new ExportResultEventArgs(PluginWeb_ExportResult.Success(string.Empty, false, string.Empty), viewFile.ExternalID));
                        }
                    }
                }
            }
        }
        // Asks the user to confirm any warnings collected during export; declining yields a result
        // reported with an empty ID.
        result = this.ConfirmWarnings();
        if (result != null)
        {
            this.ReportResult(new ExportResultEventArgs(result, string.Empty));
            return true;
        }
        return failed;
    }

    /// <summary>
    /// Validates in two passes. File-level checks, which depend on public view, run before
    /// FillInModelFiles. Content checks run after it, so they see the populated fields and written
    /// property files.
    /// </summary>
    private bool ValidateMetadata(UploadSession uploadSession)
    {
        // Each pass reports its own failures through ValidateFiles before the log entry here is
        // written.
        if (!this.ValidateFiles(this.session.MetadataFiles, new MetadataFileValidator(uploadSession.IsPublicView)))
        {
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125852098), null, false, true);
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125852098), null, false, true);
            return false;
        }
        this.FillInModelFiles(uploadSession);
        if (!this.ValidateFiles(this.session.MetadataFiles, new MetadataContentValidator()))
        {
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125852038), null, false, true);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Copies package-level data onto every collected file: model name, revision identifiers,
    /// levels and building model external ID. It then builds each file's geometry selection and
    /// writes its property files.
    /// </summary>
    private void FillInModelFiles(UploadSession uploadSession)
    {
        foreach (FilesInExport current in this.session.MetadataFiles)
        {
            current.ModelFileName = uploadSession.ImportPackage.ModelFileName;
            // AddRange appends, so each file gets the package's property elements once for every
            // call of this method.
            current.PropertyElements.AddRange(uploadSession.ImportPackage.GetPropertyElements());
            current.FragmentSelectID = uploadSession.ImportPackage.BuildingModel.ExternalID;
            current.RevisionTimeStamp = uploadSession.ImportPackage.TimestampRevisionDesign;
            current.RevisionVersionID = uploadSession.ImportPackage.RevisionVersionID;
            current.RevisionVersionDesignID = uploadSession.ImportPackage.RevisionVersionDesignID;
            current.Levels = uploadSession.Levels;
            // Looks up the web file by the FileID set during export; for a locked model that is
            // the model's external ID.
            PluginWeb_File webFile = uploadSession.FindFileByGuid(current.FileID);
            current.FragmentGeometrySelection = uploadSession.GetContext().BuildGeometrySelection(current.SourceView, webFile);
            current.SavePropertyFilesAs(this.CadProgramOnUploadServer, this.CurrentPluginVersion, this.CurrentModelVersion, this.CurrentModelName);
        }
    }

    /// <summary>
    /// Returns null when the upload may proceed, otherwise the first failure. Missing site
    /// restrictions and the drawing limit are always checked. The server check of box files,
    /// hidden-file resolution and upload-log creation run only when ModelSettings is present.
    /// </summary>
    private PluginWeb_ExportResult ValidateBeforeExport(UploadSession uploadSession)
    {
        if (uploadSession.GetSiteRestrictions() == null)
        {
            Logger.GetInstance().Log(string.Concat(ResourceDecoder.GetString(1125852010), Environment.NewLine, ResourceDecoder.GetString(1125851909)), null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                MessageCatalog.Translate(ResourceDecoder.GetString(1125779428)), this.session.PluginSessionID, false, string.Empty);
        }
        string message;
        if (CadExportBase.ExceedsDrawingLimit(uploadSession, out message))
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, message, this.session.PluginSessionID, false, string.Empty);
        if (uploadSession.ModelSettings != null)
        {
            if (uploadSession.ModelSettings.UploadAllHiddden)
            {
                Logger.GetInstance().Log(ResourceDecoder.GetString(1125779344), null, false, false);
                // Replaces the user's box file list with one the server builds from the viewer
                // files, before that list is validated.
                uploadSession.BoxFiles = this.ResolveHiddenFiles(uploadSession);
            }
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125779366), null, false, false);
            // An empty GUID list is passed, and BoxFiles is sent to the server as is.
            PluginCore.RPC.ValidationResult validation = this.ValidateBoxFiles(uploadSession, new List<string>());
            if (validation != null)
            {
                // Per-file errors are reported first, each under its file GUID. The overall
                // message is then the server's text or, if that is empty, a translated default.
                if (validation.fileGUIDToError.Any())
                {
                    foreach (KeyValueStringString error in validation.fileGUIDToError)
                    {
                        this.ReportResult(new ExportResultEventArgs(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, error.Value, string.Empty, false, string.Empty), error.Key));
                    }
                    return PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                        string.IsNullOrEmpty(validation.overAllError) ? MessageCatalog.Translate(ResourceDecoder.GetString(1125851940)) : validation.overAllError,
                        this.session.PluginSessionID, false, string.Empty);
                }
                if (!string.IsNullOrEmpty(validation.overAllError))
                    return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, validation.overAllError, this.session.PluginSessionID, false, string.Empty);
            }
            if (uploadSession.ModelSettings.ShowUploadLogTextBox)
            {
                // An upload log is created only when no drawing ID has been selected yet. Its new
                // ID is stored for FillInPropertiesAttachedToModel to write into each metadata
                // file.
                if (!uploadSession.GetSelectedDrawingId().HasValue)
                {
                    Tuple<int?, string> uploadLog = CadExportBase.CreateUploadLog(uploadSession, uploadSession.GetRevisionId());
                    if (uploadLog.Item2 != null)
                        return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, uploadLog.Item2, this.session.PluginSessionID, false, string.Empty);
                    uploadSession.SetSelectedDrawingId(uploadLog.Item1);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Sends the collected files in two phases. First, each metadata file is read into memory and
    /// deleted, and a FragmentInfo is built in the same order. Then, for files with complete
    /// metadata or the main file, the download file is read, hashed and appended to the concater
    /// under a server-provided destination, and everything is uploaded in one call. The session is
    /// cleared on every path.
    /// </summary>
    public virtual PluginWeb_ExportResult ExportFilesToServer(UploadSession uploadSession)
    {
        try
        {
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125781314), null, false, false);
            List<FragmentInfo> fragmentInfoList = new List<FragmentInfo>();
            int totalBytes = 0;
            foreach (FilesInExport filesInExport in this.session.MetadataFiles)
            {
                byte[] array = File.ReadAllBytes(filesInExport.FileName);
                // Integer division rounds down: 2,600,000 bytes log as 2539 KB.
                int sizeKb = array.Length / 1024;
                Logger.GetInstance().Log(ResourceDecoder.GetString(1125781348) + sizeKb.ToString() + ResourceDecoder.GetString(1125781264), null, false, false);
                // The bytes are already in memory, so a failed delete is ignored and does not stop
                // the upload.
                try { File.Delete(filesInExport.FileName); } catch (Exception) { }
                totalBytes = totalBytes + array.Length;
                // More than one complete metadata entry on a file throws. The outer catch turns
                // that into a CONNECTION_ERROR result.
                if (filesInExport.MetaData.Count(x => x.IsComplete) > 1)
                    throw new Exception(ResourceDecoder.GetString(1125781254) + filesInExport.FileID);
                bool flag;
                // A file carries geometry data if its metadata holds settings or geometry entries.
                // Otherwise only a model file does.
                if (!filesInExport.MetaData.Exists(x => x is XmlSettingsElement) && !filesInExport.MetaData.Exists(x => x is GeometryMetadataEntry))
                    flag = filesInExport.GetIsModel();
                else
                    flag = true;
                FragmentInfo item = new FragmentInfo()
                {
                    BoundingVolume = (flag ? filesInExport.FragmentBoundingVolume : null),
                    FileData = array,
                    FileID = filesInExport.FileID,
                    GeometrySelection = filesInExport.FragmentGeometrySelection,
                    Drawing = filesInExport.Drawing
                };
                // One FragmentInfo is added per metadata file, so index i in fragmentInfoList
                // matches index i in session.MetadataFiles; the send loop relies on this.
                fragmentInfoList.Add(item);
                if (flag)
                {
                    item.PolygonCount = filesInExport.TotalPolyCount;
                    item.GrossPolygonCount = filesInExport.GrossPolyCount;
                    item.RoomCount = filesInExport.RoomCount;
                    // A locked model marks every geometry-bearing fragment as the main file.
                    item.IsMainFile = filesInExport.IsMainFile() || uploadSession.GetIsModelLocked();
                }
            }
            ProjectInfo projectInfo = uploadSession.GetModelDocument().GetProjectInfo();
            MinuteTimeout concater = new MinuteTimeout(projectInfo.GetWorkingFolder(), 20);
            string str1 = string.Empty;
            ExportStatus exportStatus = ExportStatus.SUCCESS;
            ReservedNameGuard uploader = new FileUploader(uploadSession.GetProjectId(), this.CadProgramOnUploadServer, uploadSession.GetModelDocument().GetProjectInfo().GetVersionNumber(), 20);
            int totalKb = totalBytes / 1024;
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125781293) + totalKb.ToString() + ResourceDecoder.GetString(1125781264), null, false, false);
            try
            {
                uploader.StartSession();
                // Uses the same test as the loop below, so exactly one destination is requested
                // per file that is sent.
                int num3 = this.session.MetadataFiles.Count(x => x.MetaData.Any(m => m.IsComplete) || x.IsMainFile());
                List<string> stringList = uploader.CreateSendingDestinations(num3, uploadSession.GetLevelSource().ID);
                int num4 = 0;
                // Destinations are used in order. For example, with files [main, view without
                // complete metadata, file with complete metadata], the main file gets destination
                // 0, the view is skipped, and the third file gets destination 1.
                for (int index = 0; index < fragmentInfoList.Count; ++index)
                {
                    FragmentInfo fragmentInfo = fragmentInfoList[index];
                    FilesInExport filesInExport = this.session.MetadataFiles[index];
                    if (filesInExport.MetaData.Any(x => x.IsComplete) || filesInExport.IsMainFile())
                    {
                        string path = Path.Combine(filesInExport.WorkingDirectory, filesInExport.DownloadFileName);
                        string str2 = stringList[num4];
                        byte[] buffer = File.ReadAllBytes(path);
                        // The checksum is computed from the same buffer that is appended, so both
                        // describe the exact bytes sent.
                        string checksum = KeyHasher.ComputeKey(buffer);
                        concater.AppendChunk(buffer, Path.GetFileName(path), str2, checksum);
                        // Links the fragment record to the payload so the upload call below can
                        // match them.
                        fragmentInfo.PayloadGuid = str2;
                        ++num4;
                    }
                }
                List<string> statusCodes = new List<string>();
                string modelURN = ResourceDecoder.GetString(1125851381);
                uploader.UploadFiles(uploadSession.Levels, fragmentInfoList.ToList(), statusCodes, uploadSession.ImportPackage.BuildingModel.BuildingID,
                    new int?(uploadSession.ImportPackage.BuildingModel.BuildingModelID), uploadSession.ImportPackage.IsModelOnly(),
                    uploadSession.ImportPackage.FullModelName, uploadSession.ImportPackage.ModelFileName,
                    uploadSession.ImportPackage.BuildingModel.ExternalID, modelURN);
            }
            catch (DataStore.DatabaseException ex)
            {
                str1 = MessageCatalog.Translate(ResourceDecoder.GetString(1125851320));
                exportStatus = ExportStatus.FAILED;
                Logger.GetInstance().Log(str1 + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            }
            catch (ReservedNameGuard.ReservedNameException ex)
            {
                str1 = MessageCatalog.Translate(ResourceDecoder.GetString(1125851255));
                // The only case that returns SERVER_REJECTED_AUTHENTICATION.
                exportStatus = ExportStatus.SERVER_REJECTED_AUTHENTICATION;
                Logger.GetInstance().Log(str1 + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            }
            catch (ReservedNameGuard.BlockedNameException ex)
            {
                str1 = MessageCatalog.Translate(ResourceDecoder.GetString(1125851320));
                exportStatus = ExportStatus.FAILED;
                Logger.GetInstance().Log(str1 + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            }
            catch (ReservedNameGuard.ProtectedNameException ex)
            {
                str1 = ResourceDecoder.GetString(1125780567) + ex.Message;
                exportStatus = ExportStatus.FAILED;
                Logger.GetInstance().Log(str1 + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            }
            catch (PluginExceptions.ConnectionTimedOutException ex)
            {
                str1 = MessageCatalog.Translate(ResourceDecoder.GetString(1125788287));
                exportStatus = ExportStatus.CONNECTION_ERROR;
                Logger.GetInstance().Log(str1 + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            }
            catch (PluginExceptions.ServerConnectionException ex)
            {
                str1 = MessageCatalog.Translate(ResourceDecoder.GetString(1125780599));
                exportStatus = ExportStatus.CONNECTION_ERROR;
                Logger.GetInstance().Log(str1 + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            }
            catch (PluginExceptions.RevitPluginException ex)
            {
                str1 = MessageCatalog.Translate(ResourceDecoder.GetString(1125851142));
                exportStatus = ExportStatus.FAILED;
                Logger.GetInstance().Log(str1 + ResourceDecoder.GetString(1125790666) + ex.Message, null, false, false);
            }
            catch (Exception ex)
            {
                // Unexpected errors during the upload are reported as connection problems, and the
                // full exception text is logged.
                str1 = MessageCatalog.Translate(ResourceDecoder.GetString(1125780599));
                exportStatus = ExportStatus.CONNECTION_ERROR;
                Logger.GetInstance().Log(str1 + ResourceDecoder.GetString(1125790666) + ex.ToString(), null, false, false);
            }
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125780520), null, false, false);
            // Success carries no session ID; a failure carries the status and message chosen by
            // the matching catch clause.
            return exportStatus != ExportStatus.SUCCESS
                ? PluginWeb_ExportResult.Failed(exportStatus, str1, string.Empty, false, string.Empty)
                : PluginWeb_ExportResult.Success(string.Empty, false, string.Empty);
        }
        catch (Exception ex)
        {
            Logger.GetInstance().Log(ex.GetType().ToString() + ResourceDecoder.GetString(1125781175) + ex.Message, null, false, false);
            Logger.GetInstance().Log(ex.StackTrace, null, false, false);
            return PluginWeb_ExportResult.Failed(ExportStatus.CONNECTION_ERROR, MessageCatalog.Translate(ResourceDecoder.GetString(1125851591)), string.Empty, false, string.Empty);
        }
        finally
        {
            // Always clears the session, so the collected metadata files are not reused by a later
            // Export.
            this.ReleaseSession();
        }
    }

    public void ReleaseSession()
    {
        this.session.Reset();
    }

    /// <summary>
    /// Writes the box metadata file for a file whose web file has a matching box entry; returns a
    /// failed result when there is none. A null webFile selects the model box file.
    /// </summary>
    private PluginWeb_ExportResult AttachBoxMetadata(FilesInExport file, UploadSession uploadSession, PluginWeb_File webFile)
    {
        // Exists is checked first because Single throws when nothing matches. Single also throws
        // when two box files share the external ID or two are flagged as the model file.
        if (webFile == null ? uploadSession.BoxFiles.Exists(x => x.ModelFile) : uploadSession.BoxFiles.Exists(x => x.ExternalID == webFile.ExternalID))
        {
            PririLorFile pririLorFile;
            if (webFile != null)
                pririLorFile = uploadSession.BoxFiles.Single(x => x.ExternalID == webFile.ExternalID);
            else
                pririLorFile = uploadSession.BoxFiles.Single(x => x.ModelFile);
            CadExportBase.FillInPropertiesAttachedToModel(file, uploadSession, pririLorFile);
        }
        else
        {
            return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, MessageCatalog.Translate(ResourceDecoder.GetString(1125779705)), this.session.PluginSessionID, false, string.Empty);
        }
        return null;
    }

    /// <summary>
    /// Writes one box metadata XML file into the file's working directory and registers it in
    /// file.MetaData. Only properties that PropertyValidator.IsFilled accepts are written. The
    /// upload log and selected level IDs come from the upload session.
    /// </summary>
    private static void FillInPropertiesAttachedToModel(FilesInExport file, UploadSession uploadSession, PririLorFile pririLorFile)
    {
        List<PririLorProperty> properties = pririLorFile.Properties;
        IEnumerable<PririLorProperty> pririLorProperties = properties.Where(x => PropertyValidator.IsFilled(x));
        BoxUploadMetaData metaData = new BoxUploadMetaData()
        {
            Filename = pririLorFile.Name,
            FolderID = pririLorFile.FolderID,
            MasterID = pririLorFile.MasterID,
            AreaFileID = pririLorFile.AreaFileID
        };
        // Each kept property becomes a key/value pair of its definition master ID and its string
        // value.
        metaData.Properties = pririLorProperties.Select(msg => new KeyValueIntString()
        {
            Key = msg.PropertyDefinitionMasterID,
            Value = msg.DummyString
        }).ToList();
        metaData.StatusCodeID = pririLorFile.SelectedStatusID;
        metaData.DbePdfFilePath = file.PdfPath;
        metaData.UploadLogID = uploadSession.GetSelectedDrawingId();
        metaData.SelectedPackageID = uploadSession.GetSelectedLevelId();

        // Uses a fixed file name, so this file replaces any earlier metadata file of the same name
        // in that working directory.
        string fileName = ResourceDecoder.GetString(1125785566);
        string path = Path.Combine(file.WorkingDirectory, fileName);
        ValueConverterBase serializer = new ValueConverterBase();
        XElement element = serializer.Serialize(metaData, fileName);
        XDocument root = new XDocument();
        root.Add(element);
        root.Save(path);

        file.MetaData.Add(new MetadataFileEntry(fileName));
    }

    public BuildingService CreateExportInfo(UploadSession uploadSession)
    {
        // The last constructor argument is passed as null.
        return new BuildingService(uploadSession.GetProjectId(), this.CadProgramOnUploadServer, uploadSession.GetModelDocument().GetProjectInfo().GetVersionNumber(), null);
    }

    /// <summary>
    /// Reads ModelSettings.ProjectID, so ModelSettings must be non-null. Its callers here run only
    /// inside ValidateBeforeExport's ModelSettings check.
    /// </summary>
    public FmSession CreateFileClient(UploadSession uploadSession)
    {
        return new FmSession(uploadSession.GetProjectId(), uploadSession.ModelSettings.ProjectID,
            uploadSession.GetModelDocument().GetProjectInfo().GetApiVersion(), CadProgramConversions.ToCadProgram(this.CadProgramOnUploadServer));
    }

    /// <summary>
    /// Logs the file ID, status and message, then raises ResultReady. Invoke is called directly, so
    /// at least one handler must be added through AddResultReady before any result is reported.
    /// </summary>
    protected void ReportResult(ExportResultEventArgs args)
    {
        Logger.GetInstance().Log(string.Format(ResourceDecoder.GetString(1125851624), (object)args.GetResult().FileID, (object)args.GetResult().Status, (object)args.GetResult().Message), null, false, true);
        this._ResultReady.Invoke(this, args);
    }

    /// <summary>
    /// Has an event-handler signature so it can be subscribed to a cancel event. It only sets the
    /// flag, which takes effect at the next cancellation check.
    /// </summary>
    public void OnCancelRequested(object sender, EventArgs e)
    {
        this.session.CancelUpload = true;
    }

    /// <summary>
    /// Counts as new drawings the viewer files whose external ID is not already mapped. The check
    /// fails when MaxDrawings is positive and smaller than new plus already used drawings. For
    /// example, MaxDrawings 100 with 95 used and 8 files, 2 of them mapped, gives 6 new and 101 in
    /// total, so it fails. A MaxDrawings of zero or less means no limit.
    /// </summary>
    private static bool ExceedsDrawingLimit(UploadSession uploadSession, out string message)
    {
        SiteRestrictions restrictions = uploadSession.GetSiteRestrictions();
        int newDrawings = uploadSession.Viewer.Files.Select(x => x.ExternalID).ToList()
            .Count(x => !uploadSession.Viewer.GetMappedFiles().ContainsKey(x));
        int mappedDrawings = uploadSession.Viewer.GetMappedFiles().Count;
        message = string.Empty;
        if (restrictions.MaxDrawings > 0 && restrictions.MaxDrawings < newDrawings + restrictions.UsedDrawings)
        {
            // The mapped-drawings line appears only when some files are mapped; the other lines
            // are always included.
            message = ResourceDecoder.GetString(1125777648)
                + string.Format(ResourceDecoder.GetString(1125851483), (object)Environment.NewLine, (object)restrictions.MaxDrawings)
                + string.Format(ResourceDecoder.GetString(1125851517), (object)Environment.NewLine, (object)restrictions.UsedDrawings)
                + (mappedDrawings > 0 ? string.Format(ResourceDecoder.GetString(1125851393), (object)Environment.NewLine, (object)mappedDrawings) : string.Empty)
                + string.Format(ResourceDecoder.GetString(1125852889), (object)Environment.NewLine, (object)newDrawings);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds a marker inside the selection string, parses the rest of the string from there as XML,
    /// and returns the value of one attribute on its root. Returns null when the marker or the
    /// attribute is missing. XDocument.Parse throws if the remainder is not well-formed XML.
    /// </summary>
    private static string ExtractSelectionAttribute(string geometrySelection)
    {
        int index = geometrySelection.IndexOf(ResourceDecoder.GetString(1125781833));
        if (index >= 0)
        {
            XDocument document = XDocument.Parse(geometrySelection.Substring(index));
            if (document.Root.Attribute(ResourceDecoder.GetString(1125781927)) != null)
                return document.Root.Attribute(ResourceDecoder.GetString(1125781927)).Value;
            return null;
        }
        return null;
    }

    /// <summary>
    /// Fetches the drawing export settings from the server and records, for every sheet and then
    /// every view, the attribute extracted from its geometry selection, keyed by drawing external
    /// ID. Fragments without that attribute are skipped.
    /// </summary>
    private void LoadDrawingSelections(UploadSession uploadSession)
    {
        if (uploadSession.Viewer.HasDrawings())
        {
            DrawingExportSettings settings = this.CreateExportInfo(uploadSession).GetDrawingExportSettings(
                uploadSession.ImportPackage.BuildingModel.BuildingID, new int?(uploadSession.ImportPackage.BuildingModel.BuildingModelID));
            foreach (ViewFragment fragment in settings.Sheets.Concat<ViewFragment>(settings.Views))
            {
                string selection = CadExportBase.ExtractSelectionAttribute(fragment.GeometrySelection);
                if (selection == null)
                    continue;
                this.session.DrawingSelections.Add(fragment.DrawingExternalID, selection);
            }
        }
    }

    /// <summary>
    /// Returns null when there are no warnings or the user confirms with OK. Any other answer,
    /// including closing the box, gives a REFILL_OPTIONS failure with a null session ID. The modal
    /// box blocks whichever thread runs ExportViews; it is not sent through the captured context.
    /// </summary>
    private PluginWeb_ExportResult ConfirmWarnings()
    {
        if (this.session.ExportWarnings.Count > 0)
        {
            string text = string.Empty;
            // One warning is wrapped in one pair of texts. Several warnings are joined with a
            // separator and wrapped in a different pair.
            if (this.session.ExportWarnings.Count == 1)
                text = ResourceDecoder.GetString(1125779555) + this.session.ExportWarnings.Values.First() + ResourceDecoder.GetString(1125779487);
            else if (this.session.ExportWarnings.Count > 1)
                text = ResourceDecoder.GetString(1125779469) + string.Join(ResourceDecoder.GetString(1125779512), this.session.ExportWarnings.Values) + ResourceDecoder.GetString(1125779501);
            if (System.Windows.MessageBox.Show(text + Environment.NewLine + ResourceDecoder.GetString(1125852926), ResourceDecoder.GetString(1125779841), System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                return PluginWeb_ExportResult.Failed(ExportStatus.REFILL_OPTIONS, MessageCatalog.Translate(ResourceDecoder.GetString(1125779901)), null, false, string.Empty);
        }
        return null;
    }

    /// <summary>
    /// Sends the current box files and the given GUID list to the server for the building base; the
    /// server's result is returned as is.
    /// </summary>
    private PluginCore.RPC.ValidationResult ValidateBoxFiles(UploadSession uploadSession, List<string> fileGuids)
    {
        FmSession client = this.CreateFileClient(uploadSession);
        return client.ValidateFiles(uploadSession.BoxFiles, fileGuids, uploadSession.ImportPackage.BuildingModel.BuildingBaseID, false);
    }

    /// <summary>
    /// Builds one pair per viewer file, its external ID and the display name from FormatFileName.
    /// The server returns a box file list for those names plus, if present, the model named without
    /// its extension.
    /// </summary>
    private List<PririLorFile> ResolveHiddenFiles(UploadSession uploadSession)
    {
        List<KeyValueStringString> fileNames = new List<KeyValueStringString>();
        foreach (PluginWeb_File file in uploadSession.Viewer.Files)
        {
            fileNames.Add(new KeyValueStringString()
            {
                Key = file.ExternalID,
                Value = CadExportBase.FormatFileName(file.FileName, file.SheetNumber, uploadSession.GetContext().NameFormatIndex)
            });
        }
        FmSession client = this.CreateFileClient(uploadSession);
        string modelName = TextUtilities.StripExtension(uploadSession.ImportPackage.ModelFileName);
        return client.GetBoxFiles(fileNames, uploadSession.GetHasModelFile(), modelName,
            new int?(uploadSession.ImportPackage.BuildingModel.BuildingModelID), uploadSession.ImportPackage.BuildingModel.BuildingBaseID);
    }

    /// <summary>
    /// Returns the new upload log ID with a null message, or a null ID with an error message. It is
    /// static, so it builds its own client with a fixed CADProgramEnum value instead of
    /// CadProgramOnUploadServer.
    /// </summary>
    private static Tuple<int?, string> CreateUploadLog(UploadSession uploadSession, string revisionId)
    {
        try
        {
            FmSession client = new FmSession(uploadSession.GetProjectId(), uploadSession.ModelSettings.ProjectID,
                uploadSession.GetModelDocument().GetProjectInfo().GetApiVersion(), CADProgramEnum.Revit);
            return new Tuple<int?, string>(new int?(client.CreateUploadLog(revisionId)), null);
        }
        catch (Exception ex)
        {
            string message;
            // Request-failed and access-denied errors include the server's message; any other
            // exception gets a fixed text and is only logged in detail.
            if (ex is FmSession.RequestFailedException || ex is FmSession.AccessDeniedException)
                message = ResourceDecoder.GetString(1125806200) + ex.Message;
            else
                message = ResourceDecoder.GetString(1125806094);
            Logger.GetInstance().Log(ex.GetType().ToString() + ResourceDecoder.GetString(1125781175) + ex.Message, null, false, false);
            Logger.GetInstance().Log(ex.StackTrace, null, false, false);
            return new Tuple<int?, string>(null, message);
        }
    }

    /// <summary>
    /// Chooses how a sheet is named. With file "Plan" and sheet "A101", index 0 gives "Plan" and 1
    /// gives "A101". Index 2 puts the sheet before the file name and 3 after it, joined by a fixed
    /// separator. A null sheet number or any other index returns the file name.
    /// </summary>
    private static string FormatFileName(string fileName, string sheetNumber, int formatIndex)
    {
        if (sheetNumber == null)
            return fileName;
        switch (formatIndex)
        {
            case 0:
                return fileName;
            case 1:
                return sheetNumber;
            case 2:
                return sheetNumber + ResourceDecoder.GetString(1125787240) + fileName;
            case 3:
                return fileName + ResourceDecoder.GetString(1125787240) + sheetNumber;
            default:
                return fileName;
        }
    }

    /// <summary>
    /// Unlike OnCancelRequested, this can also clear the flag; passing false before the next check
    /// lets the export continue.
    /// </summary>
    public void SetCancelled(bool cancelled)
    {
        this.session.CancelUpload = cancelled;
    }
}
