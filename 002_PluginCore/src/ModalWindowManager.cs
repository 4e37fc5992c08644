/*
 * Keeps a stack of open modal web-view windows, shows, activates and closes the top one, and
 * starts service loads on separate threads. The stack is static, so all instances share it, and
 * every constructor replaces it with an empty one. Windows are pushed when shown but popped only
 * in OnClosed, which the window's Closed event must reach. After popping, a reload flagged through
 * SetReloadPending loads the base service from the static host and asks it to reload the page.
 */
using BoxUpload;
using PluginCore.Shared.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Controls;

[ComVisible(false)]
public sealed partial class ModalWindowManager : IDisposable
{
	public bool IsReloadPending()
	{
		return this.reloadPending;
	}

	public void SetReloadPending(bool pending)
	{
		this.reloadPending = pending;
	}

	public ModalWindowManager(SessionCommandBase host)
	{
		this.SetHost(host);
		this.resolver = new ViewHostManager();
		// Replacing the shared stack here drops any windows recorded by an earlier instance.
		ModalWindowManager.windows = new Stack<Control>();
	}

	public Control GetTopWindow()
	{
		// A null stack skips the empty test and falls through to return null, so both a null and
		// an empty stack yield null.
		Stack<Control> stack = ModalWindowManager.windows;
		bool isEmpty;
		if (stack != null)
		{
			isEmpty = stack.Count == 0;
		}
		else
		{
			isEmpty = false;
		}
		if (isEmpty)
		{
			return null;
		}
		Stack<Control> stack2 = ModalWindowManager.windows;
		Control result;
		if (stack2 != null)
		{
			result = stack2.Peek();
		}
		else
		{
			result = null;
		}
		return result;
	}

	public string GetHostTitle()
	{
		return this.GetHost().GetSessionKey() + StringResolver.Decode(344137970);
	}

	public SessionCommandBase GetHost()
	{
		return this.host;
	}

	private void SetHost(SessionCommandBase value)
	{
		this.host = value;
	}

	/// <summary>
	/// Clears the stack without closing its windows, then disposes the view host manager when one
	/// exists.
	/// </summary>
	public void Dispose()
	{
		this.ClearStack();
		ViewHostManager viewHostManager = this.resolver;
		if (viewHostManager == null)
		{
			return;
		}
		viewHostManager.Dispose();
	}

	public void PushWindow<T>(T window) where T : WebViewWindowBase
	{
		ModalWindowManager.windows.Push(window);
	}

	/// <summary>
	/// Closes the top window without popping it; the pop happens when its Closed event reaches
	/// OnClosed. Nothing happens when the stack is empty or the top is not a WebViewWindowBase.
	/// </summary>
	public void CloseTopWindow()
	{
		ThreadMarshal.SendSync(new Action(delegate()
		{
			WebViewWindowBase dialog = this.GetTopWindow() as WebViewWindowBase;
			if (dialog == null)
			{
				return;
			}
			dialog.Close();
		}), null);
	}

	public void ClearStack()
	{
		while (ModalWindowManager.windows.Count > 0)
		{
			ModalWindowManager.windows.Pop();
		}
	}

	public void PushAndShow<T>(T window) where T : WebViewWindowBase
	{
		ModalWindowManager.windows.Push(window);
		DialogService.GetInstance().ShowWindow(window, null, null);
	}

	/// <summary>
	/// A call made while another is running is logged and returns default(T) instead of running.
	/// The flag is reset even if work throws, so later calls are not refused.
	/// </summary>
	public T RunExclusive<T>(Func<T> work)
	{
		if (this.isBusy)
		{
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344137956), null, false, false);
			return default(T);
		}
		this.isBusy = true;
		try
		{
			return work();
		}
		finally
		{
			this.isBusy = false;
		}
	}

	public void RunExclusive(Action work)
	{
		if (this.isBusy)
		{
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344137956), null, false, false);
			return;
		}
		this.isBusy = true;
		try
		{
			work();
		}
		finally
		{
			this.isBusy = false;
		}
	}

	/// <summary>
	/// The log entry is written right after the thread starts, so it can come before ClearBindings
	/// has finished.
	/// </summary>
	public void StartLoad(ServiceWebView page)
	{
		this.StartThread(new Action(page.ClearBindings));
		ErrorLogger.GetInstance().Log(StringResolver.Decode(344141611), null, false, false);
	}

	public void LoadService<T>(ServiceWebView page, Action<T> callback) where T : BaseClientService, new()
	{
		ModalWindowManager.ServiceLoader<T> loader = new ModalWindowManager.ServiceLoader<T>
		{
			Callback = callback,
			Page = page
		};
		ErrorLogger.GetInstance().Log(StringResolver.Decode(344141639), null, false, false);
		this.StartThread(new Action(loader.Execute));
		// Both log entries are written around starting the thread, not after the callback has run.
		ErrorLogger.GetInstance().Log(StringResolver.Decode(344141668) + typeof(T).Name, null, false, false);
	}

	/// <summary>
	/// Closing any window wired to this handler clears the whole stack and disposes the view host
	/// manager.
	/// </summary>
	public void OnClosing(object sender, CancelEventArgs e)
	{
		this.Dispose();
	}

	public void OnClosed(object sender, EventArgs e)
	{
		((WebViewWindowBase)sender).Closed -= this.OnClosed;
		try
		{
			ModalWindowManager.windows.Pop();
			this.ReloadIfPending();
		}
		catch (Exception value)
		{
			// An empty stack makes Pop throw; that failure and any failure from the reload are
			// written to the console instead of propagating.
			Console.WriteLine(value);
		}
	}

	private void ReloadIfPending()
	{
		if (this.IsReloadPending())
		{
			ServiceWebView page = this.resolver.GetHost(ModalWindowManager.LoadMode.Static);
			this.LoadService<BaseClientService>(page, delegate(BaseClientService service)
			{
				service.ReloadPage();
			});
			// The flag is cleared once the load thread starts, before the page has actually
			// reloaded.
			this.SetReloadPending(false);
		}
	}

	private void StartThread(Action action)
	{
		// Each call creates a new foreground thread, which keeps the process alive until the
		// action returns.
		Thread thread = new Thread(delegate()
		{
			action();
		});
		thread.Start();
	}

	public void ActivateTopWindow()
	{
		DialogService.GetInstance().ActivateWindow(this.GetTopWindow() as WebViewWindowBase);
	}

	private bool isBusy;

	private static Stack<Control> windows;

	private bool reloadPending;

	public readonly ViewHostManager resolver;

	private SessionCommandBase host;

	public enum LoadMode
	{
		Static,
		Dynamic
	}

	private sealed partial class ServiceLoader<T> where T : BaseClientService, new()
	{
		public Action<T> Callback;

		public ServiceWebView Page;

		/// <summary>
		/// Runs on its own thread and blocks until the page has signalled that the service is ready.
		/// </summary>
		internal void Execute()
		{
			this.Callback(this.Page.GetServiceAsync<T>().Result);
		}
	}
}
