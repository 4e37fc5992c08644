/*
 * Shows a hosted web view inside the control's grid and points it at an address built from an id.
 * SetImage must run first, since SetImageSource does nothing while no view is set. Removing the
 * view from the grid is shared by the event handler and Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace BoxUpload
{
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public partial class ImageView : UserControl, IDisposable
	{
		private ServiceWebView webView;

		public ImageView()
		{
			ComponentLoader.Load(this, StringResolver.Decode(344140738));
		}

		public void SetImage(ServiceWebView view)
		{
			webView = view;
			// The check keeps repeated calls from adding the same view to the grid twice.
			if (!RootGrid.Children.Contains(webView))
			{
				RootGrid.Children.Add(webView);
			}
		}

		public void RemoveImageFromGrid(object sender, EventArgs e)
		{
			RootGrid.Children.Remove(webView);
		}

		public void SetImageSource(int id, string prefix, string suffix)
		{
			SourceUpdate update = new SourceUpdate();
			update.Owner = this;
			string idText = id.ToString();
			// A null suffix falls back to a resolved default string.
			update.Url = JoinParts(new string[] { prefix, idText, suffix ?? StringResolver.Decode(344113857) });
			if (webView != null)
			{
				// Invoke waits until ApplySource runs on the UI thread, where the view's Source
				// may be set.
				Dispatcher.Invoke(new Action(update.ApplySource));
			}
		}

		private string JoinParts(string[] parts)
		{
			string text = StringResolver.Decode(344105391);
			return string.Join(text, parts);
		}

		public void Dispose()
		{
			RootGrid.Children.Remove(webView);
		}

		private sealed class SourceUpdate
		{
			public ImageView Owner;

			public string Url;

			internal void ApplySource()
			{
				// The Uri constructor throws if the joined text is not a valid absolute address.
				Owner.webView.Source = new Uri(Url);
			}
		}
	}
}
