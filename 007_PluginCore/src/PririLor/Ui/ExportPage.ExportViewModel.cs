/*
 * Keeps the list of files to be exported, each paired with a building model, and turns the page's
 * Next button on once that list has at least one entry. Files come in one at a time through
 * AddExportItem or in batches through AddFiles, which calls AddExportItem once per path and model
 * pair. AddExportItem ignores a path that is already in the list. ExportList must be set before
 * either method runs.
 */
using PluginCore.RPC;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace PririLor.Ui
{
    public partial class ExportPage
    {
        public sealed class ExportViewModel : ExportWindow.ExportViewModel
        {
            private NotifyingCollection<ExportItem> exportList;

            public NotifyingCollection<ExportItem> ExportList
            {
                get
                {
                    return exportList;
                }
                set
                {
                    if (exportList != value)
                    {
                        exportList = value;
                        // The list is replaced only when the new value is a different reference,
                        // and only then is a change announced.
                        RaisePropertyChanged(ResourceDecoder.GetString(1125792671));
                    }
                }
            }

            /// <summary>
            /// A path already listed is skipped, so the first model it was paired with is the one
            /// kept; NextEnabled is worked out again either way.
            /// </summary>
            internal void AddExportItem(string path, ViewBuildingModel buildingModel)
            {
                if (ExportList.All((ExportItem a) => a.FileName != path))
                {
                    ExportList.Add(new ExportItem
                    {
                        FileName = path,
                        ModelName = Path.GetFileNameWithoutExtension(path),
                        BuildingModel = buildingModel
                    });
                }
                NextEnabled = ExportList.Count > 0;
            }

            internal void AddFiles(string[] paths)
            {
                if (paths.Length < 1)
                {
                    return;
                }
                // Example: two files and three model entries lead to six calls, but each file is
                // listed once, with the first entry's model. If BuildingModels has no ModelEntry,
                // nothing is added.
                string[] array = paths;
                foreach (string path in array)
                {
                    foreach (object buildingModel in BuildingModels)
                    {
                        // When Options is null, the comparison is null against the path, which is
                        // true, so the file is still added.
                        if (buildingModel is ExportWindow.ExportViewModel.ModelEntry entry && Options?.GetDocument().PathName != path)
                        {
                            AddExportItem(path, entry.BuildingModel);
                        }
                    }
                }

                NextEnabled = ExportList.Count > 0;
            }

            /// <summary>
            /// Adds a PropertyChanged event to the model entry so the item can report its own
            /// changes.
            /// </summary>
            public sealed class ExportItem : ExportWindow.ExportViewModel.ModelEntry, INotifyPropertyChanged
            {
                public event PropertyChangedEventHandler PropertyChanged;

                [NotifyPropertyChangedInvocator]
                protected void OnPropertyChanged(string prop)
                {
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
                }
            }
        }
    }
}
