using System ;
using System.Collections.Generic ;
using System.ComponentModel ;
using System.Linq ;
using System.Reflection ;
using System.Windows ;
using Autodesk.Revit.DB ;
using Autodesk.Revit.UI ;
using PluginCore.RPC ;

namespace App.Revit.Ui {

    public sealed partial class ViewPreviewWindow : Window
    {
        private PreviewControl previewControl ;

        public ViewPreviewWindow (Document document, View view )
        {
            InitializeComponent() ;
            previewControl = new PreviewControl(document, view.Id) ;
            // The control is hosted in row 0 beneath ThumbnailImage, which is declared later and
            // so draws on top.
            PreviewHost.Children.Add(previewControl) ;
            Title = view.Name ;
            Closing += new System.ComponentModel.CancelEventHandler(OnWindowClosing) ;
        }

        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The image source is dropped before the preview control is disposed. Any exception
            // from Dispose is swallowed so the window can still close.
            ThumbnailImage.Source = null ;
            try {
                previewControl.Dispose() ;
            } catch {
            } 
        }

        private void OnCloseClick(object sender, RoutedEventArgs e) {
            Close() ;
        }
    }
}
