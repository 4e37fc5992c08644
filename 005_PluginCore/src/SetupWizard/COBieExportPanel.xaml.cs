/*
 * Builds the last wizard page of a COBie export, which summarises what the export will add, update
 * or delete before the user confirms. RefreshSummary reads the ExportOptions assigned through
 * Options and fills three text blocks: addText, updateText and deleteText. It then raises change
 * notifications for the three visibility properties, which are computed from whether each block
 * holds any inlines. A Cancel click goes to handlers registered through AddRoutedHandler. Finish
 * goes through RequestCompletion, which marks the options confirmed and raises Completed. The
 * acknowledgment checkbox writes straight into the same options object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PluginCore.RPC;

namespace SetupWizard
{
    public sealed partial class COBieExportPanel : UserControl, IExportPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Must be assigned before RefreshSummary or RequestCompletion runs, since both dereference
        /// it without a null check.
        /// </summary>
        private ExportOptions options;
        /// <summary>
        /// Handler list for the Cancel button, kept by AddRoutedHandler and RemoveRoutedHandler
        /// instead of a public event.
        /// </summary>
        private RoutedEventHandler cancelled;
        private ExportFinishedHandler completed;
        private PropertyChangedEventHandler propertyChanged;

        public COBieExportPanel()
        {
            this.InitializeComponent();
            // The control is its own binding source, so the XAML binds directly to AddVisible,
            // UpdateVisible, DeleteVisible and Title.
            this.DataContext = this;
        }

        public ExportOptions Options
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
            }
        }

        public string Title
        {
            get
            {
                return "Export COBie";
            }
        }

        public bool SkipPage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a handler without a lock. It reads the current delegate and builds the combined
        /// one, then swaps it in only if the field still holds what was read. If another thread
        /// changed the field in between, the loop retries with that newer value, so neither
        /// addition is lost.
        /// </summary>
        public void AddRoutedHandler(RoutedEventHandler handler)
        {
            RoutedEventHandler routedEventHandler = this.cancelled;
            for (;;)
            {
                RoutedEventHandler routedEventHandler2 = routedEventHandler;
                RoutedEventHandler value = (RoutedEventHandler)Delegate.Combine(routedEventHandler2, handler);
                routedEventHandler = Interlocked.CompareExchange<RoutedEventHandler>(ref this.cancelled, value, routedEventHandler2);
                if (routedEventHandler == routedEventHandler2)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Same compare-and-swap retry as AddRoutedHandler. Delegate.Remove returns the list
        /// unchanged when the handler is not present.
        /// </summary>
        public void RemoveRoutedHandler(RoutedEventHandler handler)
        {
            RoutedEventHandler routedEventHandler = this.cancelled;
            for (; ; )
            {
                RoutedEventHandler routedEventHandler2 = routedEventHandler;
                RoutedEventHandler value = (RoutedEventHandler)Delegate.Remove(routedEventHandler2, handler);
                routedEventHandler = Interlocked.CompareExchange<RoutedEventHandler>(ref this.cancelled, value, routedEventHandler2);
                if (routedEventHandler == routedEventHandler2)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same lock-free retry loop for Completed subscribers. The handler takes no
        /// arguments, so listeners read the outcome from Options.
        /// </summary>
        public event ExportFinishedHandler Completed
        {
            add
            {
                ExportFinishedHandler handler = this.completed;
                for (; ; )
                {
                    ExportFinishedHandler handler2 = handler;
                    ExportFinishedHandler combined = (ExportFinishedHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange<ExportFinishedHandler>(ref this.completed, combined, handler2);
                    if (handler == handler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                ExportFinishedHandler handler = this.completed;
                for (; ; )
                {
                    ExportFinishedHandler handler2 = handler;
                    ExportFinishedHandler remaining = (ExportFinishedHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange<ExportFinishedHandler>(ref this.completed, remaining, handler2);
                    if (handler == handler2)
                    {
                        break;
                    }
                }
            }
        }

        private void AppendText(TextBlock target, string text, bool lineBreak, bool bold)
        {
            if (bold)
            {
                target.Inlines.Add(new Bold(new Run(text)));
            }
            else
            {
                target.Inlines.Add(new Run(text));
            }
            if (lineBreak)
            {
                target.Inlines.Add(new LineBreak());
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern, backing INotifyPropertyChanged for the visibility
        /// bindings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                for (; ; )
                {
                    PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, combined, propertyChangedEventHandler2);
                    if (propertyChangedEventHandler == propertyChangedEventHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                for (; ; )
                {
                    PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, remaining, propertyChangedEventHandler2);
                    if (propertyChangedEventHandler == propertyChangedEventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copied to a local so the null check and the call use the same delegate even if a
            // handler is removed in between.
            PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Computed on each read. Bindings only see a new value when RefreshSummary raises the
        /// matching notification.
        /// </summary>
        public bool AddVisible
        {
            get
            {
                return this.addText.Inlines.Count > 0;
            }
        }

        public bool UpdateVisible
        {
            get
            {
                return this.updateText.Inlines.Count > 0;
            }
        }

        public bool DeleteVisible
        {
            get
            {
                return this.deleteText.Inlines.Count > 0;
            }
        }

        public void RefreshSummary()
        {
            // Clears all three blocks first, so repeated calls rebuild the summary rather than
            // appending to it.
            this.addText.Inlines.Clear();
            this.updateText.Inlines.Clear();
            this.deleteText.Inlines.Clear();
            // Box locations are added to the text only when the site has a box page and at least
            // one box file is selected.
            bool flag = this.Options.Site != null && this.Options.Site.HasBoxPage && System.Linq.Enumerable.Any<PririLorFile>(this.Options.BoxFiles);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (flag)
            {
                // Maps each file's ExternalID to "Path\Name". For example, Path "Docs" and Name
                // "A" give "Docs\A". ToDictionary throws if two files share an ExternalID.
                dictionary = System.Linq.Enumerable.ToDictionary<PririLorFile, string, string>(this.Options.BoxFiles, (PririLorFile a) => a.ExternalID, (PririLorFile a) => a.Path + "\\" + a.Name);
            }
            string right;
            string right2;
            string text;
            if (this.Options.ExportModel)
            {
                // A null key means the model has no earlier upload, so it is listed as new.
                // Otherwise it is listed as an update.
                right = LinkSelectionPanel.LinkSelectionViewModel.GetMainUploadKey(this.Options);
                // The entry under the empty-string key is the box chosen for the model itself.
                if (flag && dictionary.ContainsKey(string.Empty))
                {
                    right2 = " for " + dictionary[string.Empty];
                }
                else
                {
                    right2 = string.Empty;
                }
                // A chosen view means the model is exported, and the view's element name is shown
                // as the model's label.
                if (this.Options.ViewId.HasValue)
                {
                    text = this.Options.GetDocument().GetElement(new Autodesk.Revit.DB.ElementId(this.Options.ViewId.Value)).Name;
                    this.AppendText((right == null) ? this.addText : this.updateText, "COBie model: ", true, true);
                    if (right == null)
                    {
                        this.AppendText(this.addText, text + right2, true, false);
                    }
                    else
                    {
                        this.AppendText(this.updateText, text + right2, true, false);
                    }
                }
                else if (right != null)
                {
                    // No view is chosen but an earlier upload exists, so the model is listed for
                    // deletion.
                    this.AppendText(this.deleteText, "COBie model", true, true);
                    if (right2 != null)
                    {
                        this.AppendText(this.deleteText, right2, true, false);
                    }
                }
            }

            var sb = new StringBuilder();
            // Only drawings without an UploadId are listed, and only as additions.
            foreach (ExportOptions.DrawingRecord item in this.Options.Drawings)
            {
                if (item.UploadId == null)
                {
                    sb.Append(item.Name + " | ");
                }
            }
            if (sb.Length > 0)
            {
                this.AppendText(this.addText, "Documents: ", true, true);
                // Cuts the last two characters of the trailing separator. For example, "A | B | "
                // has 8 characters, and ToString(0, 6) gives "A | B ".
                this.AppendText(this.addText, sb.ToString(0, sb.Length - 2), true, false);
            }
            {
                // Index i selects both the heading here and the matching list below, so the two
                // arrays must stay in the same order.
                string[] array = new string[] { "Operations and Maintenance: ", "Exceptions: " };
                for (int i = 0; i < 2; i++)
                {
                    var sbNew = new StringBuilder();
                    var sbEdit = new StringBuilder();
                    var sbRemove = new StringBuilder();
                    foreach (ExportOptions.ExportItem item2 in new List<ExportOptions.ExportItem>[]
                    {
                        this.Options.MaintenanceItems,
                        this.Options.ExceptionItems
                    }[i])
                    {
                        string text2;
                        // Items whose SourceId has a box get " for <box path>" and a comma
                        // separator. The rest get a bar.
                        if (flag && dictionary.ContainsKey(item2.SourceId))
                        {
                            text2 = item2.Name + " for " + dictionary[item2.SourceId] + ", ";
                        }
                        else
                        {
                            text2 = item2.Name + " | ";
                        }
                        // A Change value other than these three matches no case, so that item
                        // appears in no block.
                        switch (item2.Change)
                        {
                        case ExportOptions.ExportItem.ChangeKind.New:
                            sbNew.Append(text2);
                            break;
                        case ExportOptions.ExportItem.ChangeKind.Update:
                            sbEdit.Append(text2);
                            break;
                        case ExportOptions.ExportItem.ChangeKind.Delete:
                            sbRemove.Append(text2);
                            break;
                        }
                    }
                    if (sbNew.Length > 0)
                    {
                        this.AppendText(this.addText, array[i], true, true);
                        this.AppendText(this.addText, sbNew.ToString(0, sbNew.Length - 2), true, false);
                    }
                    if (sbEdit.Length > 0)
                    {
                        this.AppendText(this.updateText, array[i], true, true);
                        this.AppendText(this.updateText, sbEdit.ToString(0, sbEdit.Length - 2), true, false);
                    }
                    if (sbRemove.Length > 0)
                    {
                        this.AppendText(this.deleteText, array[i], true, true);
                        this.AppendText(this.deleteText, sbRemove.ToString(0, sbRemove.Length - 2), true, false);
                    }
                }
                // Raised only after all three blocks are filled, so the bindings re-read the final
                // inline counts.
                this.RaisePropertyChanged("AddVisible");
                this.RaisePropertyChanged("UpdateVisible");
                this.RaisePropertyChanged("DeleteVisible");
            }
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            if (this.cancelled != null)
            {
                // Cancel listeners receive the button's own sender and event args.
                this.cancelled(sender, e);
            }
        }

        private void OnFinishClick(object sender, RoutedEventArgs e)
        {
            this.RequestCompletion();
        }

        private void OnAcknowledgedChanged(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (this.Options != null)
            {
                var isChecked = checkBox.IsChecked;
                bool value;
                // An indeterminate (null) checkbox state counts as acknowledged.
                if (!isChecked.HasValue)
                {
                    value = true;
                }
                else
                {
                    value = isChecked.Value;
                }
                this.Options.Acknowledged = value;
            }
        }

        public void RequestCompletion()
        {
            // Confirmed is set only when something listens to Completed. With no subscriber,
            // Finish does nothing.
            if (this.completed != null)
            {
                this.Options.Confirmed = true;
                this.completed();
            }
        }

        public bool NextEnabled
        {
            // The page never enables Next. It is left only through Finish or Cancel.
            get { return false; }
        }
    }
}
