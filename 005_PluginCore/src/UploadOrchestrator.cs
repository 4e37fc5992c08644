/*
 * Drives one upload of CAD model and drawing files. ExportModel checks site restrictions, builds
 * one ExportSession per model, IFC or drawing file, validates and prepares the sessions, and then
 * hands them to UploadToServer, which sends the archives and model payloads to the service.
 * Subclasses supply the program-specific steps through the abstract methods, and the base runs
 * these through SynchronizationContext.Send, so they run synchronously on the context's thread
 * while the caller waits. All state for a run lives in uploadContext, which is reset at the start
 * of ExportModel and after every UploadToServer. Per-file outcomes go out through the file-result
 * handlers, while ExportModel's return value carries the overall outcome.
 */
using FluentValidation;
using FluentValidation.Results;
using PluginCore;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

internal abstract partial class UploadOrchestrator
{
	/// <summary>
	/// The program and the three names below are set once in the constructor. PrepareSessions
	/// passes all four to each session's Export, and the program also goes to the service clients.
	/// </summary>
	private readonly CADServiceCommandsCADProgramEnum program;

	private readonly string projectName;

	private readonly string documentName;

	private readonly string additionalName;

	/// <summary>
	/// Holds everything for the current run: the sessions to upload, the cancel flag, the file id,
	/// drawing ids and already-existing files. Subclasses share it, and ResetContext clears it
	/// between runs.
	/// </summary>
	protected readonly UploadContext uploadContext;

	/// <summary>
	/// Called when client should be updated
	/// </summary>
	private EventHandler<ExportEventArgs> fileResult;

	/// <summary>
	/// Invoked once per ExportModel run, only after model files and drawings all exported without a
	/// reported failure, and before the sessions are validated.
	/// </summary>
	private EventHandler<EventArgs> exportStarting;

	/// <summary>
	/// Captured at construction. ExportModel calls Send on it without a null check, so the
	/// orchestrator must be created on a thread that has a current synchronization context, such as
	/// a UI thread.
	/// </summary>
	private readonly System.Threading.SynchronizationContext syncContext;

	public abstract void ShowProgress();

	/// <summary>
	/// The base counts a non-null result whose Status is not SUCCESS as a failure for that file,
	/// and a null or successful result lets the export go on.
	/// </summary>
	public abstract PluginWeb_ExportResult ExportModelFile(ExportSession session, ExportRequest uploadSettings, PluginWeb_File file);

	public abstract PluginWeb_ExportResult ExportIfcFile(ExportSession session, ExportRequest uploadSettings, PluginWeb_File file);

	/// <summary>
	/// For each model file in a multi-file job these four hooks run in the order Begin, Report,
	/// Finish, Record. In a single-file job only BeginFileUpload runs, and only when the request
	/// uploads the model.
	/// </summary>
	public abstract void BeginFileUpload(ExportSession session, ExportRequest uploadSettings);

	public abstract void ReportFileProgress(ExportSession session, ExportRequest uploadSettings);

	public abstract void FinishFileUpload(ExportSession session, ExportRequest uploadSettings);

	public abstract void RecordFileError(ExportSession session, ExportRequest uploadSettings);

	/// <summary>
	/// Unlike the model and IFC hooks, any non-null result from this hook counts as failure. Null
	/// means the drawing was exported, and PrepareDrawingFile then runs for the same session.
	/// </summary>
	public abstract PluginWeb_ExportResult ExportDrawingFile(ExportSession session, ExportRequest uploadSettings, PluginWeb_File file);

	public abstract void PrepareDrawingFile(ExportSession session, ExportRequest uploadSettings, PluginWeb_File file);

	protected UploadOrchestrator(CADServiceCommandsCADProgramEnum program, string documentName, string projectName, string additionalName = null)
	{
		this.program = program;
		this.documentName = documentName;
		this.projectName = projectName;
		this.additionalName = additionalName;
		uploadContext = new UploadContext();
		// Whatever context is current on the constructing thread is the one all later Send calls
		// marshal to, including calls made from a worker thread running ExportModel.
		syncContext = System.Threading.SynchronizationContext.Current;
	}

	/// <summary>
	/// Lock-free subscribe. The loop reads the delegate, builds the combined delegate and publishes
	/// it only if no other thread replaced the field in between; otherwise it retries with the
	/// newer value, so concurrent adds are not lost.
	/// </summary>
	public void AddFileResultHandler(EventHandler<ExportEventArgs> handler)
	{
		EventHandler<ExportEventArgs> eventHandler = fileResult;
		EventHandler<ExportEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ExportEventArgs> value = (EventHandler<ExportEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref fileResult, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same compare-and-swap loop as the add method, using Delegate.Remove. Removing a handler that
	/// was never added leaves the delegate as it was.
	/// </summary>
	public void RemoveFileResultHandler(EventHandler<ExportEventArgs> handler)
	{
		EventHandler<ExportEventArgs> eventHandler = fileResult;
		EventHandler<ExportEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ExportEventArgs> value = (EventHandler<ExportEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref fileResult, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same lock-free pattern as AddFileResultHandler, applied to the export-starting delegate.
	/// </summary>
	public void AddExportStartingHandler(EventHandler<EventArgs> handler)
	{
		EventHandler<EventArgs> eventHandler = exportStarting;
		EventHandler<EventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<EventArgs> value = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref exportStarting, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Lock-free unsubscribe for the export-starting delegate, retrying until no other thread
	/// changed it between read and exchange.
	/// </summary>
	public void RemoveExportStartingHandler(EventHandler<EventArgs> handler)
	{
		EventHandler<EventArgs> eventHandler = exportStarting;
		EventHandler<EventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<EventArgs> value = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref exportStarting, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Exports the model to the box and runs the export on the site.
	/// </summary>
	/// <param name="uploadSettings">The upload settings.</param>
	/// <returns></returns>
	public virtual PluginWeb_ExportResult ExportModel(ExportRequest uploadSettings)
	{
		TempStorage.CleanStaleDirectories();
		AppLogger.GetInstance().Log("ExcelsiorUploadDocument::ExportModel()", null, false, false);
		// Clears the previous run's sessions and flags before anything else, because the earlier
		// failure returns leave the context as they found it.
		uploadContext.Reset();
		ValidationHelper2.CheckNotNull(uploadSettings, "uploadSettings == null", "uploadSettings");
		// Send blocks until ShowProgress has run on the context's thread, so progress UI exists
		// before the exports start reporting.
		syncContext.Send(delegate
		{
			ShowProgress();
		}, null);
		AppLogger.GetInstance().Log("ExcelsiorUploadDocument::Export(BuildingID=" + (AuthApi.ExtractLoginName(uploadSettings?.GetAuthToken()) ?? "n/a") + ", Building.BuildingID=" + uploadSettings?.Job?.Building?.BuildingID.ToString() + ", Building.BuildingModelID=" + uploadSettings?.Job?.Building?.BuildingModelID + ", Building.GUID=" + uploadSettings?.Job?.ModelPath + " ProjectName=" + projectName + ", DocumentName=" + documentName, null, false, false);
		try
		{
			// A non-null result means a restriction failed, and it is returned as is. Per-file
			// errors may already have gone out through RaiseFileResult.
			PluginWeb_ExportResult val = CheckRestrictions(uploadSettings);
			if (val != null)
			{
				return val;
			}
			AppLogger.GetInstance().Log("Export files exported, continuing....", null, false, false);
			// Both exports run even when the first reports a failure, because each result is
			// stored before the check, and either one returning true ends the run.
			bool flag = ExportModelFiles(uploadSettings, syncContext);
			bool flag2 = ExportDrawings(uploadSettings);
			// A true flag means a per-file failure was already raised or the user declined the
			// existing-files prompt. The overall result therefore carries a generic cancel message
			// and not the file's own error.
			if (flag | flag2)
			{
				return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.Translate("User canceled"), string.Empty);
			}
			exportStarting?.Invoke(this, EventArgs.Empty);
			// Runs the fragment validator, fills the sessions with job data and runs the hierarchy
			// validator, in that order.
			if (!ValidateSessions(uploadSettings))
			{
				AppLogger.GetInstance().Log("Canceled because of incomplete info.", null, false, true);
				return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.Translate("Missing Information for Upload. Please fill out upload options."), string.Empty);
			}
			AppLogger.GetInstance().Log("Export results valid, continuing...", null, false, false);
			// Sums the on-disk size of every session archive. For example, three archives of 50 MB
			// each total 157286400 bytes, and the message divides by 1024 twice to show 150.
			long num = uploadContext.Sessions.Sum((ExportSession dwg) => new FileInfo(dwg.TempArchivePath).Length);
			if (num > Limits.MaxVersion)
			{
				throw new Limits.SizeExceededException(Localizer.Translate("Combined size of the fragments is too big ({0} MB). Max allowed size per upload is {1} MB.", num / 1024 / 1024, Limits.MaxVersion / 1024 / 1024));
			}
		}
		catch (ProcessingException ex)
		{
			AppLogger.GetInstance().Log(ex.GetType()?.ToString() + "||" + ex.Message, null, false, false);
			return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, "Error: " + ex.Message, uploadContext.FileId);
		}
		catch (Limits.SizeExceededException ex2)
		{
			AppLogger.GetInstance().Log(ex2.GetType()?.ToString() + "||" + ex2.Message, null, false, false);
			return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.Translate("Error: ") + ex2.Message, uploadContext.FileId);
		}
		catch (CadServiceClientBase.ClientParameterException ex3)
		{
			AppLogger.GetInstance().Log("RestApiClientInvalidParameterException: " + ex3.ErrorCode + "||" + ex3.Message, null, false, false);
			AppLogger.GetInstance().Log(ex3.StackTrace, null, false, false);
			return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, ex3.Message, uploadContext.FileId);
		}
		catch (ApplicationContextBase.ApiException ex4)
		{
			AppLogger.GetInstance().Log("RestApiClientInvalidParameterException: " + ex4.ErrorCode + "||" + ex4.Message, null, false, false);
			AppLogger.GetInstance().Log(ex4.StackTrace, null, false, false);
			return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.Translate("Excelsior Upload Web Service encountered errors."), uploadContext.FileId);
		}
		catch (OperationCanceledException ex5)
		{
			AppLogger.GetInstance().Log("User stopped thread execution: " + ex5.Message, null, false, false);
			uploadContext.Sessions.ForEach(delegate(ExportSession dwg)
			{
				dwg.Dispose();
			});
			return CreateCancelledResult();
		}
		catch (Exception ex6)
		{
			AppLogger.GetInstance().Log("GUID Failed " + ex6.Message, null, false, false);
			AppLogger.GetInstance().Log(ex6.StackTrace, null, false, false);
			return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.Translate("Missing Information for Upload. Please fill out upload options."), uploadContext.FileId);
		}
		// This check is outside the try block, so an exception thrown here reaches the caller. On
		// failure the context is reset so that the exported sessions are not reused.
		if (!CanUpload(uploadSettings, out var msg))
		{
			PluginWeb_ExportResult val2 = PluginWeb_ExportResult.Failed(ExportStatus.FAILED, msg, string.Empty);
			ResetContext();
			return val2;
		}
		// UploadToServer catches its own errors and resets the context when it finishes, so every
		// path from here leaves uploadContext empty.
		return UploadToServer(uploadSettings);
	}

	/// <summary>
	/// Returns true only when the request has a session and the subclass precondition hook accepts
	/// it. The message is empty on success and holds the reason on failure.
	/// </summary>
	private bool CanUpload(ExportRequest uploadSettings, out string message)
	{
		message = string.Empty;
		if (uploadSettings.GetSession().IsSessionMissing())
		{
			message = "No SessionID for Bentley Cloud User";
			AppLogger.GetInstance().Log(message, null, false, false);
			return false;
		}
		if (!ValidatePreconditions(out message))
		{
			AppLogger.GetInstance().Log("CheckUOF " + message, null, false, false);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs the validator over every session and returns true only when no result has errors. For
	/// invalid sessions it also looks for an error message that TryMatchFirst recognises.
	/// </summary>
	private bool Validate(List<ExportSession> sessions, ValidatorBase<ExportSession> validator)
	{
		ValidationHelper2.CheckNotNull(validator, "Argument validator", "validator");
		List<FluentValidation.Results.ValidationResult> list = ValidationExtensions.ValidateEach(validator, sessions);
		foreach (FluentValidation.Results.ValidationResult item in list)
		{
			if (!item.IsValid)
			{
				string verificationFailureText = null;
				// Any stops at the first error that TryMatchFirst matches, leaving the captured
				// text in verificationFailureText. That text then keys the out-of-date event
				// raised below.
				item.Errors.Any((ValidationFailure error) => ReflectionHelpers.TryMatchFirst(error.ErrorMessage, ref verificationFailureText));
				if (!string.IsNullOrEmpty(verificationFailureText))
				{
					PluginWeb_ExportResult result = PluginWeb_ExportResult.Failed(ExportStatus.FAILED, "Your application version is out of date. Please update to the latest version.", string.Empty);
					RaiseFileResult(new ExportEventArgs(result, verificationFailureText));
				}
			}
		}
		return !ValidationExtensions.HasErrors(list);
	}

	/// <summary>
	/// Further validate any upload criteria for this file (like checking for Uniformat I/O)
	/// </summary>
	protected virtual bool ValidatePreconditions(out string message)
	{
		message = string.Empty;
		return true;
	}

	/// <summary>
	/// Fills a fresh session for a job with a single file. It returns true when attaching metadata
	/// failed and the run was not cancelled; otherwise the session is added to the context and
	/// false is returned.
	/// </summary>
	private bool ExportSingleFile(ExportRequest uploadSettings, System.Threading.SynchronizationContext context, ExportSession session)
	{
		session.LinkKey = uploadSettings.GetFileKey();
		session.Remark = null;
		session.Description = string.Empty;
		session.ModelFileName = string.Empty;
		session.Drawing = null;
		// These resets give the single session a known start. In particular, Description is later
		// written as the metadata's PDF path, and an empty string is written when the subclass
		// sets none.
		session.SetIncludeDrawing(true);
		if (uploadSettings.UploadModel)
		{
			session.SetUseSimpleLayout(true);
			RunIfNotCancelled(delegate
			{
				context.Send(delegate
				{
					BeginFileUpload(session, uploadSettings);
				}, null);
			}, uploadContext);
		}
		// The file comes from the job's files by default selection. If none matches, file is null
		// and AttachMetaData falls back to the CAD file marked as the model file.
		PluginWeb_File file = uploadSettings.Job.Files.Find(DropdownPropertyDefinition.HasDefaultSelection);
		if (ExportIfNotCancelled(() => AttachMetaData(session, uploadSettings, file), uploadContext) != null && !uploadContext.Cancelled)
		{
			return true;
		}
		uploadContext.Sessions.Add(session);
		return false;
	}

	/// <summary>
	/// Builds one session per model or IFC file in the job and returns true as soon as a file's
	/// export or metadata step fails, after raising that file's result. Returns false when there
	/// are no model files or when every file succeeded.
	/// </summary>
	public virtual bool ExportModelFiles(ExportRequest uploadSettings, System.Threading.SynchronizationContext context)
	{
		PluginWeb_ExportResult result = null;
		// Looked up before the early return because model success and metadata failures are both
		// reported under the model CAD file's ExternalID, not under the loop item's own id.
		string modelExternalId = uploadSettings.CadFiles.Find((PririLorFile x) => x.ModelFile)?.ExternalID;
		if (!uploadSettings.HasModelFiles())
		{
			return false;
		}
		// Single-file jobs take their own path and skip the per-asset handling below.
		if (uploadSettings.IsSingleFile())
		{
			ExportSession singleSession = new ExportSession();
			return ExportSingleFile(uploadSettings, context, singleSession);
		}
		foreach (PluginWeb_File item in uploadSettings.Job.Files)
		{
			// Cancellation here leaves the loop quietly, keeping the sessions built so far. The
			// next RunIfNotCancelled call in ExportModel's flow, or a later check, turns it into a
			// cancel.
			if (uploadContext.Cancelled)
			{
				break;
			}
			ExportSession session = new ExportSession();
			switch (item.FileAssetType)
			{
			case AssetType.Model:
				session.SetUseSimpleLayout(true);
				// result is a captured local, and Send is synchronous, so the assignment inside
				// the delegate has happened by the time the status check below reads it.
				RunIfNotCancelled(delegate
				{
					context.Send(delegate
					{
						result = ExportModelFile(session, uploadSettings, item);
					}, null);
				}, uploadContext);
				if (result != null && result.Status != ExportStatus.SUCCESS)
				{
					RaiseFileResult(new ExportEventArgs(result, item.ExternalID));
					return true;
				}
				RunIfNotCancelled(delegate
				{
					context.Send(delegate
					{
						BeginFileUpload(session, uploadSettings);
					}, null);
				}, uploadContext);
				if (!uploadSettings.IsSingleFile())
				{
					RunIfNotCancelled(delegate
					{
						context.Send(delegate
						{
							ReportFileProgress(session, uploadSettings);
						}, null);
					}, uploadContext);
					RunIfNotCancelled(delegate
					{
						context.Send(delegate
						{
							FinishFileUpload(session, uploadSettings);
						}, null);
					}, uploadContext);
					RunIfNotCancelled(delegate
					{
						context.Send(delegate
						{
							RecordFileError(session, uploadSettings);
						}, null);
					}, uploadContext);
				}
				// The success raised here carries uploadContext.FileId, whatever the upload hooks
				// left there.
				result = PluginWeb_ExportResult.Success(uploadContext.FileId);
				RaiseFileResult(new ExportEventArgs(result, modelExternalId));
				break;
			case AssetType.IFC:
				session.SetUseSimpleLayout(false);
				RunIfNotCancelled(delegate
				{
					context.Send(delegate
					{
						result = ExportIfcFile(session, uploadSettings, item);
					}, null);
				}, uploadContext);
				if (result != null && result.Status != ExportStatus.SUCCESS)
				{
					RaiseFileResult(new ExportEventArgs(result, item.ExternalID));
					return true;
				}
				break;
			default:
				// Only Model and IFC assets are handled here. Any other type ends the whole run
				// through ExportModel's generic catch.
				throw new ArgumentException(string.Format("Unrecognized upload type - {0} \n {1}", item.Name, item.FileAssetType));
			}
			// A metadata failure is raised and stops the loop only if the run was not cancelled.
			// When it was cancelled, the session is still added and the loop's cancel check breaks
			// on the next pass.
			result = ExportIfNotCancelled(() => AttachMetaData(session, uploadSettings, item), uploadContext);
			if (result != null && !uploadContext.Cancelled)
			{
				RaiseFileResult(new ExportEventArgs(result, modelExternalId));
				return true;
			}
			uploadContext.Sessions.Add(session);
		}
		return false;
	}

	/// <summary>
	/// Runs the action only while the cancel flag is clear. Otherwise it throws
	/// OperationCanceledException, which ExportModel turns into the cancel result.
	/// </summary>
	private static void RunIfNotCancelled(Action action, UploadContext context)
	{
		if (!context.Cancelled)
		{
			action();
			return;
		}
		throw new OperationCanceledException("Excelsior Upload");
	}

	/// <summary>
	/// Function form of RunIfNotCancelled: it checks the flag before the export and returns the
	/// export's result unchanged.
	/// </summary>
	private static PluginWeb_ExportResult ExportIfNotCancelled(Func<PluginWeb_ExportResult> export, UploadContext context)
	{
		if (context.Cancelled)
		{
			throw new OperationCanceledException("Excelsior Upload");
		}
		return export();
	}

	private static PluginWeb_ExportResult CreateCancelledResult()
	{
		return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.Translate("User canceled."), string.Empty);
	}

	/// <summary>
	/// Exports each selected drawing into its own session and keeps going after a per-file failure,
	/// recording it in failed. Afterwards it asks the user about files that already exist,
	/// returning true if the user declines or if any drawing failed.
	/// </summary>
	private bool ExportDrawings(ExportRequest uploadSettings)
	{
		PluginWeb_ExportResult result = null;
		bool failed = false;
		LoadDrawingIds(uploadSettings);
		// Drawings are exported only when the job is not ready and at least one drawing is
		// selected. The existing-files prompt below runs in every case.
		if (!uploadSettings.Job.GetReady() && uploadSettings.DrawingSelection.Files.Count > 0)
		{
			foreach (PluginWeb_File f in uploadSettings.DrawingSelection.Files)
			{
				if (uploadContext.Cancelled)
				{
					// Unlike the model loop, cancellation here throws at once, ending the run
					// through ExportModel's cancel handling.
					throw new OperationCanceledException("Excelsior Upload");
				}
				ExportSession session = new ExportSession();
				syncContext.Send(delegate
				{
					result = ExportDrawingFile(session, uploadSettings, f);
				}, null);
				if (result != null)
				{
					RaiseFileResult(new ExportEventArgs(result, f.ExternalID));
					failed = true;
				}
				else
				{
					syncContext.Send(delegate
					{
						PrepareDrawingFile(session, uploadSettings, f);
					}, null);
					result = AttachMetaData(session, uploadSettings, f);
					if (result != null)
					{
						RaiseFileResult(new ExportEventArgs(result, f.ExternalID));
						failed = true;
					}
					else
					{
						uploadContext.Sessions.Add(session);
						// Successful drawings are reported with an empty FileId under the
						// drawing's own ExternalID.
						RaiseFileResult(new ExportEventArgs(PluginWeb_ExportResult.Success(string.Empty), f.ExternalID));
					}
				}
			}
		}
		result = ConfirmExistingFiles();
		if (result != null)
		{
			RaiseFileResult(new ExportEventArgs(result, string.Empty));
			return true;
		}
		return failed;
	}

	/// <summary>
	/// The order matters: the fragment check runs on the raw sessions, PrepareSessions then fills
	/// in job data and runs each session's Export, and only then does the hierarchy check see the
	/// finished sessions.
	/// </summary>
	private bool ValidateSessions(ExportRequest uploadSettings)
	{
		if (!Validate(uploadContext.Sessions, new FragmentValidator(uploadSettings.UploadModel)))
		{
			AppLogger.GetInstance().Log("Excelsior Upload: Invalid upload fragment validation.", null, false, true);
			AppLogger.GetInstance().Log("Excelsior Upload: Invalid upload fragment validation.", null, false, true);
			return false;
		}
		PrepareSessions(uploadSettings);
		if (!Validate(uploadContext.Sessions, new FileHierarchyValidator()))
		{
			AppLogger.GetInstance().Log("Excelsior Upload: Invalid file hierarchy validation.", null, false, true);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Copies job-wide values into every session, builds its geometry selection from the session
	/// note and the request file matched by LinkKey, and then calls Export with this orchestrator's
	/// program and names.
	/// </summary>
	private void PrepareSessions(ExportRequest uploadSettings)
	{
		foreach (ExportSession session in uploadContext.Sessions)
		{
			session.ProjectName = uploadSettings.Job.ModelPath;
			session.ExtraElements.AddRange(uploadSettings.Job.GetElements());
			session.ProjectKey = uploadSettings.Job.Building.ExternalID;
			session.Origin = uploadSettings.Job.Options;
			session.BaseHeight = uploadSettings.Job.Scale;
			session.Offset = uploadSettings.Job.Layout;
			session.Levels = uploadSettings.Levels;
			PluginWeb_File file = uploadSettings.FindFile(session.LinkKey);
			session.Remark = uploadSettings.GetNamingOptions().BuildGeometrySelection(session.Note, file);
			session.Export(program, documentName, projectName, additionalName);
		}
	}

	/// <summary>
	/// Returns null when the upload may go ahead, or the first failing result otherwise. Checks run
	/// in order: restrictions present, drawing count, and then, only when Settings exists, hidden
	/// files, drawing-name validation and the upload log.
	/// </summary>
	private PluginWeb_ExportResult CheckRestrictions(ExportRequest uploadSettings)
	{
		if (uploadSettings.GetSiteRestrictions() == null)
		{
			AppLogger.GetInstance().Log(string.Concat("Did not get Cad File Master for upload.", Environment.NewLine, "Returning FAIL"), null, false, false);
			return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.Translate("Could not retrieve Cad File Master from Excelsior Upload Web Service"), uploadContext.FileId);
		}
		if (ExceedsDrawingLimit(uploadSettings, out var msg))
		{
			return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, msg, uploadContext.FileId);
		}
		if (uploadSettings.Settings != null)
		{
			if (uploadSettings.Settings.UploadAllHiddden)
			{
				AppLogger.GetInstance().Log("UploadAllHidden... adding original file references to View list.", null, false, false);
				// Replaces the request's CAD file list with the one from the service. Later steps
				// such as AttachMetaData and name validation then work on this list.
				uploadSettings.CadFiles = GetHiddenFiles(uploadSettings);
			}
			AppLogger.GetInstance().Log("Doing pre-export check of Drawing Names vs. BTB", null, false, false);
			// Validates against an empty name list. Per-file errors are raised one by one, keyed
			// by file GUID, before the overall failure is returned.
			PluginCore.RPC.ValidationResult validationResult = ValidateDrawingNames(uploadSettings, new List<string>());
			if (validationResult != null)
			{
				if (validationResult.fileGUIDToError.Any())
				{
					foreach (KeyValueStringString guidToErrorPair in validationResult.fileGUIDToError)
					{
						RaiseFileResult(new ExportEventArgs(PluginWeb_ExportResult.Failed(ExportStatus.FAILED, guidToErrorPair.Value, string.Empty), guidToErrorPair.Key));
					}
					return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, string.IsNullOrEmpty(validationResult.overAllError) ? Localizer.Translate("Could not upload model and images for current selection.") : validationResult.overAllError, uploadContext.FileId);
				}
				if (!string.IsNullOrEmpty(validationResult.overAllError))
				{
					return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, validationResult.overAllError, uploadContext.FileId);
				}
			}
			// The log is saved once per request. The returned id is stored on the request, so a
			// repeated export with the same settings skips saving it again.
			if (uploadSettings.Settings.ShowUploadLogTextBox && !uploadSettings.GetUploadLogId().HasValue)
			{
				Tuple<int?, string> tuple = SaveUploadLog(uploadSettings, uploadSettings.GetUploadLogText());
				if (tuple.Item2 != null)
				{
					return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, tuple.Item2, uploadContext.FileId);
				}
				uploadSettings.SetUploadLogId(tuple.Item1);
			}
		}
		return null;
	}

	/// <summary>
	/// Turns the run's sessions into fragments and sends them. Each archive is read into memory and
	/// its temp file deleted, model payloads go to the payload cache under ids from the service,
	/// and all fragments are then uploaded in one call. Every error becomes a failed result, and
	/// the context is reset in every case.
	/// </summary>
	public virtual PluginWeb_ExportResult UploadToServer(ExportRequest uploadSettings)
	{
		try
		{
			AppLogger.GetInstance().Log("Exporting to File System", null, false, false);
			List<FragmentInfo> list = new List<FragmentInfo>();
			int num = 0;
			foreach (ExportSession session in uploadContext.Sessions)
			{
				byte[] array = File.ReadAllBytes(session.TempArchivePath);
				AppLogger.GetInstance().Log("PreUpload: Uploading fragment size = " + array.Length / 1024 + " kB", null, false, false);
				try
				{
					// Delete errors are ignored on purpose here, because the bytes are already in
					// memory and a leftover temp file does not stop the upload.
					File.Delete(session.TempArchivePath);
				}
				catch (Exception)
				{
				}
				num += array.Length;
				// A session may carry at most one main file. More than one throws, and the outer
				// catch turns that into a CONNECTION_ERROR result.
				if (session.ExportFiles.Count((ExportFile x) => x.IsMainFile) > 1)
				{
					throw new Exception("More than one main file in file " + session.LinkKey);
				}
				// Sessions with an image, an XML attribute element or the include-drawing flag
				// count as drawing fragments. These carry the bounding volume, the counts and the
				// main-file flag, while other fragments leave them unset.
				bool flag = session.ExportFiles.Exists((ExportFile x) => x is ImageFile) || session.ExportFiles.Exists((ExportFile x) => x is XmlAttributeElement) || session.GetIncludeDrawing();
				FragmentInfo fragmentInfo = new FragmentInfo
				{
					BoundingVolume = (flag ? session.Caption : null),
					FileData = array,
					FileID = session.LinkKey,
					GeometrySelection = session.Remark,
					Drawing = session.Drawing
				};
				list.Add(fragmentInfo);
				if (flag)
				{
					fragmentInfo.PolygonCount = session.Version;
					fragmentInfo.GrossPolygonCount = session.Revision;
					fragmentInfo.RoomCount = session.PageCount;
					fragmentInfo.IsMainFile = (session.GetUseSimpleLayout() || uploadSettings.IsSingleFile());
				}
			}
			ExportConfig config = uploadSettings.GetSession().GetConfig();
			PayloadCache cache = new PayloadCache(config.GetCacheUrl(), 20);
			string msg = string.Empty;
			ExportStatus exportStatus = ExportStatus.SUCCESS;
			CadServiceClientBase client = new UploadServiceClient(uploadSettings.GetAuthToken(), program, uploadSettings.GetSession().GetConfig().GetServiceUrl(), 20);
			AppLogger.GetInstance().Log("PreUpload: SessionID = Long URL Length = " + num / 1024 + " kB", null, false, false);
			try
			{
				client.PingService();
				// This predicate must match the one in the loop below. The service returns exactly
				// count ids, and num2 indexes them, so any mismatch would put ids on the wrong
				// fragment or run past the list.
				int count = uploadContext.Sessions.Count((ExportSession x) => x.ExportFiles.Any((ExportFile file) => file.IsMainFile) || x.GetUseSimpleLayout());
				List<string> payloadGuids = client.GetViewNames(count, uploadSettings.GetProject().ID);
				int num2 = 0;
				// list was built from Sessions in the same order, so index i pairs each fragment
				// with its session. num2 advances only for sessions with a payload. For example,
				// with sessions [drawing, model, drawing], count is 1 and id 0 goes to fragment 1.
				for (int i = 0; i < list.Count; i++)
				{
					FragmentInfo fragmentInfo2 = list[i];
					ExportSession current = uploadContext.Sessions[i];
					if (current.ExportFiles.Any((ExportFile x) => x.IsMainFile) || current.GetUseSimpleLayout())
					{
						string path = Path.Combine(current.WorkDirectory, current.ModelFileName);
						string payloadGuid = payloadGuids[num2];
						byte[] array2 = File.ReadAllBytes(path);
						// Each model file is hashed before being stored under its payload id. The
						// same id is then set on the fragment, linking the uploaded fragment to
						// the cached payload.
						string fileHash = HashCalculator.ComputeHash(array2);
						cache.Store(array2, Path.GetFileName(path), payloadGuid, fileHash);
						fragmentInfo2.PayloadGuid = payloadGuid;
						num2++;
					}
				}
				List<string> list3 = new List<string>();
				string note = "Completed: ";
				client.UploadFragments(uploadSettings.Levels, list.ToList(), list3, uploadSettings.Job.Building.BuildingID, uploadSettings.Job.Building.BuildingModelID, uploadSettings.Job.GetReady(), uploadSettings.Job.ModelName, uploadSettings.Job.ModelPath, uploadSettings.Job.Building.ExternalID, note);
			}
			catch (HttpRequestHelper.RequestFailedException ex)
			{
				msg = Localizer.Translate("Server request failed");
				exportStatus = ExportStatus.FAILED;
				AppLogger.GetInstance().Log(msg + "||" + ex.Message, null, false, false);
			}
			catch (CadServiceClientBase.NotAuthenticatedException ex2)
			{
				msg = Localizer.Translate("Request failed. Not authenticated");
				exportStatus = ExportStatus.SERVER_REJECTED_AUTHENTICATION;
				AppLogger.GetInstance().Log(msg + "||" + ex2.Message, null, false, false);
			}
			catch (CadServiceClientBase.RequestRefusedException ex3)
			{
				msg = Localizer.Translate("Server request failed");
				exportStatus = ExportStatus.FAILED;
				AppLogger.GetInstance().Log(msg + "||" + ex3.Message, null, false, false);
			}
			catch (CadServiceClientBase.ClientParameterException ex4)
			{
				msg = "Request failed. Client defined error. " + ex4.Message;
				exportStatus = ExportStatus.FAILED;
				AppLogger.GetInstance().Log(msg + "||" + ex4.Message, null, false, false);
			}
			catch (ApplicationContextBase.ComplexityLimitException ex5)
			{
				msg = Localizer.Translate("Could not upload files to BTB: ");
				exportStatus = ExportStatus.CONNECTION_ERROR;
				AppLogger.GetInstance().Log(msg + "||" + ex5.Message, null, false, false);
			}
			catch (ApplicationContextBase.ServiceFaultException ex6)
			{
				msg = Localizer.Translate("Error uploading to BTB ");
				exportStatus = ExportStatus.CONNECTION_ERROR;
				AppLogger.GetInstance().Log(msg + "||" + ex6.Message, null, false, false);
			}
			catch (ApplicationContextBase.ApiException ex7)
			{
				msg = Localizer.Translate("Error on Excelsior Upload Web Service");
				exportStatus = ExportStatus.FAILED;
				AppLogger.GetInstance().Log(msg + "||" + ex7.Message, null, false, false);
			}
			catch (Exception ex8)
			{
				msg = Localizer.Translate("Error uploading to BTB ");
				exportStatus = ExportStatus.CONNECTION_ERROR;
				AppLogger.GetInstance().Log(msg + "||" + ex8.ToString(), null, false, false);
			}
			AppLogger.GetInstance().Log("", null, false, false);
			if (exportStatus != ExportStatus.SUCCESS)
			{
				return PluginWeb_ExportResult.Failed(exportStatus, msg, string.Empty);
			}
			return PluginWeb_ExportResult.Success(string.Empty);
		}
		catch (Exception ex9)
		{
			AppLogger.GetInstance().Log(ex9.GetType().ToString() + "||" + ex9.Message, null, false, false);
			AppLogger.GetInstance().Log(ex9.StackTrace, null, false, false);
			return PluginWeb_ExportResult.Failed(ExportStatus.CONNECTION_ERROR, Localizer.Translate("Could not Upload files to BTB"), string.Empty);
		}
		finally
		{
			ResetContext();
		}
	}

	public void ResetContext()
	{
		uploadContext.Reset();
	}

	/// <summary>
	/// Returns null on success. It fails when the file's ExternalID has no matching CAD file; with
	/// a null file, when no CAD file is marked as model file.
	/// </summary>
	private PluginWeb_ExportResult AttachMetaData(ExportSession session, ExportRequest uploadSettings, PluginWeb_File file)
	{
		if ((file == null) ? uploadSettings.CadFiles.Exists((PririLorFile fef) => fef.ModelFile) : uploadSettings.CadFiles.Exists((PririLorFile fef) => fef.ExternalID == file.ExternalID))
		{
			PririLorFile pririLorFile = ((file == null) ? uploadSettings.CadFiles.Single((PririLorFile fef) => fef.ModelFile) : uploadSettings.CadFiles.Single((PririLorFile fef) => fef.ExternalID == file.ExternalID));
			WriteMetaData(session, uploadSettings, pririLorFile);
		}
		else
		{
			return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, Localizer.Translate("Missing information about the sheet."), uploadContext.FileId);
		}
		return null;
	}

	/// <summary>
	/// Writes the CAD file's upload metadata as XML into the session's work directory and registers
	/// that file on the session. Only properties that have a master id are included, as key/value
	/// pairs of definition id and value.
	/// </summary>
	private static void WriteMetaData(ExportSession session, ExportRequest uploadSettings, PririLorFile cadFile)
	{
		IEnumerable<PririLorProperty> enumerable = cadFile.Properties.Where((PririLorProperty x) => BoxPropertyExtensions.HasMasterId(x));
		BoxUploadMetaData boxUploadMetaData = new BoxUploadMetaData
		{
			Filename = cadFile.Name,
			FolderID = cadFile.FolderID,
			MasterID = cadFile.MasterID,
			AreaFileID = cadFile.AreaFileID
		};
		boxUploadMetaData.Properties = enumerable.Select((PririLorProperty property) => new KeyValueIntString
		{
			Key = property.PropertyDefinitionMasterID,
			Value = property.DummyString
		}).ToList();
		boxUploadMetaData.StatusCodeID = cadFile.SelectedStatusID;
		boxUploadMetaData.DbePdfFilePath = session.Description;
		boxUploadMetaData.UploadLogID = uploadSettings.GetUploadLogId();
		boxUploadMetaData.SelectedPackageID = uploadSettings.GetSelectedPackageId();
		string text = "BoxUploadMetaData.xml";
		// The fixed file name means a second call for the same work directory overwrites the
		// earlier metadata.
		string path = Path.Combine(session.WorkDirectory, text);
		XmlValueSerializer serializer = new XmlValueSerializer();
		XElement content = serializer.ToElement(boxUploadMetaData, text);
		XDocument xDocument = new XDocument();
		xDocument.Add(content);
		xDocument.Save(path);
		session.ExportFiles.Add(new ImportFormatInfo(text));
	}

	/// <summary>
	/// Builds a new service client on each call, using the request's auth token and the configured
	/// service URL.
	/// </summary>
	public CadServiceClient CreateExporter(ExportRequest uploadSettings)
	{
		return new CadServiceClient(uploadSettings.GetAuthToken(), program, uploadSettings.GetSession().GetConfig().GetServiceUrl(), null);
	}

	/// <summary>
	/// Reads Settings.ProjectID, so it needs Settings to be set. The callers here run inside
	/// CheckRestrictions' Settings check.
	/// </summary>
	public BoxFolderProvider CreateValidator(ExportRequest uploadSettings)
	{
		return new BoxFolderProvider(uploadSettings.GetAuthToken(), uploadSettings.Settings.ProjectID, uploadSettings.GetSession().GetConfig().GetBoxServiceUrl(), ProgramEnumExtensions.ToProgramEnum(program));
	}

	/// <summary>
	/// Logs the result and then invokes the file-result delegate without a null check. A handler
	/// must be registered through AddFileResultHandler before any export runs.
	/// </summary>
	protected void RaiseFileResult(ExportEventArgs args)
	{
		AppLogger.GetInstance().Log(string.Format("Document: {0} SaveStatus: {1} eventArgs.Set.Message = {2}", args.GetExportResult().FileID, args.GetExportResult().Status, args.GetExportResult().Message), null, false, true);
		fileResult(this, args);
	}

	/// <summary>
	/// Only sets the flag. A step already running finishes, and the next cancel check throws or
	/// breaks out of the loop.
	/// </summary>
	public void OnCancelRequested(object sender, EventArgs e)
	{
		uploadContext.Cancelled = true;
	}

	/// <summary>
	/// Counts selected drawings that are not already existing masters and compares that count plus
	/// the site's used drawings with its maximum. A maximum of 0 means no limit. For example, a
	/// maximum of 10, 8 used and 5 selected with 2 existing gives 3 + 8 = 11, which exceeds the
	/// limit.
	/// </summary>
	private static bool ExceedsDrawingLimit(ExportRequest uploadSettings, out string message)
	{
		SiteRestrictions siteRestrictions = uploadSettings.GetSiteRestrictions();
		int num = (from id in uploadSettings.DrawingSelection.Files
				select id.ExternalID).ToList().Count((string x) => !uploadSettings.DrawingSelection.GetExistingMasters().ContainsKey(x));
		int duplicates = uploadSettings.DrawingSelection.GetExistingMasters().Count;
		message = string.Empty;
		if (siteRestrictions.MaxDrawings > 0 && siteRestrictions.MaxDrawings < num + siteRestrictions.UsedDrawings)
		{
			message = "Could not connect to Excelsior Upload Web Service.\n\n" + string.Format("Maximum drawings allowed = {1}{0}", Environment.NewLine, siteRestrictions.MaxDrawings) + string.Format("Number of selected upload drawings = {1}{0}", Environment.NewLine, siteRestrictions.UsedDrawings) + ((duplicates > 0) ? string.Format("Master Drawing Duplicates = {1}{0}", Environment.NewLine, duplicates) : string.Empty) + string.Format("Total drawings after export = {1}", Environment.NewLine, num);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Parses the XML that starts at the first XML declaration in the text and returns the root's
	/// drawingExternalID attribute. It returns null when there is no declaration or no such
	/// attribute; malformed XML throws from XDocument.Parse.
	/// </summary>
	private static string ExtractDrawingId(string geometrySelection)
	{
		int num = geometrySelection.IndexOf("<?xml");
		if (num >= 0)
		{
			XDocument xDocument = XDocument.Parse(geometrySelection.Substring(num));
			if (xDocument.Root.Attribute("drawingExternalID") != null)
			{
				return xDocument.Root.Attribute("drawingExternalID").Value;
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Only when the selection has geometry selections, fetches the building's drawing export
	/// settings and records the drawing id found in each sheet and then each view, keyed by the
	/// fragment's DrawingExternalID.
	/// </summary>
	private void LoadDrawingIds(ExportRequest uploadSettings)
	{
		if (!uploadSettings.DrawingSelection.HasGeometrySelections())
		{
			return;
		}
		DrawingExportSettings settings = CreateExporter(uploadSettings).GetDrawingExportSettings(uploadSettings.Job.Building.BuildingID, uploadSettings.Job.Building.BuildingModelID);
		foreach (ViewFragment item in System.Linq.Enumerable.Concat<ViewFragment>(settings.Sheets, settings.Views))
		{
			string text = ExtractDrawingId(item.GeometrySelection);
			if (text != null)
			{
				uploadContext.DrawingIds.Add(item.DrawingExternalID, text);
			}
		}
	}

	/// <summary>
	/// Asks the user with a blocking OK/Cancel dialog whether to go on when any files already
	/// exist. Any answer other than OK gives a REFILL_OPTIONS failure with a null FileId; otherwise
	/// it returns null.
	/// </summary>
	private PluginWeb_ExportResult ConfirmExistingFiles()
	{
		if (uploadContext.ExistingFiles.Count > 0)
		{
			string text = string.Empty;
			if (uploadContext.ExistingFiles.Count == 1)
			{
				text = "File " + uploadContext.ExistingFiles.Values.First() + " already exists under specified Revit Family Type Path.\n\nContinuing upload may produce Renaming Errors on site.\n\nDo you want to continue?";
			}
			else if (uploadContext.ExistingFiles.Count > 1)
			{
				text = "File " + string.Join(",", uploadContext.ExistingFiles.Values) + " already exist under specified Revit Family Type Path.\n\nContinuing upload may produce Renaming Errors on site.\n\nDo you want to continue?";
			}
			if (System.Windows.MessageBox.Show(text + Environment.NewLine + "Do you want to continue?", "FILE(S) EXIST!", System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
			{
				return PluginWeb_ExportResult.Failed(ExportStatus.REFILL_OPTIONS, Localizer.Translate("Upload Aborted due to existing file(s)."), null);
			}
		}
		return null;
	}

	private PluginCore.RPC.ValidationResult ValidateDrawingNames(ExportRequest uploadSettings, List<string> names)
	{
		return CreateValidator(uploadSettings).ValidateDrawingNames(uploadSettings.CadFiles, names, uploadSettings.Job.Building.BuildingBaseID, false);
	}

	private List<PririLorFile> GetHiddenFiles(ExportRequest uploadSettings)
	{
		List<KeyValueStringString> list = new List<KeyValueStringString>();
		foreach (PluginWeb_File item in uploadSettings.DrawingSelection.Files)
		{
			list.Add(new KeyValueStringString
			{
				Key = item.ExternalID,
				Value = FormatFileName(item.FileName, item.SheetNumber, uploadSettings.GetNamingOptions().NameFormatIndex)
			});
		}
		return CreateValidator(uploadSettings).GetHiddenFiles(list, uploadSettings.HasModelFiles(), FileNameHelper.ToSafeFileName(uploadSettings.Job.ModelPath), uploadSettings.Job.Building.BuildingModelID, uploadSettings.Job.Building.BuildingBaseID);
	}

	/// <summary>
	/// Saves the log text through a new folder provider. It never throws: it returns the new id
	/// with a null message on success, or a null id with an error text, where service errors get an
	/// HTTP error text and all others a generic message.
	/// </summary>
	private static Tuple<int?, string> SaveUploadLog(ExportRequest uploadSettings, string logText)
	{
		try
		{
			return new Tuple<int?, string>(new BoxFolderProvider(uploadSettings.GetAuthToken(), uploadSettings.Settings.ProjectID, uploadSettings.GetSession().GetConfig().GetBoxServiceUrl(), CADProgramEnum.Revit).SaveUploadLog(logText), null);
		}
		catch (Exception ex)
		{
			string text = ((ex is BoxFolderProvider.ApiException || ex is BoxFolderProvider.ApiAuthException) ? ("HTTP error: " + ex.Message) : ("Could not save upload log due to an unknown error. Upload not continued." + Environment.NewLine + Environment.NewLine + "Please contact support at support@weldetra.com" + Environment.NewLine));
			AppLogger.GetInstance().Log(ex.GetType().ToString() + "||" + ex.Message, null, false, false);
			AppLogger.GetInstance().Log(ex.StackTrace, null, false, false);
			return new Tuple<int?, string>(null, text);
		}
	}

	/// <summary>
	/// Builds the display name from the format index. With "Plan" and sheet "A101": 0 gives "Plan",
	/// 1 gives "A101", 2 gives "A101_Plan" and 3 gives "Plan_A101". A null sheet number or an
	/// unknown index keeps the file name.
	/// </summary>
	private static string FormatFileName(string fileName, string sheetNumber, int formatIndex)
	{
		if (sheetNumber == null)
		{
			return fileName;
		}
		switch (formatIndex)
		{
		case 0:
			return fileName;
		case 3:
			return fileName + "_" + sheetNumber;
		case 2:
			return sheetNumber + "_" + fileName;
		case 1:
			return sheetNumber;
		default:
			return fileName;
		}
	}

	/// <summary>
	/// Unlike OnCancelRequested, this can also clear the flag, which lets a caller reuse the
	/// orchestrator after a cancelled run.
	/// </summary>
	public void SetCancelled(bool cancelled)
	{
		uploadContext.Cancelled = cancelled;
	}
}
