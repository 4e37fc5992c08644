using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Document = Autodesk.Revit.DB.Document;
using View = Autodesk.Revit.DB.View;
using PreviewControl = Autodesk.Revit.UI.PreviewControl;

namespace BoxUpload
{
    public sealed class PreviewWindow : Window, IComponentConnector
    {
        private PreviewControl previewControl;
        internal Grid previewHost;
        internal Image thumbnailImage;
        private bool _contentLoaded;

        public PreviewWindow(Document document, View view)
        {
            InitializeComponent();
            previewControl = new PreviewControl(document, view.Id);
            previewHost.Children.Add(previewControl);
            Title = view.Name;
            // Releases the image source and the preview control when the window closes, because
            // the control holds Revit view resources that outlive the window otherwise.
            Closing += (sender, e) =>
            {
                thumbnailImage.Source = null;
                try
                {
                    // Disposal errors are swallowed so that closing the window always completes.
                    previewControl.Dispose();
                }
                catch
                {
                }
            };
        }

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
#pragma warning disable 612, 618
            Application.LoadComponent((object)this, new Uri(StringResolver.Decode(344087204), UriKind.Relative));
#pragma warning restore 612, 618
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int xuid, object target)
        {
            switch (xuid)
            {
                case 1:
                    previewHost = (Grid)target;
                    break;
                case 2:
                    thumbnailImage = (Image)target;
                    break;
                case 3:
                    ((ButtonBase)target).Click += new RoutedEventHandler(CloseBtn_OnClick);
                    break;
                default:
                    // Unknown connection ids mark the component as loaded instead of throwing.
                    _contentLoaded = true;
                    break;
            }
        }

        private void CloseBtn_OnClick(object sender, RoutedEventArgs e) => Close();
    }
}
