/*
 * A wizard page that lists what an upload will add, update and delete, using three TextBlocks.
 * BuildSummary reads the shared UploadSession in Options and files the main target, new levels and
 * two lists of change records into those blocks. It then raises change notifications so that
 * bindings re-read the page's state, and each visibility flag simply checks whether its block
 * holds any inlines. Activation asks subscribers to reload, and deactivation rebuilds the summary.
 * Options must be set before either runs, because both dereference it. Handler lists for
 * completion, reload and property changes are updated with lock-free compare-and-swap loops.
 */
using System.Linq;

namespace BoxUpload
{
    public sealed partial class SummaryPage : System.Windows.Controls.UserControl, IPackageSelectorView, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Shared session state read by BuildSummary, RequestReload and the checkbox handler, none
        /// of which check it for null except the checkbox handler.
        /// </summary>
        private UploadSession options;

        private System.Windows.RoutedEventHandler completedHandlers;
        private SelectionChangedHandler reloadRequested;
        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;

        public SummaryPage()
        {
            InitializeComponent();

            // Binding to itself lets the XAML reach Title, the visibility flags and Options
            // directly.
            this.DataContext = this;
        }

        public UploadSession Options
        {
            get
            {
                return options;
            }
            set
            {
                options = value;
            }
        }

        public string Title
        {
            get
            {
                return StringResolver.Decode(344079255);
            }
        }

        public bool SkipPage
        {
            get
            {
                // The page is always shown and never skipped.
                return false;
            }
        }

        /// <summary>
        /// Compare-and-swap loop: the handler is combined with a snapshot, and the result is
        /// published only if the field still holds that snapshot. Otherwise the loop retries with
        /// the value another thread wrote, so no concurrent add is lost.
        /// </summary>
        public void AddCompletedHandler(System.Windows.RoutedEventHandler handler)
        {
            System.Windows.RoutedEventHandler current = completedHandlers;
            System.Windows.RoutedEventHandler previous;

            do
            {
                previous = current;
                System.Windows.RoutedEventHandler combined = (System.Windows.RoutedEventHandler)(System.Delegate.Combine(previous, handler));
                current = System.Threading.Interlocked.CompareExchange(ref completedHandlers, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Same retry loop as AddCompletedHandler, but it removes the handler; removing a handler
        /// that was never added leaves the list as it was.
        /// </summary>
        public void RemoveCompletedHandler(System.Windows.RoutedEventHandler handler)
        {
            System.Windows.RoutedEventHandler current = completedHandlers;
            System.Windows.RoutedEventHandler previous;

            do
            {
                previous = current;
                System.Windows.RoutedEventHandler reduced = (System.Windows.RoutedEventHandler)(System.Delegate.Remove(previous, handler));
                current = System.Threading.Interlocked.CompareExchange(ref completedHandlers, reduced, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Uses the same lock-free accessors as the completed handlers, so subscriptions from
        /// several threads do not overwrite one another.
        /// </summary>
        public event SelectionChangedHandler ReloadRequested
        {
            add
            {
                SelectionChangedHandler current = reloadRequested;
                SelectionChangedHandler previous;

                do
                {
                    previous = current;
                    SelectionChangedHandler combined = (SelectionChangedHandler)(System.Delegate.Combine(previous, value));
                    current = System.Threading.Interlocked.CompareExchange(ref reloadRequested, combined, previous);
                }
                while (current != previous);
            }

            remove
            {
                SelectionChangedHandler current = reloadRequested;
                SelectionChangedHandler previous;

                do
                {
                    previous = current;
                    SelectionChangedHandler reduced = (SelectionChangedHandler)(System.Delegate.Remove(previous, value));
                    current = System.Threading.Interlocked.CompareExchange(ref reloadRequested, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Adds the text as a Run, wrapped in Bold when asked, with an optional LineBreak after it.
        /// BuildSummary uses bold for section headings and plain text for their bodies.
        /// </summary>
        private void AppendText(System.Windows.Controls.TextBlock target, string text, bool lineBreak, bool bold)
        {
            if (bold)
            {
                target.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(text)));
            }
            else
            {
                target.Inlines.Add(new System.Windows.Documents.Run(text));
            }

            if (lineBreak)
            {
                target.Inlines.Add(new System.Windows.Documents.LineBreak());
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern, here backing INotifyPropertyChanged.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler current = propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler previous;

                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(previous, value));
                    current = System.Threading.Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                }
                while (current != previous);
            }

            remove
            {
                System.ComponentModel.PropertyChangedEventHandler current = propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler previous;

                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler reduced = (System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(previous, value));
                    current = System.Threading.Interlocked.CompareExchange(ref propertyChanged, reduced, previous);
                }
                while (current != previous);
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            // Reads the field once into a local so that a removal on another thread between the
            // check and the call cannot null the delegate being invoked.
            System.ComponentModel.PropertyChangedEventHandler handler = propertyChanged;

            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public bool AddVisible
        {
            get
            {
                // This is only re-read by bindings after BuildSummary raises its notifications, so
                // it can lag until a rebuild.
                return AddSummary.Inlines.Count > 0;
            }
        }

        public bool UpdateVisible
        {
            get
            {
                return UpdateSummary.Inlines.Count > 0;
            }
        }

        public bool DeleteVisible
        {
            get
            {
                return DeleteSummary.Inlines.Count > 0;
            }
        }

        public void BuildSummary()
        {
            // Clears all three blocks first, so each call builds the summary from scratch instead
            // of appending to the previous one.
            AddSummary.Inlines.Clear();
            UpdateSummary.Inlines.Clear();
            DeleteSummary.Inlines.Clear();

            // File locations are shown only when CadOptions exists, it requests the box page, and
            // at least one file is present.
            bool hasBoxFiles = Options.CadOptions != null && Options.CadOptions.HasBoxPage && Options.Files.Any();
            System.Collections.Generic.Dictionary<string, string> filePaths = new System.Collections.Generic.Dictionary<string, string>();

            if (hasBoxFiles)
            {
                // Keyed by ExternalID. ToDictionary throws if two files share an ExternalID. Each
                // value is the path, a decoded separator and the file name.
                filePaths = Options.Files.ToDictionary(file => file.ExternalID, file => file.Path + StringResolver.Decode(344073795) + file.Name);
            }

            string mainGeometry;
            string mainFile;
            string targetName;

            if (Options.ShouldUpload)
            {
                // A null result routes the target heading to the add section; any other value
                // routes it to the update section.
                mainGeometry = ViewSelectionControl.SelectionModel.GetMainUploadGeometry(Options);

                // The empty-string key is the entry used as the main file's location text.
                if (hasBoxFiles && filePaths.ContainsKey(string.Empty))
                {
                    mainFile = StringResolver.Decode(344079233) + filePaths[string.Empty];
                }
                else
                {
                    mainFile = string.Empty;
                }

                if (Options.TargetId != null)
                {
                    // The target is resolved as a Revit element in the session's document, and
                    // only its Name is shown.
                    targetName = Options.GetDocument().GetElement(new Autodesk.Revit.DB.ElementId(Options.TargetId.Value)).Name;

                    AppendText(mainGeometry == null ? AddSummary : UpdateSummary, StringResolver.Decode(344079244), true, true);
                    AppendText(mainGeometry == null ? AddSummary : UpdateSummary, targetName + mainFile, true, false);
                }
                else if (mainGeometry != null)
                {
                    // With no target but existing main geometry, that geometry is listed under the
                    // delete section.
                    AppendText(DeleteSummary, StringResolver.Decode(344079290), true, true);

                    if (mainFile != null)
                    {
                        AppendText(DeleteSummary, mainFile, true, false);
                    }
                }
            }

            System.Text.StringBuilder newLevels = new System.Text.StringBuilder();

            // Levels with a null LevelName have no counterpart yet, so they are listed as new.
            foreach (UploadSession.LevelRecord level in Options.LevelRecords.Where(record => record.LevelName == null))
            {
                newLevels.Append(level.LevelCode + StringResolver.Decode(344078229));
            }

            if (newLevels.Length > 0)
            {
                AppendText(AddSummary, StringResolver.Decode(344079265), true, true);
                // Drops the last two characters of the joined text before showing it.
                AppendText(AddSummary, newLevels.ToString(0, newLevels.Length - 2), true, false);
            }

            // Two passes are made, with index 0 over Changes and index 1 over PendingChanges. Each
            // pass uses the heading at the same index in headings.
            System.Collections.Generic.List<UploadSession.ChangeRecord>[] changeLists = new System.Collections.Generic.List<UploadSession.ChangeRecord>[] { Options.Changes, Options.PendingChanges };
            string[] headings = new string[] { StringResolver.Decode(344079315), StringResolver.Decode(344079326) };

            for (int index = 0; index < 2; index++)
            {
                System.Text.StringBuilder updated = new System.Text.StringBuilder();
                System.Text.StringBuilder added = new System.Text.StringBuilder();
                System.Text.StringBuilder deleted = new System.Text.StringBuilder();
                foreach (UploadSession.ChangeRecord change in changeLists[index])
                {
                    string line;

                    // A change whose ExternalId matches a file gets that file's location inserted
                    // between decoded strings. Any other change gets only its description and the
                    // suffix.
                    if (hasBoxFiles && filePaths.ContainsKey(change.ExternalId))
                    {
                        line = change.Description + StringResolver.Decode(344079233) + filePaths[change.ExternalId] + StringResolver.Decode(344079304);
                    }
                    else
                    {
                        line = change.Description + StringResolver.Decode(344078229);
                    }

                    // Kinds other than New, Update and Delete fall through every case and are left
                    // out of the summary.
                    switch (change.Kind)
                    {
                        case UploadSession.ChangeRecord.ChangeKind.New:
                            added.Append(line);
                            break;
                        case UploadSession.ChangeRecord.ChangeKind.Update:
                            updated.Append(line);
                            break;
                        case UploadSession.ChangeRecord.ChangeKind.Delete:
                            deleted.Append(line);
                            break;
                    }
                }

                // A heading is written only when its pass produced entries, so an empty list adds
                // no inlines and leaves the matching visibility flag false.
                if (added.Length > 0)
                {
                    AppendText(AddSummary, headings[index], true, true);
                    AppendText(AddSummary, added.ToString(0, added.Length - 2), true, false);
                }

                if (updated.Length > 0)
                {
                    AppendText(UpdateSummary, headings[index], true, true);
                    AppendText(UpdateSummary, updated.ToString(0, updated.Length - 2), true, false);
                }

                if (deleted.Length > 0)
                {
                    AppendText(DeleteSummary, headings[index], true, true);
                    AppendText(DeleteSummary, deleted.ToString(0, deleted.Length - 2), true, false);
                }
            }

            // These notifications come after all blocks are filled, so bindings re-query the
            // page's state from the finished text.
            NotifyPropertyChanged(StringResolver.Decode(344079351));
            NotifyPropertyChanged(StringResolver.Decode(344079334));
            NotifyPropertyChanged(StringResolver.Decode(344078874));
        }

        private void OnCompleted(object sender, System.Windows.RoutedEventArgs e)
        {
            if (completedHandlers != null)
            {
                // Passes the routed event's sender and arguments on to every registered completed
                // handler.
                completedHandlers(sender, e);
            }
        }

        private void OnReload(object sender, System.Windows.RoutedEventArgs e)
        {
            RequestReload();
        }

        private void OnInitializedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Options != null)
            {
                // The sender is cast with as, so this handler expects to be wired only to a
                // CheckBox. An indeterminate state (IsChecked null) counts as initialized;
                // otherwise the session flag follows the check mark.
                System.Windows.Controls.CheckBox checkBox = sender as System.Windows.Controls.CheckBox;
                System.Nullable<bool> isChecked = checkBox.IsChecked;
                if (!isChecked.HasValue) { Options.IsInitialized = true; return; }
                Options.IsInitialized = isChecked.Value;
            }
        }

        public void RequestReload()
        {
            // Only when at least one subscriber exists is the session marked valid and the reload
            // raised; with none, Options is left untouched.
            if (reloadRequested != null)
            {
                Options.IsValid = true;
                reloadRequested();
            }
        }

        void IWizardPage.Activate()
        {
            // Activation only asks subscribers to reload; the summary text itself is rebuilt when
            // the page is deactivated.
            RequestReload();
        }

        void IWizardPage.Deactivate()
        {
            BuildSummary();
        }

        public bool NextEnabled
        {
            get
            {
                // Next is never enabled from this page.
                return false;
            }
        }
    }
}
