using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;

namespace BoxUpload
{
    public sealed partial class ResultsPage
    {
        /// <summary>
        /// The download hyperlink that the results template wires here: its address opens in the
        /// default browser, which downloads the file.
        /// </summary>
        private void img_DownloadClick(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink link && link.NavigateUri != null)
            {
                Process.Start(link.NavigateUri.AbsoluteUri);
            }
        }
    }
}
