/*
 * Holds the state a view binds to: flags that enable navigation and show or hide panels, combo box
 * items and their selection, a list of rows, selectable packages and a log message. Most setters
 * store a field and then raise PropertyChanged through OnPropertyChanged. HasPackageSelected and
 * the two Visibility properties are computed from those fields. Changing NextEnabled also posts
 * the listChanged handlers to the synchronization context captured when the instance was created.
 * All three handler fields are updated by the same compare-and-swap loop, so subscribing and
 * unsubscribing on different threads cannot overwrite each other's changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SetupWizard
{
	public sealed partial class AssetGridView : UserControl, IComponentConnector, IStyleConnector, IExportPage
	{
		public sealed class ColumnViewModel : INotifyPropertyChanged
		{
			public event PropertyChangedEventHandler PropertyChanged
			{
				// Delegates are immutable, so Combine builds a new chain. CompareExchange stores
				// that chain only if the field still holds the snapshot it was built from. If
				// another thread changed the field first, the loop retries with the value it
				// found.
				add
				{
					PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
					PropertyChangedEventHandler propertyChangedEventHandler2;
					do
					{
						propertyChangedEventHandler2 = propertyChangedEventHandler;
						PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
						propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChangedEventHandler2);
					}
					while (propertyChangedEventHandler != propertyChangedEventHandler2);
				}
				// This mirrors add, using Delegate.Remove. Removing a handler that is not
				// subscribed leaves the chain as it was, and the loop ends after one exchange.
				remove
				{
					PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
					PropertyChangedEventHandler propertyChangedEventHandler2;
					do
					{
						propertyChangedEventHandler2 = propertyChangedEventHandler;
						PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
						propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChangedEventHandler2);
					}
					while (propertyChangedEventHandler != propertyChangedEventHandler2);
				}
			}

			public bool NextEnabled
			{
				get
				{
					return this.nextEnabled;
				}
				set
				{
					// Assigning the current value returns here, with no notification and no post.
					// For example, setting true twice in a row posts listChanged only once.
					if (this.nextEnabled == value)
					{
						return;
					}
					this.nextEnabled = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497797));
					// The callback runs later on the captured context, not inside this setter. It
					// reads listChanged when it runs, so it calls the handlers subscribed at that
					// moment, passing a null sender and null args.
					this.asyncOperation.Post(delegate(object state)
					{
						if (this.listChanged != null)
						{
							this.listChanged(null, null);
						}
					}, null);
				}
			}

			public int ComboBoxSelectedIndex
			{
				get
				{
					return this.selectedIndex;
				}
				set
				{
					// There is no equality check, so every assignment raises a notification, even
					// when the index is the same.
					this.selectedIndex = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497851));
				}
			}

			public List<string> ComboBoxItems
			{
				get
				{
					return this.addedNames;
				}
				set
				{
					// A notification is raised only when the list reference is replaced. Adding
					// items to the existing list raises nothing here.
					this.addedNames = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497751));
				}
			}

			public List<string> ComboBoxItems2
			{
				get
				{
					return this.removedNames;
				}
				set
				{
					this.removedNames = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497739));
				}
			}

			public ExportOptions Options
			{
				get
				{
					return this.selectionState;
				}
				set
				{
					// This setter raises no notification, so bound views will not see a new value.
					this.selectionState = value;
				}
			}

			public ObservableList<AssetGridView.ColumnViewModel.BoxFileViewModel> List
			{
				get
				{
					return this.rows;
				}
				set
				{
					this.rows = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497792));
				}
			}

			public List<AssetGridView.ColumnViewModel.FilterItem> SelectablePackages
			{
				get
				{
					return this.filterItems;
				}
				set
				{
					this.filterItems = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497771));
				}
			}

			public AssetGridView.ColumnViewModel.FilterItem SelectedPackage
			{
				get
				{
					return this.selectedFilter;
				}
				set
				{
					// Two notifications are raised, with names taken from ResourceText.cxg.
					// HasPackageSelected has no setter and changes only when this setter runs.
					this.selectedFilter = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497412));
					this.OnPropertyChanged(ResourceText.cxg(-417497462));
				}
			}

			public bool HasPackageSelected
			{
				get
				{
					return this.SelectedPackage != null;
				}
			}

			public bool PackagesRequired
			{
				get
				{
					return this.isReadOnly;
				}
				set
				{
					// Like Options, this setter only stores the value and raises no notification.
					this.isReadOnly = value;
				}
			}

			public bool ShowUploadLogTextBox
			{
				get
				{
					return this.isInitialized;
				}
				set
				{
					this.isInitialized = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497363));
				}
			}

			public Visibility ShowUploadLogTextBoxVisibility
			{
				get
				{
					// Collapsed is returned instead of Hidden, so the element takes no layout
					// space while isInitialized is false.
					if (this.isInitialized)
					{
						return Visibility.Visible;
					}
					return Visibility.Collapsed;
				}
			}

			public string LogMessage
			{
				get
				{
					return this.logMessage;
				}
				set
				{
					// The != operator on string compares contents, so assigning an equal string
					// raises nothing.
					if (this.logMessage != value)
					{
						this.logMessage = value;
						this.OnPropertyChanged(ResourceText.cxg(-417497400));
					}
				}
			}

			public bool ShowPackages
			{
				get
				{
					return this.isDirty;
				}
				set
				{
					this.isDirty = value;
					this.OnPropertyChanged(ResourceText.cxg(-417497381));
				}
			}

			public Visibility ShowPackagesBoxVisibility
			{
				get
				{
					if (this.isDirty)
					{
						return Visibility.Visible;
					}
					return Visibility.Collapsed;
				}
			}

			private void OnPropertyChanged(string propertyName)
			{
				// The handler is copied to a local first. A concurrent unsubscribe between the
				// null check and the call then cannot leave the call on null.
				PropertyChangedEventHandler handler = this.propertyChangedHandler;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs(propertyName));
				}
			}

			public void AddListChanged(EventHandler handler)
			{
				// This uses the same compare-and-swap loop as the PropertyChanged add accessor,
				// applied to listChanged.
				EventHandler eventHandler = this.listChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.listChanged, value, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			public void RemoveListChanged(EventHandler handler)
			{
				EventHandler eventHandler = this.listChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.listChanged, value, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			/// <summary>
			/// This uses the same loop again, applied to selectionChanged.
			/// </summary>
			public void AddSelectionChanged(EventHandler handler)
			{
				EventHandler eventHandler = this.selectionChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.selectionChanged, value, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			public void RemoveSelectionChanged(EventHandler handler)
			{
				EventHandler eventHandler = this.selectionChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.selectionChanged, value, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			private PropertyChangedEventHandler propertyChangedHandler;

			private EventHandler listChanged;

			private EventHandler selectionChanged;

			private bool nextEnabled;

			private ExportOptions selectionState;

			private ObservableList<AssetGridView.ColumnViewModel.BoxFileViewModel> rows;

			private List<AssetGridView.ColumnViewModel.FilterItem> filterItems;

			private AssetGridView.ColumnViewModel.FilterItem selectedFilter;

			private bool isReadOnly;

			private bool isInitialized;

			private bool isDirty;

			/// <summary>
			/// CreateOperation captures SynchronizationContext.Current at construction.
			/// Constructing on the UI thread makes the posts in NextEnabled run there. With no
			/// current context, posts run on the thread pool.
			/// </summary>
			private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(new object());

			/// <summary>
			/// -1 is the selector convention for no selected item.
			/// </summary>
			private int selectedIndex = -1;

			/// <summary>
			/// Both name lists start empty rather than null, so the bound combo boxes show no items
			/// until a list is assigned.
			/// </summary>
			private List<string> addedNames = new List<string>();

			private List<string> removedNames = new List<string>();

			private string logMessage;
		}
	}
}
