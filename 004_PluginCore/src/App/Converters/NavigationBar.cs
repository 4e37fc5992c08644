/*
 * Provides a back/next bar. Its clicks are forwarded to handlers the owner registers, and its two
 * enabled flags are both dependency properties and PropertyChanged sources. nextClickHandling and
 * backClickHandling are the private click handlers; they invoke whatever handlers the Add and
 * Remove methods have combined.
 */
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
        /// <summary>
        /// Multicast delegates, null while no handler is registered.
        /// </summary>
        private RoutedEventHandler backClickHandler;
        private RoutedEventHandler nextClickHandler;
        public NavigationBar()
        {
            InitializeComponent();
            // The content root uses the control as its DataContext, so the Next and Back bindings in
            // its XAML resolve against the properties below; a DataContext set by the parent is kept.
            ((FrameworkElement)this.Content).DataContext = this;
        }

        /// <summary>
        /// The registered names match the CLR properties, which read and write these registered
        /// properties.
        /// </summary>
        public static readonly DependencyProperty NextEnabledProperty =
            DependencyProperty.Register("NextEnabled", typeof(bool), typeof(NavigationBar), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to false, so both buttons start disabled until set.
        /// </summary>
        public static readonly DependencyProperty PreviousEnabledProperty =
            DependencyProperty.Register("PreviousEnabled", typeof(bool), typeof(NavigationBar), new PropertyMetadata(false));

        /// <summary>
        /// Adding the same handler twice makes it run twice. Remove drops one instance, and
        /// removing an absent handler changes nothing.
        /// </summary>
        public void AddNextClicked(RoutedEventHandler handler)
        {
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

        /// <summary>
        /// With no subscriber the click is ignored; otherwise the sender and args are passed on
        /// unchanged.
        /// </summary>
        private void nextClickHandling(object sender, RoutedEventArgs e)
        {
            if (this.nextClickHandler == null) return;
            this.nextClickHandler(sender, e);
        }

        private void backClickHandling(object sender, RoutedEventArgs e)
        {
            if (this.backClickHandler == null) return;
            this.backClickHandler(sender, e);
        }

        /// <summary>
        /// The setter skips equal values, so no notification is raised for them. A value set by a
        /// binding or style goes straight to the dependency property and raises no PropertyChanged.
        /// </summary>
        public bool NextEnabled { get { return (bool)GetValue(NextEnabledProperty); } set { if (NextEnabled == value) return; SetValue(NextEnabledProperty, value); NotifyPropertyChanged("NextEnabled"); } }
        public bool PreviousEnabled { get { return (bool)GetValue(PreviousEnabledProperty); } set { if (PreviousEnabled == value) return; SetValue(PreviousEnabledProperty, value); NotifyPropertyChanged("PreviousEnabled"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises nothing when no listener is attached.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
