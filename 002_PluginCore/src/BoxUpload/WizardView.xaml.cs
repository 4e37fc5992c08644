/*
 * Provides a wizard control whose next and previous clicks are passed on to handlers that the host
 * registers, and whose two enabled flags are bindable dependency properties. The host adds and
 * removes handlers through the four methods, and the click handlers call whichever delegates are
 * registered with the original sender and event args. Setting either flag through its property
 * raises PropertyChanged only when the value actually changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BoxUpload
{
    /// <summary>
    /// Interaction logic for WizardView.xaml
    /// </summary>
    public partial class WizardView : UserControl, System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// The content root's DataContext is set to the control itself so the XAML bindings to
        /// NextEnabled and PreviousEnabled resolve against it; a DataContext set by the parent is kept.
        /// </summary>
        public WizardView()
        {
            InitializeComponent();
            ((FrameworkElement)Content).DataContext = this;
        }

        /// <summary>
        /// NextEnabled and PreviousEnabled below read and write these registered properties.
        /// </summary>
        public static readonly DependencyProperty NextEnabledProperty = DependencyProperty.Register(
          "NextEnabled", typeof(bool), typeof(WizardView), new PropertyMetadata(false));

        public static readonly DependencyProperty PreviousEnabledProperty = DependencyProperty.Register(
         "PreviousEnabled", typeof(bool), typeof(WizardView), new PropertyMetadata(false));

        /// <summary>
        /// Multicast delegates that the Add and Remove methods combine; each is null while no
        /// handler is registered.
        /// </summary>
        RoutedEventHandler nextClick;
        RoutedEventHandler prevClick;

        public void AddNextHandler(RoutedEventHandler handler)
        {
            nextClick += handler;
        }

        public void RemoveNextHandler(RoutedEventHandler handler)
        {
            nextClick -= handler;
        }

        public void AddPreviousHandler(RoutedEventHandler handler)
        {
            prevClick += handler;
        }

        public void RemovePreviousHandler(RoutedEventHandler handler)
        {
            prevClick -= handler;
        }


        /// <summary>
        /// The equality check skips SetValue and PropertyChanged when the value is unchanged; a
        /// binding or a direct SetValue call writes the dependency property without this setter, so
        /// it raises no PropertyChanged.
        /// </summary>
        public bool NextEnabled { get => (bool)GetValue(NextEnabledProperty); set { if (NextEnabled == value) return; SetValue(NextEnabledProperty, value); OnPropertyChanged(nameof(NextEnabled)); } }


        public bool PreviousEnabled { get => (bool)GetValue(PreviousEnabledProperty); set { if (PreviousEnabled == value) return; SetValue(PreviousEnabledProperty, value); OnPropertyChanged(nameof(PreviousEnabled)); } }


        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Skipped when no handler has been added, since invoking a null delegate would throw.
            if (nextClick != null)
                nextClick(sender, e);
        }

  
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (prevClick != null)
                prevClick(sender, e);
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName = "")
        {
            // Copying the event to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
