/*
 * Builds the upload list for the package selector. StartUpload creates a TypeNameBinder from the
 * model path, project ID and primary format title. It has the dispatcher fill the combo box
 * choices from the Revit document, turns new and updated change records into external-id and
 * file-name pairs, and sends them to the binder. The returned folders, columns, packages and
 * per-file rows become view-model state. Any exception ends in a message box with Next left
 * disabled. On success the close handler fires, the list is replaced and the active combo box
 * selection is restored on the dispatcher.
 */
namespace BoxUpload
{
    using Autodesk.Revit.DB;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Threading;
    using PluginCore.RPC;

    public sealed partial class ColumnSettingsView : System.Windows.Controls.UserControl, IPackageSelectorView {

        public sealed partial class PackageSelectorViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// The argument must be the UI Dispatcher: it is cast without a check and used twice to
            /// run UI work synchronously.
            /// </summary>
            public void StartUpload(Object a)
            {
                TextPreset preset;
                // Next stays disabled for the whole run and is turned back on only when the upload
                // data was read without an exception.
                NextEnabled = false;
                var binder = new TypeNameBinder(
                    Options.ModelPath,
                    Options.CadOptions.ProjectID,
                    (preset = Options.AuthContext.PrimaryFormat()).GetTitle(),
                    PluginCore.RPC.CADProgramEnum.Revit);

                // Settings keeps this binder, and the upload request below goes through Settings.
                Settings = binder;

                ((Dispatcher)a).Invoke(new MethodInvoker(LoadComboBoxItems));

                var items = new List<ColumnSettingsView.PackageSelectorViewModel.ListItem>();
                var parameterValues = new List<KeyValueStringString>();

                // Pending changes come before committed ones. Only records of the default kind or
                // Update are sent, so other kinds appear neither in the request nor in the title
                // lookup.
                foreach (var i in Options.PendingChanges.Concat(Options.Changes))
                    if (i.Kind == default(UploadSession.ChangeRecord.ChangeKind) || i.Kind == UploadSession.ChangeRecord.ChangeKind.Update) parameterValues.Add(new KeyValueStringString
                    {
                        Key = i.ExternalId,
                        Value = ComposeFileName(i.Description, i.Source, Options.Version)
                    });

                // ToDictionary throws if an ExternalId occurs twice across both lists. This line
                // is outside the try block, so that exception gets no message box.
                var titles = parameterValues.ToDictionary(i => i.Key, i => i.Value);
                // Replace removes every ".ejd" occurrence, not only a trailing one; for example
                // "C:\jobs\house.ejd" gives "house".
                var ideaSplit = System.IO.Path.GetFileName(FilePath).Replace(".ejd", String.Empty);
                if (!String.IsNullOrWhiteSpace(Options.Checksum))
                {
                    // The pattern strips a leading underscore, four to six digits and an
                    // underscore. For example, "_20451_ABC " becomes "ABC", turning "house" into
                    // "house_ABC". A checksum without that prefix is kept whole, only trimmed.
                    const String ideaRegex = @"^_\d{4,6}_";
                    var ideaNumber = Regex.Replace(Options.Checksum, ideaRegex, String.Empty).Trim();
                    ideaSplit += "_" + ideaNumber;
                }
                else
                    ideaSplit += StringResolver.Decode(344074685);

                Boolean ok = true;

                try
                {
                    // A family count of zero is sent as null, while the view count is passed
                    // unchanged.
                    PririLorUploadData uploadData = Settings.StartUpload(
                        parameterValues,
                        Options.ShouldUpload,
                        ideaSplit,
                        Options.FamilyCount != 0 ? Options.FamilyCount : (Int32?)null,
                        Options.ViewCount);

                    // Update directory and column properties
                    Folders = uploadData.Folders;
                    PririLorColumns = uploadData.Columns;

                    // Each returned file becomes one ListItem; the two branches below differ only
                    // in how Title is chosen.
                    foreach (var iFil in uploadData.Files)
                    {
                        var file = iFil;

                        // SingleOrDefault throws if two options share the selected key. With no
                        // match the first option is used, and with no options at all
                        // SelectedStatus ends up null.
                        var selectedStatus =
                              file.SelectableStatusKeyValues.SingleOrDefault(x => x.Key == file.SelectedStatusID)
                              // Just pick first value
                              ?? file.SelectableStatusKeyValues.FirstOrDefault();

                        var selectableStatuses =
                            new NotifyingCollection<ColumnSettingsView.PackageSelectorViewModel.StatusOption>(
                                file.SelectableStatusKeyValues.Select(
                                    x => new ColumnSettingsView.PackageSelectorViewModel.StatusOption { Key = x.Key, Value = x.Value }
                                ).ToList());

                        // Model files take the name built from the file path and checksum as their
                        // title.
                        if (file.ModelFile)
                        {
                            items.Add(
                                new ColumnSettingsView.PackageSelectorViewModel.ListItem
                                {
                                    Title = ideaSplit,
                                    FileName = file.Name,
                                    BoxFileName = file.ExistingBoxName,
                                    ExternalId = file.ExternalID,
                                    Path = file.Path,
                                    Version = file.Version,
                                    FolderId = file.FolderID,
                                    MasterId = file.MasterID,
                                    AreaFileId = file.AreaFileID,
                                    ModelFile = file.ModelFile,
                                    Properties = new NotifyingCollection<ColumnSettingsView.PackageSelectorViewModel.ColumnInfo>(
                                        file.Properties.Select(x => ColumnSettingsView.PackageSelectorViewModel.ColumnInfo.CreateRow(x, !file.ModelFile)).ToList()),
                                    AssetType = file.AssetTypeName,
                                    StatusCodeRequired = file.StatusCodeRequired,
                                    SelectableStatuses = selectableStatuses,
                                    SelectedStatus = selectedStatus?.Key
                                });
                        }
                        else
                        {
                            // Other files look up their title by ExternalID; an ID that was not
                            // among the sent change records throws KeyNotFoundException, which the
                            // general catch reports.
                            items.Add(
                                new ColumnSettingsView.PackageSelectorViewModel.ListItem
                                {
                                    Title = titles[file.ExternalID],
                                    FileName = file.Name,
                                    BoxFileName = file.ExistingBoxName,
                                    ExternalId = file.ExternalID,
                                    Path = file.Path,
                                    Version = file.Version,
                                    FolderId = file.FolderID,
                                    MasterId = file.MasterID,
                                    AreaFileId = file.AreaFileID,
                                    ModelFile = file.ModelFile,
                                    Properties = new NotifyingCollection<ColumnSettingsView.PackageSelectorViewModel.ColumnInfo>(
                                        file.Properties.Select(x => ColumnSettingsView.PackageSelectorViewModel.ColumnInfo.CreateRow(x, !file.ModelFile)).ToList()),
                                    AssetType = file.AssetTypeName,
                                    StatusCodeRequired = file.StatusCodeRequired,
                                    SelectableStatuses = selectableStatuses,
                                    SelectedStatus = selectedStatus?.Key
                                });
                        }
                    }

                    // SelectedPackage is cleared before the package list is replaced. If the
                    // server sends no package items, SelectablePackages becomes null rather than
                    // empty.
                    SelectedPackage = null;
                    SelectablePackages = uploadData.PackageUploadItems?.Select(
                            x => new ColumnSettingsView.PackageSelectorViewModel.ColumnRecord
                            {
                                PackageId = x.PackageID,
                                PackageName = x.PackageName
                            }).ToList();
                    PackagesRequired = uploadData.PackageRequired;
                    LogMessage = null;
                    ShowUploadLogTextBox = Options.CadOptions.ShowUploadLogTextBox;
                    ShowPackages = Options.CadOptions.ShowPackages;

                    // First throws when no files were returned, which lands in the general catch
                    // and leaves Next disabled.
                    var firstFile = uploadData.Files.First();

                    Properties = firstFile.Properties;
                    // Model content is detected by a property-name prefix on any file, not by the
                    // ModelFile flag.
                    HasModelFiles = uploadData.Files.Any(x=>x.Properties.Any(p=>p.PropertyName.StartsWith("Calbedex")));

                    ShowActionColumn = uploadData.ShowStatusColumn;
                }
                catch (TypeNameBinder.AuthenticationException cadDifferentRevitJobsExcpetion)
                {
                    // Authentication failures show the binder's own message.
                    System.Windows.MessageBox.Show(cadDifferentRevitJobsExcpetion.Message);
                    ok = false;
                }
                catch (TypeNameBinder.AuthException cadExcpetion)
                {
                    // This case shows a fixed text, not the exception's message.
                    System.Windows.MessageBox.Show("Ukendt fejl - genindlæs plugin");
                    ok = false;
                }
                catch (Exception exception)
                {
                    System.Windows.MessageBox.Show(exception.Message);

                    ok = false;
                }

                // Returning here skips the close event and leaves List holding its previous items.
                if (!ok)
                {
                    NextEnabled = ok;
                    return;
                }

                // The close handler gets this view model as sender and null event data.
                closeRequested?.Invoke(this, null);

                // When no items were built, List stays as the old collection, now emptied, instead
                // of becoming a new one.
                List?.Clear();

                if (items != null
                    && items.Any())
                    List = new NotifyingCollection<ColumnSettingsView.PackageSelectorViewModel.ListItem>(items);

                NextEnabled = ok;

                ((Dispatcher)a).Invoke(new MethodInvoker(() =>
                {
                    // If the saved title is not among the choices, index 0, the "Empty" entry, is
                    // selected.
                    if (ComboBoxItems.IndexOf(ColumnSettingsView.SelectedTitle) == -1)
                        ColumnSettingsView.ActiveComboBox.SelectedIndex = 0;
                    else
                    {
                        // Going through -1 first makes the next assignment a real change even when
                        // the title's index equals the current selection.
                        ColumnSettingsView.ActiveComboBox.SelectedIndex = -1;
                        ColumnSettingsView.ActiveComboBox.SelectedIndex = ComboBoxItems.IndexOf(ColumnSettingsView.SelectedTitle);
                    }
                }));
            }

            /// <summary>
            /// The command argument is unused; subscribers get null for both sender and event data.
            /// </summary>
            private void OnRefreshRequested(Object a)
            {
                refreshRequested?.Invoke(null, null);
            }

            /// <summary>
            /// Runs on the dispatcher thread, called from StartUpload, and reads both
            /// project-information parameters and view parameters of the current document.
            /// </summary>
            void LoadComboBoxItems()
            {
                var views = RevitDocumentHelpers.GetViews(Options.GetDocument(), true, true);
                var parameterNames = new List<String>();

                var iterator = Options.GetDocument().ProjectInformation.ParametersMap.ForwardIterator();
                while (iterator.MoveNext())
                    parameterNames.Add(iterator.Key);

                // Distinct drops names found in both sources, so each name appears once before
                // sorting.
                parameterNames = parameterNames.Concat(
                    RevitDocumentHelpers.GetParameterNames(views, false, false, true)).Distinct().ToList();
                parameterNames.Sort();

                // The fixed entries stay first in this order, ahead of the sorted names; the
                // second list offers only "Empty" and "Default" before the same names.
                var comboBoxItems = new List<String> { "Empty", "Default", "17", "Revit ID", "Title", "Title on sheet" };
                comboBoxItems.AddRange(parameterNames);
                ComboBoxItems = comboBoxItems;

                ComboBoxItems2 = new List<String> { "Empty", "Default" };
                ComboBoxItems2.AddRange(parameterNames);
            }

            public sealed partial class StatusOption : INotifyPropertyChanged
            {
                public event PropertyChangedEventHandler PropertyChanged;

                int statusId;

                string statusName;
            }
        }
    }
}
