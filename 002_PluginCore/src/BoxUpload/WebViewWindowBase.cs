/*
 * An abstract window that hosts a caller-supplied ServiceWebView inside RootGrid. Subclasses
 * supply only a content name for the title. The constructor builds the title from the CAD program
 * and user name, sets the size, style and icon, and hooks Closing so the view is detached when the
 * window closes. Navigation requests are wrapped in small helper objects and run through
 * Dispatcher.Invoke, so the Source change happens on the window's thread.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
namespace BoxUpload
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public abstract partial class WebViewWindowBase : System.Windows.Window, System.IDisposable
	{
		private readonly ServiceWebView webView;
		protected abstract string GetContentName();
		protected WebViewWindowBase(ServiceWebView webView, int height, int width)
		{
			this.InitializeComponent();
			this.webView = webView;
			PluginCore.RPC.CADServiceCommandsCADProgramEnum program = CadProgramRegistry.GetProgram();
			string programText;
			// A blank program text leaves the program part of the title empty.
			if (string.IsNullOrWhiteSpace(program.ToString()))
			{
				programText = string.Empty;
			}
			else
			{
				program = CadProgramRegistry.GetProgram();
				programText = program.ToString();
			}
			string programName = programText;
			// The user name is wrapped in two resolved strings only when it is not blank.
			// Otherwise that part adds nothing to the title.
			string userPart = !string.IsNullOrWhiteSpace(CadProgramRegistry.GetUserName()) ? StringResolver.Decode(344124487) + CadProgramRegistry.GetUserName() + StringResolver.Decode(344073336) : string.Empty;
			this.Title = StringResolver.Decode(344092243) + programName + StringResolver.Decode(344140303) + userPart + StringResolver.Decode(344073742) + this.GetContentName();
			this.Height = (double)height;
			this.Width = (double)width;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnWindowClosing);
			WindowStyleBinder.SetStyle(this, StringResolver.Decode(344140344));
			this.Icon = ResourceLoader.LoadImage(StringResolver.Decode(344140335));
			// The view can only be added after InitializeComponent has created RootGrid.
			this.RootGrid.Children.Add(webView);
		}
		public virtual void OnWindowClosing(object sender, System.EventArgs e)
		{
			// Unsubscribing first means a repeated Closing event does not run Dispose again
			// through this handler.
			this.Closing -= new System.ComponentModel.CancelEventHandler(this.OnWindowClosing);
			this.Dispose();
		}
		public virtual void NavigateTo(string url)
		{
			WebViewWindowBase.SourceUrlNavigation navigation = new WebViewWindowBase.SourceUrlNavigation();
			navigation.Host = this;
			navigation.Url = url;
			this.Dispatcher.Invoke(new System.Action(navigation.Navigate));
		}
		/// <summary>
		/// The parts are joined as first, middle, last. For example, ("a", "c", "b") joins to "a",
		/// then "b", then "c" with the separator between them. Unlike NavigateTo, this method does
		/// nothing when no web view was given.
		/// </summary>
		public virtual void NavigateToJoined(string first, string last, string middle)
		{
			WebViewWindowBase.JoinedUrlNavigation navigation = new WebViewWindowBase.JoinedUrlNavigation();
			navigation.Host = this;
			navigation.Url = this.JoinUrlParts(new string[]{first, middle, last});
			if (this.webView != null)
			{
				this.Dispatcher.Invoke(new System.Action(navigation.Navigate));
			}
		}
		protected string JoinUrlParts(string[] parts)
		{
			return string.Join(StringResolver.Decode(344105391), parts);
		}
		public void Dispose()
		{
			// This only removes the view from RootGrid. The Contains check makes a second call do
			// nothing.
			if (this.RootGrid.Children.Contains(this.webView))
			{
				this.RootGrid.Children.Remove(this.webView);
			}
		}
		private sealed class SourceUrlNavigation
		{
			public WebViewWindowBase Host;
			public string Url;
			internal void Navigate()
			{
				// System.Uri throws UriFormatException when Url is not an absolute, well-formed
				// URI.
				this.Host.webView.Source = new System.Uri(this.Url);
			}
		}
		private sealed class JoinedUrlNavigation
		{
			public WebViewWindowBase Host;
			public string Url;
			internal void Navigate()
			{
				this.Host.webView.Source = new System.Uri(this.Url);
			}
		}
	}
}
