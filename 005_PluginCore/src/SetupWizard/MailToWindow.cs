/*
 * Shows an error text in a window and lets the user either copy it to the clipboard or open a mail
 * message containing it. Both actions append the contents of the log file read through AppLogger.
 * The Text dependency property copies each assignment into the MailToViewModel that the
 * constructor installs as DataContext. ViewModel() casts DataContext, so the Text setter and
 * SetMailToVisible require that view model to stay in place. MailToViewModel raises change
 * notifications only when a value really changes.
 */
#pragma warning disable CA1416 // Validate platform compatibility
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using System.Web;
using System.ComponentModel;
using System.Diagnostics;

namespace SetupWizard
{
    /// <summary>
    /// Interaction logic for Utilities_UI_Controls_MailToTextBoxView.xaml
    /// </summary>
    public sealed partial class MailToWindow : Window
    {
        #region Properties
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
            typeof(MailToWindow), new UIPropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                // Only assignments made through this setter reach the view model; bindings or
                // direct SetValue calls on TextProperty bypass it.
                ViewModel().Text = value;
            }
        }
        #endregion//Properties

        public MailToWindow()
        {
            InitializeComponent();
            SetViewModel(new MailToViewModel());
        }

        private void CopyTextToClipboard_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText("This is a copy of the real error message: \n" + Text + "Applikation Path: \n" + AppLogger.GetInstance().ReadLogFile());
        }

        private void btnSendMail_Click(object sender, RoutedEventArgs e)
        {
            // UrlEncode encodes spaces as "+", which a mailto body would show literally, so each
            // "+" is replaced with %20; real plus signs in the text are already encoded as %2B and
            // are unaffected.
            string body = HttpUtility.UrlEncode("I am not receiving the real error message in this Outlook Mail.\nPlease paste it your self.\n" + Text + "Applikation Path: \n" + AppLogger.GetInstance().ReadLogFile()).Replace("+", "%20");
            // The body is URL-encoded above, but the subject is appended unencoded.
            Process.Start("mailto:support@vendor.example?subject=Plugin Error Message&body=" + body);
        }

        public MailToViewModel ViewModel()
        {
            return (MailToViewModel)this.DataContext;
        }

        public void SetViewModel(MailToViewModel data)
        {
            this.DataContext = data;
        }

        public void SetMailToVisible(bool enalbe)
        {
            // Passing false uses Hidden rather than Collapsed, so the hidden element still takes
            // up layout space.
            ViewModel().MailToVisibility = enalbe ? Visibility.Visible : Visibility.Hidden;
        }

        public sealed class MailToViewModel : INotifyPropertyChanged
        {
            #region CustomProertyChangeEvent
            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion//CustomProertyChangeEvent

            private string _Text;
            private Visibility _MailToVisibility;

            public string Text
            {
                get { return this._Text; }
                set
                {
                    // Returning early skips the notification when the text is unchanged.
                    if (_Text == value)
                    { return; }
                    this._Text = value; NotifyPropertyChanged("Text");
                }
            }

            public Visibility MailToVisibility
            {
                get { return this._MailToVisibility; }
                set
                {
                    if (_MailToVisibility == value)
                        return;
                    this._MailToVisibility = value; NotifyPropertyChanged("MailToVisibility");
                }
            }
        }
    }
}
#pragma warning restore CA1416 // Validate platform compatibility
