using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace App.Converters
{
    /// <summary>
    /// Interaction logic for NavigationBar.xaml
    /// </summary>
    public sealed partial class NavigationBar : UserControl, INotifyPropertyChanged
    {
        private RoutedEventHandler backClickHandler;
        private RoutedEventHandler nextClickHandler;
        public NavigationBar()
        {
            InitializeComponent();
            // The control is its own DataContext, so the Next and Back bindings in its XAML
            // resolve against the CLR properties below.
            this.DataContext = this;
        }

        /// <summary>
        /// The registered names match the CLR properties. NextEnabled reads and writes its
        /// registered property; PreviousEnabled uses a private field.
        /// </summary>
        public static readonly DependencyProperty NextEnabledProperty =
            DependencyProperty.Register("NextEnabled", typeof(bool), typeof(NavigationBar), new PropertyMetadata(false));

        public static readonly DependencyProperty PreviousEnabledProperty =
            DependencyProperty.Register("PreviousEnabled", typeof(bool), typeof(NavigationBar), new PropertyMetadata(false));

        public void AddNextClicked(RoutedEventHandler handler)
        {
            // Handlers are combined into a multicast delegate and are invoked in the order they
            // were added.
            this.nextClickHandler += handler;
        }

        public void RemoveNextClicked(RoutedEventHandler handler)
        {
            this.nextClickHandler -= handler;
        }

        public void AddPreviousClicked(RoutedEventHandler handler)
        {
            this.backClickHandler += handler;
        }

        public void RemovePreviousClicked(RoutedEventHandler handler)
        {
            this.backClickHandler -= handler;
        }

        private void nextClickHandling(object sender, RoutedEventArgs e)
        {
            // With no handler attached, a click is ignored rather than throwing.
            if (this.nextClickHandler == null) return;
            this.nextClickHandler(sender, e);
        }

        private void backClickHandling(object sender, RoutedEventArgs e)
        {
            if (this.backClickHandler == null) return;
            this.backClickHandler(sender, e);
        }

        /// <summary>
        /// Assigning an unchanged value raises no notification, which avoids redundant binding
        /// updates.
        /// </summary>
        public bool NextEnabled { get { return (bool)GetValue(NextEnabledProperty); } set { if (NextEnabled == value) return; SetValue(NextEnabledProperty, value); NotifyPropertyChanged("NextEnabled"); } }
        private bool previousEnabled;
        public bool PreviousEnabled { get { return previousEnabled; } set { if (previousEnabled == value) return; previousEnabled = value; NotifyPropertyChanged("PreviousEnabled"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            // Any handler is invoked synchronously on the caller's thread.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
