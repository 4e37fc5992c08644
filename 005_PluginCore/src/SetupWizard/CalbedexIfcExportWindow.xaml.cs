/*
 * A WPF dialog that runs a multi-page export wizard. The navigator control holds the pages and the
 * export options, and the window copies its button states and title into an options object bound
 * as DataContext. State changes from the navigator are marshalled to the UI thread and copied into
 * that object, and page changes record the selected index. The Confirmed flag on the export
 * options reports how the dialog ended.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using Document = Autodesk.Revit.DB.Document;

namespace SetupWizard
{
    public sealed partial class WizardWindow : Window
    {
        public WizardWindow()
        {
            InitializeComponent();
            Title += ResourceText.GetString(-417498579);
            // SetOptions must run before any GetOptions call. Otherwise DataContext is null and
            // the property assignments below throw.
            SetOptions(new WizardContext.WizardOptions());
            GetOptions().CalbedexLogo = EmbeddedResourceLoader.LoadEmbeddedImage(
                System.Reflection.Assembly.GetExecutingAssembly(),
                ResourceText.GetString(-417498590));
            // In the designer no handlers are attached, so the navigator's live state is never
            // read.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                navigator.AddStateChangedHandler(model_PropertyChanged);
                navigator.AddPageChangedHandler(navigator_PageChanged);

                // Fills the button states and title once, before any navigator event has fired.
                model_PropertyChanged(null, null);
            }
        }

        public ExportOptions GetSession()
        {
            return navigator.GetExportOptions();
        }

        void model_PropertyChanged(object sender, EventArgs e)
        {
            // Runs update synchronously on the UI thread, so state events raised on other threads
            // can safely change bound properties.
            Dispatcher.Invoke((MethodInvoker)update);
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            navigator.GoNext();
        }

        private void navigator_PageChanged(object sender, EventArgs e)
        {
            GetOptions().MenuSelectedIndex = navigator.SelectedIndex;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            PluginEntry.RegisterCommands();
            GetSession().Confirmed = false;
            Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            navigator.GoBack();
            GetOptions().MenuSelectedIndex = navigator.SelectedIndex;
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            GetSession().Confirmed = true;
            // Uses Hide instead of Close so OnClosing does not run and reset Confirmed; the caller
            // reads it as true.
            Hide();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            GetSession().Confirmed = false;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Any close path, including the title-bar button, ends the dialog unconfirmed.
            GetSession().Confirmed = false;
            base.OnClosing(e);
        }

        private void update()
        {
            GetOptions().NextEnabled = navigator.NextEnabled;
            GetOptions().PrevEnabled = navigator.PrevEnabled;
            GetOptions().ExportEnabled = navigator.ExportEnabled;
            GetOptions().CancelEnabled = navigator.CancelEnabled;
            GetOptions().CancelName = ResourceText.GetString(-417498546);
            GetOptions().Title = navigator.Title;
        }

        public WizardContext.WizardOptions GetOptions()
        {
            // Any DataContext of another type makes this cast throw InvalidCastException.
            return (WizardContext.WizardOptions)DataContext;
        }

        public void SetOptions(WizardContext.WizardOptions root)
        {
            DataContext = root;
        }

        internal void ApplyDocument(Document _currentDocument)
        {
            GetSession().SetDocument(_currentDocument);
        }

        internal void ApplySheets(BuildSession session)
        {
            GetSession().Session = session;
            // The same session goes to both the export options and the navigator.
            navigator.SetSession(session);
        }
    }
}
