/*
 * Holds the bindable state of the package selection wizard page and raises change notifications
 * whenever a notifying setter runs. The PropertyChanged event and the navigation and validation
 * handler lists are kept in delegate fields that are updated with a lock-free compare-exchange
 * loop, so handlers can be added or removed from several threads without losing an update. The
 * setters store a value and then raise a notification keyed by a ResourceStrings lookup. The two
 * Visibility properties and HasPackageSelected are computed from other fields and rely on those
 * fields' setters for their refresh. NextEnabled also posts a callback through asyncOperation
 * after its notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace App.Revit.Ui
{
    public sealed partial class PackageSelectionPage : UserControl, IWizardPage
    {
        public sealed partial class PropertyModels : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    // Each pass snapshots the field, builds a new combined delegate and writes it
                    // back only if the field still holds that snapshot; if another thread got in
                    // first, the loop retries with the value that thread stored.
                    PropertyChangedEventHandler current = propertyChanged;
                    PropertyChangedEventHandler previous;
                    do
                    {
                        previous = current;
                        PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                        // CompareExchange returns the field's value from before the call, so the
                        // loop ends only when that value equals the snapshot, meaning the swap
                        // took place.
                        current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                    } while (current != previous);
                }
                remove
                {
                    PropertyChangedEventHandler current = propertyChanged;
                    PropertyChangedEventHandler previous;
                    do
                    {
                        previous = current;
                        // Delegate.Remove returns the list unchanged when the handler is not in
                        // it, so the loop still ends after one successful exchange. Removing the
                        // last handler leaves the field null.
                        PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                        current = Interlocked.CompareExchange(ref propertyChanged, reduced, previous);
                    } while (current != previous);
                }
            }

            /// <summary>
            /// This is the same lock-free combine loop as the PropertyChanged accessor, exposed as
            /// explicit methods over the navigationRequested field rather than as an event.
            /// </summary>
            public void AddNavigationRequestedHandler(EventHandler handler)
            {
                EventHandler current = navigationRequested;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                    current = Interlocked.CompareExchange(ref navigationRequested, combined, previous);
                } while (current != previous);
            }

            public void RemoveNavigationRequestedHandler(EventHandler handler)
            {
                EventHandler current = navigationRequested;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler reduced = (EventHandler)Delegate.Remove(previous, handler);
                    current = Interlocked.CompareExchange(ref navigationRequested, reduced, previous);
                } while (current != previous);
            }

            /// <summary>
            /// This works like AddNavigationRequestedHandler but targets the validationRequested
            /// field.
            /// </summary>
            public void AddValidationRequestedHandler(EventHandler handler)
            {
                EventHandler current = validationRequested;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                    current = Interlocked.CompareExchange(ref validationRequested, combined, previous);
                } while (current != previous);
            }

            public void RemoveValidationRequestedHandler(EventHandler handler)
            {
                EventHandler current = validationRequested;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler reduced = (EventHandler)Delegate.Remove(previous, handler);
                    current = Interlocked.CompareExchange(ref validationRequested, reduced, previous);
                } while (current != previous);
            }

            public bool NextEnabled
            {
                get { return nextEnabled; }
                set
                {
                    // This guard means an unchanged value raises no notification and posts no
                    // callback.
                    if (nextEnabled == value)
                    {
                        return;
                    }
                    nextEnabled = value;
                    OnPropertyChanged(ResourceStrings.Get(445981777));
                    // The callback is posted through asyncOperation rather than called inline, so
                    // it runs after the setter has already returned.
                    asyncOperation.Post(new SendOrPostCallback(NotifyNextEnabledChanged), null);
                }
            }

            public int ComboBoxSelectedIndex
            {
                get { return comboBoxSelectedIndex; }
                // There is no equality check here, so assigning the same index raises the
                // notification again.
                set
                {
                    comboBoxSelectedIndex = value;
                    OnPropertyChanged(ResourceStrings.Get(445981807));
                }
            }

            public List<string> ComboBoxItems
            {
                get { return comboBoxItems; }
                // Only replacing the list reference notifies. Adding or removing items in the
                // existing list raises nothing, and the same applies to ComboBoxItems2, List and
                // SelectablePackages.
                set
                {
                    comboBoxItems = value;
                    OnPropertyChanged(ResourceStrings.Get(445981699));
                }
            }

            public List<string> ComboBoxItems2
            {
                get { return comboBoxItems2; }
                set
                {
                    comboBoxItems2 = value;
                    OnPropertyChanged(ResourceStrings.Get(445981727));
                }
            }

            public ExportOptions Options
            {
                get { return options; }
                // Options and PackagesRequired raise no notification, so bound controls do not
                // refresh when they are set.
                set { options = value; }
            }

            public ChoiceList<FileItemViewModel> List
            {
                get { return choices; }
                set
                {
                    choices = value;
                    OnPropertyChanged(ResourceStrings.Get(445981738));
                }
            }

            public List<PackageItemViewModel> SelectablePackages
            {
                get { return selectablePackages; }
                set
                {
                    selectablePackages = value;
                    OnPropertyChanged(ResourceStrings.Get(445981759));
                }
            }

            public PackageItemViewModel SelectedPackage
            {
                get { return selectedPackage; }
                // This setter raises two notifications. HasPackageSelected is computed from this
                // field and has no setter of its own, so any refresh of it has to come from here.
                set
                {
                    selectedPackage = value;
                    OnPropertyChanged(ResourceStrings.Get(445982678));
                    OnPropertyChanged(ResourceStrings.Get(445982688));
                }
            }

            public bool HasPackageSelected
            {
                // Returns true as soon as any package object is assigned, and false only when
                // SelectedPackage is null.
                get { return SelectedPackage != null; }
            }

            public bool PackagesRequired
            {
                get { return packagesRequired; }
                set { packagesRequired = value; }
            }

            public bool ShowUploadLogTextBox
            {
                get { return showUploadLogTextBox; }
                set
                {
                    showUploadLogTextBox = value;
                    OnPropertyChanged(ResourceStrings.Get(445982599));
                }
            }

            public Visibility ShowUploadLogTextBoxVisibility
            {
                // Collapsed, unlike Hidden, also frees the control's layout space. This value is
                // refreshed only when ShowUploadLogTextBox is set.
                get { return showUploadLogTextBox ? Visibility.Visible : Visibility.Collapsed; }
            }

            public string LogMessage
            {
                get { return logMessage; }
                set
                {
                    // String != compares text rather than references, so assigning equal text, or
                    // null over null, raises no notification.
                    if (logMessage != value)
                    {
                        logMessage = value;
                        OnPropertyChanged(ResourceStrings.Get(445982626));
                    }
                }
            }

            public bool ShowPackages
            {
                get { return showPackages; }
                set
                {
                    // Like the other boolean setters except NextEnabled, this one notifies even
                    // when the value is unchanged.
                    showPackages = value;
                    OnPropertyChanged(ResourceStrings.Get(445982641));
                }
            }

            public Visibility ShowPackagesBoxVisibility
            {
                // Maps true to Visible and false to Collapsed, and depends on the ShowPackages
                // setter for its change notification.
                get { return showPackages ? Visibility.Visible : Visibility.Collapsed; }
            }
        }
    }
}
