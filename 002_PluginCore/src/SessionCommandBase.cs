/*
 * Base for commands tied to a logged-in AppSession. Create logs in and returns null unless the
 * session is connected. It then builds the subclass and calls ConfigureInstance, Initialize and
 * OnCreated in that order. Initialize hooks three session events, runs the abstract setup hooks in
 * a fixed order, and registers the collected commands with a ModalWindowManager. Stop and a logout
 * end in Detach, which unhooks the events, runs OnDetach and calls Dispose; Dispose also unhooks
 * them and sets the session to null.
 */
using BoxUpload;
using PluginCore.RPC.Commands;
using PluginCore.Shared.Services;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

	[ComVisible(false)]
	public abstract class SessionCommandBase : IDisposable
	{
		/// <summary>
		/// Set at the end of Initialize; a second Initialize call on the same instance throws.
		/// </summary>
		private bool initialized;

		/// <summary>
		/// Guards only disposal of the command host; unhooking and clearing the session in Dispose
		/// run on every call.
		/// </summary>
		private bool disposed;

		private AppSession session;

		private List<AbstractServiceCommand> commands;

		private SessionCommands sessionCommands;

		private ModalWindowManager commandHost;

		protected AppSession GetSession()
		{
			return session;
		}

		private void SetSession(AppSession value)
		{
			session = value;
		}

		public List<AbstractServiceCommand> GetCommands()
		{
			return commands;
		}

		private void SetCommands(List<AbstractServiceCommand> value)
		{
			commands = value;
		}

		public SessionCommands GetSessionCommands()
		{
			return sessionCommands;
		}

		private void SetSessionCommands(SessionCommands value)
		{
			sessionCommands = value;
		}

		public ModalWindowManager GetCommandHost()
		{
			return commandHost;
		}

		private void SetCommandHost(ModalWindowManager value)
		{
			commandHost = value;
		}

		protected static T Create<T>(object[] args) where T : SessionCommandBase
		{
			T result = null;
			// A null or unconnected session makes Create return null before anything is
			// constructed.
			AppSession appSession = AppSession.Login();
			if (appSession == null)
			{
				return null;
			}
			if (!appSession.IsConnected())
			{
				return null;
			}
			try
			{
				// Uses the parameterless constructor, public or not. If T lacks one, the
				// MissingMethodException is logged and null returned; exceptions thrown by the
				// constructor itself are not caught here.
				result = (T)Activator.CreateInstance(typeof(T), nonPublic: true);
			}
			catch (MissingMethodException ex)
			{
				ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344138413), typeof(T)), ex, false, true);
				return null;
			}
			// ConfigureInstance sees args before any hook runs, so subclasses can set fields the
			// hooks rely on; OnCreated runs after registration is complete.
			result.ConfigureInstance(args);
			result.Initialize(appSession);
			result.OnCreated(args);
			return result;
		}

		protected abstract void RegisterCommands();

		protected abstract void OnStart();

		protected abstract void OnSessionStopping();

		protected abstract void BindServices();

		protected abstract void RegisterHandlers();

		protected abstract void OnDetach();

		protected abstract void InitializeState();

		protected abstract void HandleCommand(string p0, MessageNotifier.MessageKind p1, int p2);

		protected abstract void OnReady();

		public void Stop()
		{
			// OnStopping runs while the events are still attached; Detach then unhooks them and
			// disposes, leaving GetSession null.
			OnStopping();
			Detach();
		}

		private void Initialize(AppSession appSession)
		{
			if (initialized)
			{
				throw new InvalidOperationException(StringResolver.Decode(344138043));
			}
			if (appSession == null)
			{
				throw new ArgumentException(StringResolver.Decode(344138079));
			}
			// The containers and the host exist before any hook runs. RegisterServiceCommands
			// later iterates GetCommands and GetSessionCommands, so whatever the hooks put in them
			// gets registered.
			SetCommands(new List<AbstractServiceCommand>());
			SetSessionCommands(new SessionCommands());
			SetCommandHost(new ModalWindowManager(this));
			SetSession(appSession);
			GetSession().SiteChanged += OnSiteChanged;
			GetSession().LoggedOut += OnLoggedOut;
			GetSession().ProjectChanged += OnProjectChanged;
			BindServices();
			InitializeState();
			RegisterCommands();
			RegisterHandlers();
			RegisterServiceCommands();
			OnReady();
			// Set only after OnReady returns; if any hook throws, the flag stays false.
			initialized = true;
		}

		protected virtual void ConfigureInstance(object[] args)
		{
		}

		protected virtual void OnCreated(object[] args)
		{
		}

		private void Detach()
		{
			if (GetSession() != null)
			{
				// Dispose repeats this unhooking; removing a handler that is not attached does
				// nothing.
				GetSession().SiteChanged -= OnSiteChanged;
				GetSession().LoggedOut -= OnLoggedOut;
				GetSession().ProjectChanged -= OnProjectChanged;
			}
			OnDetach();
			Dispose();
		}

		protected virtual void OnStopping()
		{
		}

		protected AppSession GetCurrentSession()
		{
			return GetSession();
		}

		private void RegisterServiceCommands()
		{
			foreach (AbstractServiceCommand item in GetCommands())
			{
				// Each command is applied in both Dynamic and Static load modes, and the session
				// commands are applied the same way after the loop.
				GetCommandHost().resolver.ApplyBehaviour<AbstractServiceCommand>(ModalWindowManager.LoadMode.Dynamic, item);
				GetCommandHost().resolver.ApplyBehaviour<AbstractServiceCommand>(ModalWindowManager.LoadMode.Static, item);
			}
			GetCommandHost().resolver.ApplySessionCommands(ModalWindowManager.LoadMode.Dynamic, GetSessionCommands());
			GetCommandHost().resolver.ApplySessionCommands(ModalWindowManager.LoadMode.Static, GetSessionCommands());
		}

		private void OnSiteChanged(object sender, OperationCompletedEventArgs e)
		{
			// Re-registers handlers with the current access token and export request before the
			// subclass hook sees the result.
			Handlers.RegisterHandlers(GetSession().GetAuthToken().GetAccessToken(), GetSession().GetClient().GetExportRequest(), false);
			OnResultReceived(e);
		}

		protected virtual void OnResultReceived(OperationCompletedEventArgs e)
		{
		}

		private void OnProjectChanged(object sender, EventArgs e)
		{
			OnDisconnected();
		}

		protected virtual void OnDisconnected()
		{
		}

		private void OnLoggedOut(object sender, EventArgs e)
		{
			// The order is OnSessionStopping, then Stop (OnStopping, unhook, OnDetach, Dispose),
			// then OnAfterStop, which runs with the session already cleared.
			OnSessionStopping();
			Stop();
			OnAfterStop();
		}

		protected virtual void OnAfterStop()
		{
		}

		public bool CheckFlag(string name, bool defaultValue)
		{
			CadServiceClient service = GetSession().GetClient().GetService();
			return VersionChecker.CheckVersion(service, name, defaultValue);
		}

		public void Run()
		{
			// ShouldStart returns true unless overridden, so OnStart runs by default.
			if (ShouldStart())
			{
				OnStart();
			}
		}

		public ProjectViewSite GetClient()
		{
			return GetSession().GetCurrentSite();
		}

		public CadExportController GetSessionInfo()
		{
			return GetSession().GetClient();
		}

		public LoginWindow.LoginEventArgs GetDocument()
		{
			return GetSession().GetAuthToken();
		}

		public TextPreset GetWorkspace()
		{
			return GetSession().GetProject().PrimaryFormat();
		}

		public FormatProfile GetContext()
		{
			return GetSession().GetProject();
		}

		public string GetSessionName()
		{
			return GetSession().GetProject().PrimaryFormat().GetCode();
		}

		public virtual string GetSessionKey()
		{
			return GetSession().GetProductName();
		}

		public virtual bool ShouldStart()
		{
			return true;
		}

		public virtual void Dispose()
		{
			if (!disposed)
			{
				// The null-conditional covers an instance disposed before Initialize created the
				// host.
				GetCommandHost()?.Dispose();
				disposed = true;
			}
			if (GetSession() != null)
			{
				GetSession().SiteChanged -= OnSiteChanged;
				GetSession().LoggedOut -= OnLoggedOut;
				GetSession().ProjectChanged -= OnProjectChanged;
			}
			SetSession(null);
		}
	}
