/*
 * Provides a pager control with two boolean dependency properties that enable paging forward and
 * back, and relays clicks on its next and previous buttons to handlers registered through add and
 * remove methods. The property setters skip unchanged values, store new ones with SetValue and
 * then raise PropertyChanged. The two click methods pass the original sender and arguments on, and
 * do nothing when no handler is registered.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace App.Converters
{
    public sealed partial class PagerControl : UserControl, INotifyPropertyChanged
    {
        public PagerControl()
        {
            InitializeComponent();

            // The XAML bindings on NextEnabled and PreviousEnabled resolve against this control
            // through the content root, so a DataContext inherited from the host is kept.
            ((FrameworkElement)Content).DataContext = this;
        }

        /// <summary>
        /// Both properties default to false, so paging in either direction starts disabled. A value
        /// set through a binding or a direct SetValue call bypasses the setters below, so
        /// PropertyChanged fires only for assignments made through the properties.
        /// </summary>
        public static readonly DependencyProperty NextEnabledProperty =
    DependencyProperty.Register("NextEnabled", typeof(bool), typeof(PagerControl), new PropertyMetadata(false));
        public static readonly DependencyProperty PreviousEnabledProperty =
            DependencyProperty.Register("PreviousEnabled", typeof(bool), typeof(PagerControl), new PropertyMetadata(false));
        /// <summary>
        /// These events are private, so outside code can subscribe only through the Add and Remove
        /// methods.
        /// </summary>
        private event RoutedEventHandler NextClicked;
        private event RoutedEventHandler PreviousClicked;
        public void AddNextClicked(RoutedEventHandler handler)
        {
            NextClicked += handler;
        }
        public void RemoveNextClicked(RoutedEventHandler handler)
        {
            NextClicked -= handler;
        }
        public void AddPreviousClicked(RoutedEventHandler handler)
        {
            PreviousClicked += handler;
        }
        public void RemovePreviousClicked(RoutedEventHandler handler)
        {
            PreviousClicked -= handler;
        }
        public bool NextEnabled
        {
            get { return (bool)GetValue(NextEnabledProperty); }
            set
            {
                // Assigning true when the value is already true returns here, so no
                // PropertyChanged is raised.
                if (NextEnabled == value) return;
                SetValue(NextEnabledProperty, value);
                OnPropertyChanged("NextEnabled");
            }
        }
        public bool PreviousEnabled
        {
            get { return (bool)GetValue(PreviousEnabledProperty); }
            set
            {
                if (PreviousEnabled == value) return;
                SetValue(PreviousEnabledProperty, value);
                OnPropertyChanged("PreviousEnabled");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            // The null check avoids a NullReferenceException when nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // Handlers receive the button as sender, not this control.
            if (NextClicked != null)
                NextClicked(sender, e);
        }
        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            if (PreviousClicked != null)
                PreviousClicked(sender, e);
        }
    }
}
