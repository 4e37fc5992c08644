/*
 * Base for the comments plugin command. Before starting it requires a current site and Comments
 * module access, and it sets up a Dynamic and a Static web host. Messages from MessageNotifier
 * reach HandleCommand, which forwards them to the client in the Static host, while each result
 * reloads that page.
 */
using System;
using System.Linq;
using PluginCore.Comments;
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;

/// <summary>
///     This is the Comment-Manager Plugin.
/// </summary>
internal abstract class CommentsModule : SessionCommandBase
{
	public MessageNotifier messenger;

	/// <summary>
	/// Static delegate shared by every instance. ResolveKey reads and invokes it under keyLock, and
	/// returns null while none is set.
	/// </summary>
	public static Func<string> KeyProvider;

	private static readonly object keyLock = new object();

	public override string GetSessionKey()
	{
		return GetSession().GetProject().PrimaryFormat().GetSummary();
	}

	public static string ResolveKey()
	{
		lock (keyLock)
		{
			Func<string> provider = KeyProvider;
			return provider == null ? null : provider();
		}
	}

	protected void AddCommentsCommand(ICommentsCommand command)
	{
		GetCommands().Add(new CommentServiceCommands(command, this));
	}

	protected sealed override void BindServices()
	{
		try
		{
			// The Dynamic host is used later by OpenDeferredWindow, and the Static host by
			// HandleCommand and OnResultReceived. If the first call throws, the second is skipped
			// and the error is logged and shown.
			GetCommandHost().resolver.CreateHost(CadProgramRegistry.GetProgramInfo(), ModalWindowManager.LoadMode.Dynamic, CadProgramRegistry.GetUserName());
			GetCommandHost().resolver.CreateHost(CadProgramRegistry.GetProgramInfo(), ModalWindowManager.LoadMode.Static, CadProgramRegistry.GetUserName());
		}
		catch (Exception ex)
		{
			ErrorLogger.GetInstance().ShowMessage(ErrorLogger.GetInstance().Log(StringResolver.Decode(344114566), ex, true, false), null);
		}
	}

	public override bool ShouldStart()
	{
		// Without a current site the user is first offered a project change. Start is refused only
		// if there is still no site or module access is denied.
		if (!GetSession().HasCurrentSite())
			SiteSelectorPane.ChangeProject();

		if (!GetSession().HasCurrentSite() || !AppSession.HasModuleAccess(CADModulesEnum.Comments, true))
		{
			Stop();
			return false;
		}
		return GetSession().HasCurrentSite();
	}

	protected sealed override void OnReady()
	{
		Action<string, MessageNotifier.MessageKind, int> mainThreadAction =
			delegate(string s, MessageNotifier.MessageKind type, int i)
			{
				this.HandleCommand(s, type, i);
			};

		messenger = new MessageNotifier(mainThreadAction);
	}

	public void OpenDeferredWindow(int mode)
	{
		ServiceWebView service = GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Dynamic);

		ThreadMarshal.SendSync(() =>
		{
			// GetProjectId returns int?, and .Value throws InvalidOperationException when the site
			// has no project id.
			int? siteId = GetCurrentSession().GetCurrentSite().GetProjectId();

			var window = new CustomNameProvider(service, siteId.Value, mode, GetCommandHost().GetHostTitle());

			window.Closed += GetCommandHost().OnClosed;

			GetCommandHost().PushAndShow(window);
		}, null);
	}

	public void ShowBusy()
	{
		GetCommandHost().SetReloadPending(true);
	}

	public void ShowCommentsPanel()
	{
		ErrorLogger.GetInstance().Log(StringResolver.Decode(344114654) + ResolveKey(), null, false, false);

		ThreadMarshal.SendSync(OpenCommentsWindow, null);
	}

	protected override void HandleCommand(string taskType, MessageNotifier.MessageKind m, int i)
	{
		ServiceWebView service = GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Static);
		GetCommandHost().LoadService<CommentClientService>(service, client =>
		{
			client.SendMessage(taskType, m, i);
		});
	}

	protected override void OnResultReceived(OperationCompletedEventArgs e)
	{
		base.OnResultReceived(e);

		// Access is checked again on every result, so access lost mid-session stops the module and
		// shows the denial in place of a reload.
		if (!AppSession.HasModuleAccess(CADModulesEnum.Comments, false))
		{
			Stop();
			OnSessionStopping();
			AppSession.ShowAccessDeniedMessage();
			return;
		}

		ServiceWebView service = GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Static);
		GetCommandHost().LoadService<CommentClientService>(service, client => client.ReloadPage());
	}

	private void OpenCommentsWindow()
	{
		ServiceWebView service = GetCommandHost().resolver.CreateTypedHostWithExtras<ImageViewerWindow>(
			GetCommands().Cast<CommandModuleBase>().ToList());

		int? siteId = GetCurrentSession().GetCurrentSite().GetProjectId();

		var commentViewForm = new ImageViewerWindow(service, siteId.Value, GetCommandHost().GetHostTitle());

		commentViewForm.Closed += GetCommandHost().OnClosed;

		// Loading starts and the page reload is queued before the window is pushed and shown.
		GetCommandHost().StartLoad(service);

		GetCommandHost().LoadService<CommentClientService>(service, client => client.ReloadPage());

		GetCommandHost().PushAndShow(commentViewForm);
	}
}
