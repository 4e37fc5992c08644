/*
 * Holds the nested view-model types of a wizard-page user control. KeyValueItem pairs an integer
 * key with text and exposes a PropertyChanged event that is updated without locks. PackageInfo
 * carries an optional numeric id and a name. PropertyFilter wraps one PririLorFile. It checks
 * key/value entries against the file's SelectedStatusID and turns PririLorProperty entries into
 * PropertyItem rows, passing a flag derived from the file's ModelFile. Document must be assigned
 * before any PropertyFilter method is called.
 */
namespace App.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using PluginCore.RPC;
    using PluginCore.Localization;
    using System.Windows.Controls.Primitives;
    
    
    /// <summary>
    /// PririLorExportRowPropsUI
    /// </summary>
    public sealed partial class PririLorExportRowPropsUI : System.Windows.Controls.UserControl, IWizardPage, global::System.Windows.Markup.IComponentConnector, global::System.Windows.Markup.IStyleConnector {

        public sealed partial class PropertyModels : System.ComponentModel.INotifyPropertyChanged
        {
            public sealed partial class KeyValueItem : System.ComponentModel.INotifyPropertyChanged
            {
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
                {
                    // Each attempt combines the handler with a snapshot of the field, and
                    // CompareExchange stores the result only if the field still holds that
                    // snapshot. Otherwise the loop retries, so concurrent subscribers don't
                    // overwrite each other's handlers.
                    add
                    {
                        System.ComponentModel.PropertyChangedEventHandler a = this.propertyChanged;
                        System.ComponentModel.PropertyChangedEventHandler b;
                        do
                        {
                            b = a;
                            System.ComponentModel.PropertyChangedEventHandler e = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(b, value)));
                            // CompareExchange returns what it found in the field. A value other
                            // than b means another thread changed the list, so the loop repeats
                            // from that newer value.
                            a = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, e, b);
                        }
                        while ((object)a != (object)b);
                    }
                    // Uses the same retry loop as add, with Delegate.Remove. Removing a handler
                    // that was never added leaves the list as it was, and the swap still
                    // completes.
                    remove
                    {
                        System.ComponentModel.PropertyChangedEventHandler a = this.propertyChanged;
                        System.ComponentModel.PropertyChangedEventHandler b;
                        do
                        {
                            b = a;
                            System.ComponentModel.PropertyChangedEventHandler e = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(b, value)));
                            a = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, e, b);
                        }
                        while ((object)a != (object)b);
                    }
                }

                /// <summary>
                /// Passes the given property name to each subscribed handler, with this item as
                /// sender. It does nothing when no handler is subscribed.
                /// </summary>
                public void RaisePropertyChanged(string a)
                {
                    if ((this.propertyChanged != null))
                    {
                        this.propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(a));
                    }
                }

                public int Key
                {
                    get
                    {
                        return this.key;
                    }
                    set
                    {
                        // Stores the key without raising PropertyChanged. A caller that needs
                        // bindings refreshed calls RaisePropertyChanged.
                        this.key = value;
                    }
                }

                public string Value
                {
                    get
                    {
                        return this.statusText;
                    }
                    set
                    {
                        this.statusText = value;
                    }
                }
            }

            public sealed class PackageInfo
            {
                /// <summary>
                /// Nullable, so a package can exist without an id.
                /// </summary>
                public int? PackageId;

                private string packageName;

                public string PackageName
                {
                    get
                    {
                        return this.packageName;
                    }
                    set
                    {
                        this.packageName = value;
                    }
                }
            }

            internal sealed class PropertyFilter
            {
                /// <summary>
                /// Every method below reads this field, so it throws NullReferenceException if it
                /// is still null.
                /// </summary>
                public PluginCore.RPC.PririLorFile Document;

                /// <summary>
                /// With SelectedStatusID 3, only entries whose Key is 3 match, which makes this
                /// usable as a predicate for selecting the current status.
                /// </summary>
                internal bool MatchesSelectedStatus(PluginCore.RPC.KeyValueIntString a)
                {
                    return (a.Key == this.Document.SelectedStatusID);
                }

                internal PririLorExportRowPropsUI.PropertyModels.PropertyItem CreateModelProperty(PluginCore.RPC.PririLorProperty a)
                {
                    // The flag passed to CreateRow is true when the document is not a model file.
                    // For example, ModelFile true gives false.
                    return PririLorExportRowPropsUI.PropertyModels.PropertyItem.CreateRow(a, (this.Document.ModelFile == false));
                }

                internal PririLorExportRowPropsUI.PropertyModels.PropertyItem CreateDefaultProperty(PluginCore.RPC.PririLorProperty a)
                {
                    // Builds the row with the same arguments as CreateModelProperty.
                    return PririLorExportRowPropsUI.PropertyModels.PropertyItem.CreateRow(a, (this.Document.ModelFile == false));
                }
            }
        }
    }
}
