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

    public sealed partial class SetupWizardWindow : Window
    {
        public SetupWizardWindow ()
        {
            InitializeComponent() ;
            Title += ResourceStrings.hws(445981511) ;
            SetState(new dje_qT477WWFK6U9DU9QM9R9LUGRQ4HWFZ87JP9DN8GEFWGM9RRKEDXFDXSC2D5X6NN3M9RHWXQ4VBZZ42_ejd.WizardState()) ;
            GetState().CalbedexLogo = ImageLoader.dxv(Assembly.GetExecutingAssembly(), ResourceStrings.hws(445981512)) ;
            // In the designer Pages is not live, so the handlers and the first refresh are
            // skipped. Outside it, the direct call fills the button states before any page event
            // fires.
            if (!DesignerProperties.GetIsInDesignMode(this)) {
                Pages.mim(new System.EventHandler(OnPagesChanged)) ;
                Pages.mik(new System.EventHandler((object sender, System.EventArgs e) => {
                    GetState().MenuSelectedIndex = Pages.SelectedIndex ;
                })) ;
                OnPagesChanged(null, null) ;
            }
        }

        public ExportOptions GetSession() {
            return Pages.mio() ;
        }

        private void OnPagesChanged(object sender, System.EventArgs e)
        {
            // Pages may raise this from a thread other than the window's. Invoke runs UpdateState
            // on the UI thread and waits until it finishes.
            Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(UpdateState)) ;
        }

        private void OnNextClick(object sender, RoutedEventArgs e)
        {
            Pages.mis() ;
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            Pages.miv() ;
            // The back step writes the menu index itself, as well as through the selection
            // handler, so the side list follows the page shown.
            GetState().MenuSelectedIndex = Pages.SelectedIndex ;
        }

        private void OnFinishButtonClick(object sender, RoutedEventArgs e)
        {
            SessionManager.hif() ;
            GetSession().mcq = false ;
            Close() ;
        }

        private void OnExportClick(object sender, RoutedEventArgs e)
        {
            GetSession().mcq = true ;
            // Export only hides the window, so mcq = true survives for the caller to read. Close
            // would run OnClosing, which resets mcq to false.
            Hide() ;
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            GetSession().mcq = false ;
            Close() ;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            // Every close path, including the title-bar button, leaves mcq false. After this only
            // the hidden Export path can report true.
            GetSession().mcq = false ;
            base.OnClosing(e) ;
        }

        public dje_qT477WWFK6U9DU9QM9R9LUGRQ4HWFZ87JP9DN8GEFWGM9RRKEDXFDXSC2D5X6NN3M9RHWXQ4VBZZ42_ejd.WizardState GetState() {
            return (dje_qT477WWFK6U9DU9QM9R9LUGRQ4HWFZ87JP9DN8GEFWGM9RRKEDXFDXSC2D5X6NN3M9RHWXQ4VBZZ42_ejd.WizardState) DataContext ;
        }

        public void SetState(dje_qT477WWFK6U9DU9QM9R9LUGRQ4HWFZ87JP9DN8GEFWGM9RRKEDXFDXSC2D5X6NN3M9RHWXQ4VBZZ42_ejd.WizardState state) {
            DataContext = state ;
        }

        internal void ApplyDocument(Document document)
        {
            GetSession().mcr(document) ;
        }

        internal void SetSelectedSheet(OperationArgs args)
        {
            GetSession().mah = args ;
            Pages.miu(args) ;
        }

        private void UpdateState() {
            GetState().NextEnabled = Pages.NextEnabled ;
            GetState().PrevEnabled = Pages.PrevEnabled ;
            GetState().ExportEnabled = Pages.ExportEnabled ;
            GetState().CancelEnabled = Pages.CancelEnabled ;
            GetState().CancelName = ResourceStrings.hws(445981476) ;
            GetState().Title = Pages.Title ;
        }
    }
}
