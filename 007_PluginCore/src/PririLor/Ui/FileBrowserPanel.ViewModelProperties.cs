/*
 * Holds the bindable state of the panel's data model: properties backed by private fields, most of
 * which raise PropertyChanged with a name looked up through ResourceDecoder, plus two Visibility
 * values derived from boolean flags. Subscriptions to PropertyChanged and to the state-changed and
 * selection-changed handlers go through lock-free compare-and-swap loops, so concurrent add and
 * remove calls cannot drop one another's handlers. A change to NextEnabled also posts a
 * state-changed callback through an AsyncOperation captured at construction, so those listeners
 * run afterwards on that context. A nested matcher tests a file-name suffix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using PluginCore.RPC;

namespace PririLor.Ui
{
    public sealed partial class FileBrowserPanel : System.Windows.Controls.UserControl, IWizardPage, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        private sealed partial class FileNameMatcher
        {
            /// <summary>
            /// Uses the single-argument EndsWith, which is case-sensitive and culture-sensitive,
            /// and throws ArgumentNullException for a null suffix.
            /// </summary>
            internal bool NameEndsWith(string suffix)
            {
                return Source.Name.EndsWith(suffix);
            }
        }

        public sealed partial class DataModels : INotifyPropertyChanged
        {
            public bool NextEnabled
            {
                get
                {
                    return nextEnabled;
                }

                set
                {
                    // Skipping equal values means repeated assignments of the same flag raise
                    // neither the property notification nor a posted state-changed callback.
                    if (nextEnabled == value) return;
                    nextEnabled = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125793601));
                    // Post queues RaiseStateChanged on the synchronization context captured when
                    // the model was built, so state-changed listeners run later on that context
                    // rather than inside this setter.
                    asyncOperation.Post(new SendOrPostCallback(RaiseStateChanged), null);
                }
            }
            public int ComboBoxSelectedIndex
            {
                get
                {
                    return comboBoxSelectedIndex;
                }

                set
                {
                    // Unlike NextEnabled there is no equality check, so assigning the current
                    // index still raises a notification.
                    comboBoxSelectedIndex = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125793663));
                }
            }

            public List<string> ComboBoxItems
            {
                get
                {
                    return comboBoxItems;
                }

                set
                {
                    // The list is stored by reference; changing its contents later raises nothing,
                    // only assigning a new list does.
                    comboBoxItems = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125793555));
                }
            }
            public List<string> ComboBoxItems2
            {
                get
                {
                    return comboBoxItems2;
                }

                set
                {
                    comboBoxItems2 = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125793551));
                }
            }


            public UploadOptions Options
            {
                get
                {
                    return options;
                }

                set
                {
                    // No notification is raised, so bindings on Options are not refreshed when it
                    // is replaced.
                    options = value;
                }
            }
            public NotifyingCollection<FileBrowserPanel.DataModels.BoxFileItem> List
            {
                get
                {
                    return list;
                }

                set
                {
                    list = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125793594));
                }
            }

            public List<FileBrowserPanel.DataModels.UploadPackage> SelectablePackages
            {
                get
                {
                    return selectablePackages;
                }

                set
                {
                    selectablePackages = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125793583));
                }
            }
            public FileBrowserPanel.DataModels.UploadPackage SelectedPackage
            {
                get
                {
                    return selectedPackage;
                }

                set
                {
                    // Two notifications follow, each name looked up by its own key;
                    // HasPackageSelected is derived from this field and has no setter of its own.
                    selectedPackage = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125792966));
                    RaisePropertyChanged(ResourceDecoder.GetString(1125793008));
                }
            }

            public bool HasPackageSelected => SelectedPackage != null;

            public bool PackagesRequired
            {
                get
                {
                    return packagesRequired;
                }

                set
                {
                    // Raises no notification, unlike the neighbouring flags.
                    packagesRequired = value;
                }
            }

            public bool ShowUploadLogTextBox
            {
                get
                {
                    return showUploadLogTextBox;
                }

                set
                {
                    showUploadLogTextBox = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125792919));
                }
            }

            public Visibility ShowUploadLogTextBoxVisibility
            {
                get
                {
                    // The Visibility is computed on each read from the boolean, so it holds no
                    // state of its own and only reflects the flag's current value.
                    if (!showUploadLogTextBox) return Visibility.Collapsed;
                    return Visibility.Visible;
                }
            }


            public string LogMessage
            {
                get
                {
                    return logMessage;
                }

                set
                {
                    // An equal message raises nothing; because the field starts as an empty
                    // string, assigning an empty string first raises nothing either.
                    if (logMessage != value)
                    {
                        logMessage = value;
                        RaisePropertyChanged(ResourceDecoder.GetString(1125792946));
                    }
                }
            }
            public bool ShowPackages
            {
                get
                {
                    return showPackages;
                }

                set
                {
                    showPackages = value;
                    RaisePropertyChanged(ResourceDecoder.GetString(1125792929));
                }
            }

            public Visibility ShowPackagesBoxVisibility
            {
                get
                {
                    // Collapsed rather than Hidden, so the packages box takes no layout space when
                    // showPackages is false.
                    if (!showPackages) return Visibility.Collapsed;
                    return Visibility.Visible;
                }
            }

            /// <summary>
            /// Public fields rather than properties, so assigning them never raises
            /// PropertyChanged.
            /// </summary>
            public List<PririLorFolder> Folders;
            public List<PririLorColumn> Columns;
            public List<PririLorProperty> Properties;
            public FmSession Session;

            private void RaisePropertyChanged(string propertyName)
            {
                // With no subscribers the handler field is null and the call does nothing.
                if (propertyChangedHandler != null)
                    propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    // Delegates are immutable, so each pass builds a new combined delegate from
                    // the snapshot and tries to publish it.
                    PropertyChangedEventHandler current = propertyChangedHandler;
                    PropertyChangedEventHandler previous;
                    do
                    {
                        previous = current;
                        PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                        // CompareExchange stores the combined delegate only if the field still
                        // holds the snapshot; it returns what the field held, so a mismatch means
                        // another thread changed it and the loop retries with that newer value.
                        current = Interlocked.CompareExchange(ref propertyChangedHandler, combined, previous);
                    } while ((object)current != (object)previous);
                }
                remove
                {
                    PropertyChangedEventHandler current = propertyChangedHandler;
                    PropertyChangedEventHandler previous;
                    do
                    {
                        previous = current;
                        // Delegate.Remove returns the list without the last occurrence of value,
                        // or null when nothing remains; if value was never added the result equals
                        // the snapshot and the swap simply stores it back.
                        PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                        current = Interlocked.CompareExchange(ref propertyChangedHandler, combined, previous);
                    } while ((object)current != (object)previous);
                }
            }

            /// <summary>
            /// Exposed as a method pair rather than an event, but uses the same compare-and-swap
            /// loop as PropertyChanged on stateChangedHandler, the field the NextEnabled setter
            /// notifies through its posted callback.
            /// </summary>
            public void AddStateChanged(EventHandler handler)
            {
                EventHandler current = stateChangedHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                    current = Interlocked.CompareExchange(ref stateChangedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }

            public void RemoveStateChanged(EventHandler handler)
            {
                EventHandler current = stateChangedHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Remove(previous, handler);
                    current = Interlocked.CompareExchange(ref stateChangedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }

            /// <summary>
            /// Same retry loop on selectionChangedHandler; for example, two threads adding at once
            /// both read null, one swap succeeds, and the other sees the new delegate and combines
            /// again, so both handlers end up subscribed.
            /// </summary>
            public void AddSelectionChanged(EventHandler handler)
            {
                EventHandler current = selectionChangedHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                    current = Interlocked.CompareExchange(ref selectionChangedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }

            public void RemoveSelectionChanged(EventHandler handler)
            {
                EventHandler current = selectionChangedHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Remove(previous, handler);
                    current = Interlocked.CompareExchange(ref selectionChangedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }

            private PropertyChangedEventHandler propertyChangedHandler;
            private EventHandler stateChangedHandler;
            private EventHandler selectionChangedHandler;
            /// <summary>
            /// AsyncOperationManager.CreateOperation captures the SynchronizationContext current
            /// when the model is constructed, so the model should be created on the thread whose
            /// context should receive state-changed callbacks.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);
            private bool nextEnabled;
            /// <summary>
            /// Starts at minus one, the usual WPF selector value for no selection.
            /// </summary>
            private int comboBoxSelectedIndex = -1;
            private List<string> comboBoxItems = new List<string>();
            private List<string> comboBoxItems2 = new List<string>();
            private UploadOptions options;
            public string Title2;
            private NotifyingCollection<FileBrowserPanel.DataModels.BoxFileItem> list;
            private List<FileBrowserPanel.DataModels.UploadPackage> selectablePackages;
            private FileBrowserPanel.DataModels.UploadPackage selectedPackage;
            public bool IsUploading;
            public bool IsCancelable;
            private bool packagesRequired;
            private bool showUploadLogTextBox;
            /// <summary>
            /// Starts as an empty string rather than null.
            /// </summary>
            private string logMessage = string.Empty;
            private bool showPackages;
        }
    }
}
