/*
 * A user control with two buttons whose private click handlers forward to handler lists that
 * callers fill through the Add and Remove methods. NextEnabled and PreviousEnabled are dependency
 * properties whose setters also raise PropertyChanged. Every handler list, including
 * PropertyChanged's, lives in a private delegate field that is updated with a compare-and-swap
 * loop, so concurrent subscribe and unsubscribe calls do not overwrite each other.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace c
{
	public sealed partial class NavigationButtons : UserControl, INotifyPropertyChanged
	{
		private RoutedEventHandler firstButtonClicked;

		private RoutedEventHandler secondButtonClicked;

		private PropertyChangedEventHandler propertyChanged;

		/// <summary>
		/// The name registered here is also passed to OnPropertyChanged by the setter, so both uses
		/// must yield the same string, and the property defaults to false.
		/// </summary>
		public static readonly DependencyProperty NextEnabledProperty = DependencyProperty.Register(pw.fiw(1487009373), typeof(bool), typeof(NavigationButtons), new PropertyMetadata(false));

		public static readonly DependencyProperty PreviousEnabledProperty = DependencyProperty.Register(pw.fiw(1487002451), typeof(bool), typeof(NavigationButtons), new PropertyMetadata(false));

		public NavigationButtons()
		{
			InitializeComponent();
			// The content root uses the control as its DataContext, so the template binds to NextEnabled and
			// PreviousEnabled on this instance. A DataContext set by the parent on the control is kept.
			((FrameworkElement)base.Content).DataContext = this;
		}

		/// <summary>
		/// The handler is added without a lock. The loop reads the list, builds a combined delegate
		/// and publishes it only if the field still holds what was read. If another thread changed
		/// the field in between, CompareExchange returns the newer value and the loop retries with
		/// it, and because delegates are immutable the discarded attempt leaves nothing behind.
		/// </summary>
		public void AddFirstButtonClick(RoutedEventHandler handler)
		{
			RoutedEventHandler routedEventHandler = firstButtonClicked;
			RoutedEventHandler routedEventHandler2;
			do
			{
				routedEventHandler2 = routedEventHandler;
				RoutedEventHandler value = (RoutedEventHandler)Delegate.Combine(routedEventHandler2, handler);
				routedEventHandler = Interlocked.CompareExchange(ref firstButtonClicked, value, routedEventHandler2);
			}
			while (routedEventHandler != routedEventHandler2);
		}

		/// <summary>
		/// This uses the same loop with Delegate.Remove. Removing a handler that was never added
		/// leaves the list unchanged, and removing the last one sets the field to null.
		/// </summary>
		public void RemoveFirstButtonClick(RoutedEventHandler handler)
		{
			RoutedEventHandler routedEventHandler = firstButtonClicked;
			RoutedEventHandler routedEventHandler2;
			do
			{
				routedEventHandler2 = routedEventHandler;
				RoutedEventHandler value = (RoutedEventHandler)Delegate.Remove(routedEventHandler2, handler);
				routedEventHandler = Interlocked.CompareExchange(ref firstButtonClicked, value, routedEventHandler2);
			}
			while (routedEventHandler != routedEventHandler2);
		}

		/// <summary>
		/// These two methods repeat the first button's pattern on the second button's list.
		/// </summary>
		public void AddSecondButtonClick(RoutedEventHandler handler)
		{
			RoutedEventHandler routedEventHandler = secondButtonClicked;
			RoutedEventHandler routedEventHandler2;
			do
			{
				routedEventHandler2 = routedEventHandler;
				RoutedEventHandler value = (RoutedEventHandler)Delegate.Combine(routedEventHandler2, handler);
				routedEventHandler = Interlocked.CompareExchange(ref secondButtonClicked, value, routedEventHandler2);
			}
			while (routedEventHandler != routedEventHandler2);
		}

		public void RemoveSecondButtonClick(RoutedEventHandler handler)
		{
			RoutedEventHandler routedEventHandler = secondButtonClicked;
			RoutedEventHandler routedEventHandler2;
			do
			{
				routedEventHandler2 = routedEventHandler;
				RoutedEventHandler value = (RoutedEventHandler)Delegate.Remove(routedEventHandler2, handler);
				routedEventHandler = Interlocked.CompareExchange(ref secondButtonClicked, value, routedEventHandler2);
			}
			while (routedEventHandler != routedEventHandler2);
		}

		private void FirstButton_Click(object sender, RoutedEventArgs e)
		{
			// A click with no registered handler is ignored, and the sender and args received here
			// are passed on unchanged.
			if (firstButtonClicked != null)
			{
				firstButtonClicked(sender, e);
			}
		}

		private void SecondButton_Click(object sender, RoutedEventArgs e)
		{
			if (secondButtonClicked != null)
			{
				secondButtonClicked(sender, e);
			}
		}

		/// <summary>
		/// Bindings, styles and XAML set the dependency property directly and skip this wrapper, so
		/// PropertyChanged fires only when code uses the setter.
		/// </summary>
		public bool NextEnabled
		{
			get
			{
				return (bool)GetValue(NextEnabledProperty);
			}
			set
			{
				// Assigning the current value returns early. For example, setting true over true
				// raises nothing, while setting true over false calls SetValue once and raises one
				// notification.
				if (NextEnabled == value)
				{
					return;
				}
				SetValue(NextEnabledProperty, value);
				OnPropertyChanged(pw.fiw(1487009373));
			}
		}

		public bool PreviousEnabled
		{
			get
			{
				return (bool)GetValue(PreviousEnabledProperty);
			}
			set
			{
				if (PreviousEnabled == value)
				{
					return;
				}
				SetValue(PreviousEnabledProperty, value);
				OnPropertyChanged(pw.fiw(1487002451));
			}
		}

		/// <summary>
		/// PropertyChanged subscribers go into the same kind of private field as the click lists,
		/// and OnPropertyChanged invokes that field.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		/// <summary>
		/// The sender is this control, and with no subscribers nothing is raised.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
