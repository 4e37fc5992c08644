/*
 * Runs a multi-page export wizard whose header, buttons and page menu bind to a WizardState object
 * held as the window's DataContext. The page control drives navigation. Its initialized event
 * reaches SyncState, which copies the control's button flags and title into the state on the UI
 * thread. Its advanced event moves the menu highlight. The export result travels on the session
 * returned by the page control: Export marks it valid and hides the window, while Cancel or any
 * close marks it invalid. Callers supply the document and data through the internal setters.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BoxUpload
{
    public sealed partial class ExportWizardWindow : Window
    {
        #region Properties
        public UploadSession GetSession()
        {
            // Each call asks the page control for its options, so every caller reads the session
            // through the page control.
            return pageControl.GetPageOptions();
        }
        #endregion

        #region Constructor
        public ExportWizardWindow()
        {
            InitializeComponent();
            Title += StringResolver.Decode(344075667);
            // DataContext must be set here, before the next line, because GetWizardState only
            // casts DataContext.
            SetWizardState(new WizardState());
            // The logo is read from the embedded resources of this executing assembly.
            GetWizardState().CalbedexLogo = EmbeddedResourceLoader.LoadResourceImage(System.Reflection.Assembly.GetExecutingAssembly(), StringResolver.Decode(344075676));

            // In the designer no page control handlers are attached, so the state keeps its
            // default flags.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                pageControl.AddInitializedHandler(SyncState);
                pageControl.AddAdvancedHandler(OnAdvanced);
                // Runs once straight away so the buttons and title match the page control before
                // any event fires.
                SyncState(null, null);
            }

            // This indexes pageControl.pages by menu position, so the page list must have at least
            // as many pages as the menu has labels.
            UpdateMenu();
        }
        #endregion

        #region UI Events

        //Sync UI with background process
        private void SyncState(object sender, EventArgs e)
        {
            // Invoke runs UpdateDataContext synchronously on the UI thread, so events raised on
            // another thread can still update the bound state; the empty array is its argument
            // list.
            Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(UpdateDataContext), new object[] { });
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // The menu highlight is not moved here; it follows when the page control raises its
            // advanced event and OnAdvanced runs.
            pageControl.EnterCurrentPage();
        }

        private void UpdateMenu()
        {
            // With MenuSelectedIndex 1, label 1 gets white text on dark blue. Every other label
            // gets black text on a transparent background, or dark gray text if its page is
            // skipped.
            for (int i = 0; i < pageList.Items.Count; i++)
            {
                ((Label)pageList.Items[i]).Foreground = new SolidColorBrush(GetWizardState().MenuSelectedIndex == i ? Colors.White :
                    pageControl.pages[i].SkipPage ? Colors.DarkGray : Colors.Black);
                ((Label)pageList.Items[i]).Background = new SolidColorBrush(GetWizardState().MenuSelectedIndex == i ?
                    Color.FromRgb(8, 36, 107) : Colors.Transparent);
            }
        }

        private void OnAdvanced(object sender, EventArgs e)
        {
            GetWizardState().MenuSelectedIndex = pageControl.SelectedIndex;
            UpdateMenu();
        }

        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            pageControl.MoveToPreviousPage();

            // Going back raises no advanced event in this window, so the index and menu are
            // updated here directly.
            GetWizardState().MenuSelectedIndex = pageControl.SelectedIndex;
            UpdateMenu();
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            GetSession().IsValid = true;
            // Hide is used rather than Close because OnClosing sets IsValid back to false, which
            // would undo the export.
            Hide();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            GetSession().IsValid = false;
            // Close also runs OnClosing, which sets IsValid to false again.
            Close();
        }
        #endregion


        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Every real close, including the title bar button, reports the session as not valid.
            GetSession().IsValid = false;
            base.OnClosing(e);
        }

        #region DataContext Related
        public WizardState GetWizardState()
        {
            // Returns null when DataContext is unset, and throws InvalidCastException when it
            // holds another type.
            return (WizardState)DataContext;
        }

        public void SetWizardState(WizardState state)
        {
            DataContext = state;
        }
        #endregion

        #region Methods
        internal void SetDocument(Autodesk.Revit.DB.Document document)
        {
            GetSession().Initialize(document);
        }

        internal void SetViewOptions(Vector3D options)
        {
            GetSession().ApiClient = options;
        }

        internal void SetPreviewData(FormatProfile data)
        {
            GetSession().AuthContext = data;
            // The same data is stored on the session and handed to the page control.
            pageControl.SetData(data);
        }
        #endregion
        #region DataContext Updater
        private void UpdateDataContext()
        {
            GetWizardState().NextEnabled = pageControl.NextEnabled;
            GetWizardState().PrevEnabled = pageControl.PrevEnabled;
            GetWizardState().ExportEnabled = pageControl.ExportEnabled;
            GetWizardState().CancelEnabled = pageControl.CancelEnabled;
            // Resets the cancel caption to the same decoded text the field starts with.
            GetWizardState().CancelName = StringResolver.Decode(344075760);
            GetWizardState().Title = pageControl.Title;
        }
        #endregion


        //UI Mediator for header info.
        public sealed class WizardState : INotifyPropertyChanged
        {
            /// <summary>
            /// Each property setter below returns early when the value is unchanged. As a result,
            /// repeated UpdateDataContext calls with the same values raise no PropertyChanged.
            /// </summary>
            private bool prevEnabled;
            private bool nextEnabled;
            private bool exportEnabled;
            private bool cancelEnabled;
            private int menuSelectedIndex;
            private string cancelName = StringResolver.Decode(344075760);
            private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
            private System.Windows.Media.ImageSource logo;
            private string title;

            /// <summary>
            /// The null check means raising the event with no subscribers does nothing.
            /// </summary>
            private void OnPropertyChanged(string propertyName) => propertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
            {
                add { propertyChanged += value; }
                remove { propertyChanged -= value; }
            }

            #region Header Properties
            public bool PrevEnabled
            {
                get => prevEnabled;
                set
                {
                    if (prevEnabled == value) return;
                    prevEnabled = value;
                    // A binding refreshes only when the name passed here equals the bound
                    // property's name.
                    OnPropertyChanged(StringResolver.Decode(344078919));
                }
            }
            public bool NextEnabled
            {
                get => nextEnabled;
                set
                {
                    if (nextEnabled == value) return;
                    nextEnabled = value;
                    OnPropertyChanged(StringResolver.Decode(344074885));
                }
            }
            public ImageSource CalbedexLogo
            {
                get => logo;
                set
                {
                    // ImageSource is compared by reference, so a new image object always notifies.
                    if (logo == value) return;
                    logo = value;
                    OnPropertyChanged(StringResolver.Decode(344078965));
                }
            }
            public string CancelName
            {
                get => cancelName;
                set
                {
                    // Strings compare by value, so an equal new string does not notify.
                    if (cancelName == value) return;
                    cancelName = value;
                    OnPropertyChanged(StringResolver.Decode(344078949));
                }
            }
            public bool CancelEnabled
            {
                get => cancelEnabled;
                set
                {
                    if (cancelEnabled == value) return;
                    cancelEnabled = value;
                    OnPropertyChanged(StringResolver.Decode(344078996));
                }
            }
            public bool ExportEnabled
            {
                get => exportEnabled;
                set
                {
                    if (exportEnabled == value) return;
                    exportEnabled = value;
                    OnPropertyChanged(StringResolver.Decode(344078984));
                }
            }
            public int MenuSelectedIndex
            {
                get => menuSelectedIndex;
                set
                {
                    if (menuSelectedIndex == value) return;
                    menuSelectedIndex = value;
                    OnPropertyChanged(StringResolver.Decode(344079036));
                }
            }
            public string Title
            {
                get => title;
                set
                {
                    if (title == value) return;
                    title = value;
                    OnPropertyChanged(StringResolver.Decode(344079060));
                }
            }
            #endregion

        }
    }
}
