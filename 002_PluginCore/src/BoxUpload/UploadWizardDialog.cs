/*
 * Hosts a multi-page export wizard, copies its button states and title into a WizardState view
 * model, and reports the outcome through the session's IsValid flag. The session comes from the
 * wizard's options, and callers supply the document and format profile through ApplyDocument and
 * SetSettings. Export sets IsValid true and only hides the window, so OnClosing, which clears the
 * flag on every close, does not run. Cancel, finish and closing all leave the flag false. Wizard
 * events drive UpdateWizardMenu and the menu index.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace BoxUpload
{
    /// <summary>
    /// Logique d'interaction pour ShortcutMenu.xaml
    /// </summary>
    public sealed partial class UploadWizardDialog : Window
    {
        public UploadWizardDialog()
        {
            InitializeComponent();
			Title += StringResolver.Decode(344075667);
            // Set after InitializeComponent and before the logo line, because GetViewModel reads
            // DataContext.
            SetViewModel(new ExportWizardWindow.WizardState());
			GetViewModel().CalbedexLogo = EmbeddedResourceLoader.LoadResourceImage(System.Reflection.Assembly.GetExecutingAssembly(), StringResolver.Decode(344075676));

            // Skipped in the designer. The direct call fills the button states once, before any
            // wizard event fires.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                wizard.AddInitialized(OnWizardMenuChanged);
                wizard.AddNavigated(OnWizardNavigated);

                OnWizardMenuChanged(null, null);
            }
        }

        // --------------------------------------------------
        // Accessors
        // --------------------------------------------------

        public UploadSession GetSession()
        {
            return wizard.GetOptions();
        }

        public ExportWizardWindow.WizardState GetViewModel()
        {
            return (ExportWizardWindow.WizardState)DataContext;
        }

        public void SetViewModel(ExportWizardWindow.WizardState wizardViewModel)
        {
            DataContext = wizardViewModel;
        }

        internal void ApplyDocument(Autodesk.Revit.DB.Document document)
        {
            GetSession().Initialize(document);
        }

        internal void SetSettings(FormatProfile viewData)
        {
            // The session's AuthContext and the wizard options both receive the same profile.
            GetSession().AuthContext = viewData;
            wizard.SetOptions(viewData);
        }

        // --------------------------------------------------
        // Events
        // --------------------------------------------------
        private void OnFinishClick(object sender, RoutedEventArgs e)
        {
            CadServiceBridge.InitializeAssembly();
            GetSession().IsValid = false;
            Close();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            wizard.Confirm();
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            wizard.GoToPreviousPage();
            // Keeps the menu selection in step with the wizard page after going back.
            GetViewModel().MenuSelectedIndex = wizard.SelectedIndex;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Hide rather than Close keeps IsValid true, because OnClosing would reset it. The
            // caller can then read the session from the hidden window.
            GetSession().IsValid = true;
            Hide();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            GetSession().IsValid = false;
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Any close, including the window's own close button, ends with the session marked not
            // valid.
            GetSession().IsValid = false;
            base.OnClosing(e);
        }

        private void OnWizardMenuChanged(object sender, EventArgs e)
        {
            // Invoke runs the update synchronously on the window's UI thread, whatever thread
            // raised the event.
            Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(UpdateWizardMenu));
        }

        private void OnWizardNavigated(object sender, EventArgs e)
        {
            GetViewModel().MenuSelectedIndex = wizard.SelectedIndex;
        }

        private void UpdateWizardMenu()
        {
            ExportWizardWindow.WizardState wizardViewModel = GetViewModel();
            wizardViewModel.PrevEnabled = wizard.PrevEnabled;
            wizardViewModel.NextEnabled = wizard.NextEnabled;
            wizardViewModel.ExportEnabled = wizard.ExportEnabled;
            wizardViewModel.CancelEnabled = wizard.CancelEnabled;

            // The cancel caption is reset to the same resolved string on each update.
            wizardViewModel.CancelName = StringResolver.Decode(344075760);

            wizardViewModel.Title = wizard.Title;
        }
    }
}
