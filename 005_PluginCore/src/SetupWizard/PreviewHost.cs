/*
 * Hosts a web view inside the container panel and points it at an address built from texts and a
 * number. SetHostedElement must run first, because it stores the view and adds it to the panel
 * only once; until then UpdatePreview does nothing. HandleUnloaded and Dispose both take the view
 * back out of the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace SetupWizard
{
    /// <summary>
    /// A control which hosts a web view and points it at a preview address
    /// built from the current progress value and status texts.
    /// </summary>
    [ComVisible(false)]
    public partial class PreviewHost : UserControl, IDisposable
    {
        private WebView webView;

        public PreviewHost()
        {
            InitializeComponent();
        }

        public void SetHostedElement(WebView webView_in)
        {
            webView = webView_in;
            if (!container.Children.Contains((UIElement)webView))
                container.Children.Add((UIElement)webView);
        }

        public void HandleUnloaded(object sender, EventArgs e)
        {
            container.Children.Remove((UIElement)webView);
        }

        public void UpdatePreview(int i, string custom, string timeLeft)
        {
            // Parts are joined with single spaces, so i = 5 with a null timeLeft gives custom + "
            // 5 " with a trailing space. The result is used only if it parses as an absolute URI.
            string source = JoinParts(new string[] { custom, i.ToString(), timeLeft ?? string.Empty });
            Uri uri;
            if (webView != null && Uri.TryCreate(source, UriKind.Absolute, out uri))
            {
                // Setting Source goes through the control's dispatcher, so callers on other
                // threads can update the preview.
                this.Dispatcher.Invoke(
                          new Action(
                            () =>
                            {
                                webView.Source = uri;
                            }
                          )
                        );
            }
        }

        private string JoinParts(string[] words)
        {
            return string.Join(" ", words);
        }

        public void Dispose()
        {
            container.Children.Remove((UIElement)webView);
        }
    }
}
