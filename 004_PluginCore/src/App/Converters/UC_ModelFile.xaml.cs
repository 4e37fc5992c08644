/*
 * Checks a set of chosen files and their per-row property values before passing them on through a
 * publish callback, and saves and restores combo box choices around that step. ValidateAndPublish
 * first runs the local file checks in ValidateFiles. It then runs an import validation through the
 * table's Progress object, whose errors and warnings go to ValidateErrorMessage and
 * ValidateWarningMessage, and then a required-dropdown check for each row. Only after these pass
 * does it record combo choices in LastSelections, fill the table's Options and call
 * publishCallback. ImportSettingsXml fills SavedSelections from an XML fragment, and
 * RestoreComboSelections applies those values to comboBoxes once the grid has rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using PluginCore.RPC;

namespace App.Converters
{
    public sealed partial class FileBrowserView : UserControl, IOptionsTarget
    {
        /// <summary>
        /// A failed check shows a message box and returns early, so publishCallback runs only after
        /// the checks pass and Options has been written; when no callback is set, the method does
        /// nothing at all.
        /// </summary>
        public void ValidateAndPublish()
        {
            if (publishCallback != null)
            {
                // Files are taken from every row of the table, and this same list is later stored
                // in Options.Files.
                var existedFiles = GetFileTable().List;
                var selectedFiles = existedFiles.Select(x => x.File).ToList();

                try
                {
                    if (!ValidateFiles(selectedFiles))
                    {
                        return;
                    }

                    // Column names for the import validation come from both the model and the
                    // drawing column lists, filtered by IsDeletedRow and mapped by SelectName.
                    var columnNames = GetFileTable().Options.ModelColumns.Concat(GetFileTable().Options.DrawingColumns).Where(IsDeletedRow).Select(SelectName).ToList();
                    // A null result skips the error and warning handling, and the method goes
                    // straight on to the dropdown checks.
                    var ImportValidation = GetFileTable().Progress.ValidateImport(selectedFiles, columnNames, GetImportOptions().Connection, false);

                    if (ImportValidation != null)
                    {
                        // Errors can stop the publish, while warnings are only shown and never
                        // stop it.
                        if (!ValidateErrorMessage(ImportValidation))
                        {
                            return;
                        }

                        ValidateWarningMessage(ImportValidation.warnings);
                    }
                }
                catch (Exception ex)
                {
                    // Every exception is logged with its message first, and the user then sees
                    // messages chosen by the exception type.
                    ErrorLogger.GetInstance().Log($"{ResourceStrings.GetString(1302377174)}{ex.Message}", null, true, true);

                    // A UserFacingException shows its own message and then, with no return after
                    // it, also the generic message further down.
                    if (ex is ProgressReporter.UserFacingException)
                    {
                        MessageBox.Show(ex.Message);
                    }

                    // Missing credentials get their own message in place of the generic one.
                    if (ex is ProgressReporter.CredentialsNotSpecifiedException)
                    {
                        MessageBox.Show(ResourceStrings.GetString(1302377439));
                        return;
                    }
                    MessageBox.Show(ResourceStrings.GetString(1302377146));
                    return;
                }

                // A property that has dropdown values but no chosen DisplayValue blocks publishing
                // when its column applies to the row's asset type: Model for model files and
                // Drawing for other files.
                foreach (var item in GetFileTable().List)
                {
                    if (item.File.ModelFile)
                    {
                        foreach (var property in item.Properties)
                        {
                            var typeIndex = GetFileTable().Columns.FindIndex(x =>
                                x.PropertyName == property.Property.PropertyName);

                            // A property whose name matches no column counts as applying to any
                            // type. For example, FindIndex returns -1, so containsType is true,
                            // and a property with two dropdown values and a null DisplayValue
                            // stops the publish.
                            var containsType = typeIndex >= 0
                                ? GetFileTable().Columns[typeIndex].Types.Contains(AssetTypeEnum.Model)
                                : true;

                            // The first missing value found ends the whole method, so only one
                            // property is reported at a time.
                            if (property.DropdownValues.Count > 0 && property.DisplayValue == null && containsType)
                            {
                                MessageBox.Show(ResourceStrings.GetString(1302375795) + property.Property.PropertyName + ResourceStrings.GetString(1302375760));

                                return;
                            }
                        }
                    }
                    else
                    {
                        foreach (var property in item.Properties)
                        {
                            var typeIndex = GetFileTable().Columns.FindIndex(x =>
                                x.PropertyName == property.Property.PropertyName);

                            // This is the same check as the model branch, made against the Drawing
                            // type.
                            var containsType = typeIndex >= 0
                                ? GetFileTable().Columns[typeIndex].Types.Contains(AssetTypeEnum.Drawing)
                                : true;

                            if (property.DropdownValues.Count > 0 && property.DisplayValue == null && containsType)
                            {
                                MessageBox.Show(ResourceStrings.GetString(1302375795) + property.Property.PropertyName + ResourceStrings.GetString(1302375760));

                                return;
                            }
                        }
                    }
                }

                // LastSelections is rebuilt on each publish, keyed by combo box Name, and combo
                // boxes with no selected item are left out.
                GetImportOptions().LastSelections.Clear();

                foreach (var comboBox in comboBoxes)
                {
                    if (comboBox.SelectedItem != null)
                    {
                        GetImportOptions().LastSelections.Add(comboBox.Name, comboBox.SelectedItem.ToString());
                    }
                }

                GetFileTable().Options.Files = selectedFiles;
                // FolderId is set to null here, while ValidateFiles has already required every
                // file to carry its own FolderID.
                GetFileTable().Options.FolderId = null;
                GetFileTable().Options.LogMessage = GetFileTable().LogMessage;
                // PackageId stays null when no package is selected, which ValidateFiles allows
                // only when PackagesRequired is false.
                GetFileTable().Options.PackageId = GetFileTable().SelectedPackage?.Id;

                publishCallback();
            }
        }

        /// <summary>
        /// Handles the error message
        /// </summary>
        /// <param name="selectedFiles">Input files</param>
        /// <returns>True if no error found</returns>
        private bool ValidateFiles(List<PririLorFile> selectedFiles)
        {
            #region Basic Validation
            // The checks run in a fixed order, and the first one that fails shows its message and
            // returns false; any file with ModelFile false fails here, before the test-name,
            // package, folder and extension checks.
            var containsDrawingFile = selectedFiles.Any(x => !x.ModelFile);

            if (containsDrawingFile)
            {
                MessageBox.Show(ResourceStrings.GetString(1302375720));

                return false;
            }

            var containsTestFile = selectedFiles.Any(x => NameValidator.IsTestFileName(x.Name));

            if (containsTestFile)
            {
                // The names listed are those that pass HasValidName, joined with the same
                // separator string used for the extension lists.
                var testFileNameArray = selectedFiles.Where(HasValidName).Select(x => x.Name).ToArray();

                MessageBox.Show(ResourceStrings.GetString(1302375695) + string.Join(ResourceStrings.GetString(1302375909), testFileNameArray) + ResourceStrings.GetString(1302375916), ResourceStrings.GetString(1302375859));

                return false;
            }

            if (GetFileTable().PackagesRequired && GetFileTable().SelectedPackage == null)
            {
                MessageBox.Show(ResourceStrings.GetString(1302375830));
                return false;
            }

            var containsModelWithoutFolderId = selectedFiles.Any(x => !x.FolderID.HasValue);

            if (containsModelWithoutFolderId)
            {
                MessageBox.Show(ResourceStrings.GetString(1302375546));

                return false;
            }

            // The loop body returns on its first pass, so this acts as a check for any model file
            // whose name ends with none of the allowed model extensions; the message shows the
            // single allowed extension or the joined list.
            foreach (var item in System.Linq.Enumerable.Where(selectedFiles, x => x.ModelFile && !System.Linq.Enumerable.Any(GetFileTable().Options.Settings.AllowedModelExtension, a => x.Name.EndsWith(a))))
            {
                if (GetFileTable().Options.Settings.AllowedModelExtension.Count() == 1)
                {
                    MessageBox.Show(ResourceStrings.GetString(1302375465) + GetFileTable().Options.Settings.AllowedModelExtension.Single());

                }
                else
                {
                    MessageBox.Show(ResourceStrings.GetString(1302375449) + string.Join(ResourceStrings.GetString(1302375909), GetFileTable().Options.Settings.AllowedModelExtension));
                }
                return false;
            }

            // Any file that matches IsImportableFile fails here, and the allowed drawing
            // extensions are shown in the same single-or-list way as above.
            if (selectedFiles.Any(IsImportableFile))
            {
                if (GetFileTable().Options.Settings.AllowedDrawingExtension.Count() == 1)
                {
                    MessageBox.Show(ResourceStrings.GetString(1302375632)
                                         + GetFileTable().Options.Settings.AllowedDrawingExtension.Single());
    
                }
                else
                {
                    MessageBox.Show(ResourceStrings.GetString(1302375555)
                                         + string.Join(ResourceStrings.GetString(1302375909), GetFileTable().Options.Settings.AllowedDrawingExtension));
                }
                return false;
            }

            // Each whole file name, not its ending, is compared with the entries of both extension
            // lists.
            if (System.Linq.Enumerable.Any(selectedFiles, x => GetFileTable().Options.Settings.AllowedDrawingExtension.Contains(x.Name) || GetFileTable().Options.Settings.AllowedModelExtension.Contains(x.Name)))
            {
                MessageBox.Show(ResourceStrings.GetString(1302375720));
                return false;
            }
            #endregion Basic Validation

            return true;
        }

        /// <summary>
        /// Errors block the publish unless the permissions allow an override and the only error is
        /// one specific resource message. For example, with an override allowed and errors holding
        /// just that message, Count is 1 and Contains is true, so neither branch fires and the
        /// method returns true.
        /// </summary>
        private bool ValidateErrorMessage(PluginCore.RPC.ValidationResult importValidation)
        {
            var errorMessage = importValidation.errors;

            if (errorMessage != null && errorMessage.Any())
            {
                if (!GetImportOptions().Permissions.CanOverride())
                {
                    // All errors appear in one box, joined by a separator string that the warnings
                    // use too.
                    System.Windows.MessageBox.Show(string.Join(ResourceStrings.GetString(1302379991), errorMessage));
                    return false;
                }

                if (errorMessage.Count() > 1 || !errorMessage.Contains(ResourceStrings.GetString(1302377215)))
                {
                    System.Windows.MessageBox.Show(string.Join(ResourceStrings.GetString(1302379991), errorMessage));
                    return false;
                }
            }

            return true;
        }

        private void ValidateWarningMessage(List<string> warningMessage)
        {
            var importWarning = warningMessage;
            // Null or empty warnings show nothing.
            if (importWarning != null)
            {
                if (importWarning.Any())
                {
                    System.Windows.MessageBox.Show(string.Join(ResourceStrings.GetString(1302379991), importWarning));
                }
            }
        }

        private void ImportSettingsXml(string xml)
        {
            if (xml == null)
            {
                return;
            }
            // Parsing starts at the first occurrence of a marker string, so any text before it is
            // ignored; without the marker, SavedSelections is left as it was.
            int start = xml.IndexOf(ResourceStrings.GetString(1302376309));
            if (0 > start)
            {
                return;
            }

            try
            {
                string settings = xml.Substring(start);
                XDocument document = XDocument.Parse(settings);
                // SavedSelections is cleared only after the parse succeeds, so malformed XML keeps
                // the earlier entries. A missing attribute throws inside the loop after the clear,
                // which leaves only the entries added so far; the empty catch swallows each such
                // failure.
                GetImportOptions().SavedSelections.Clear();

                foreach (var element in document.Root.Elements(ResourceStrings.GetString(1302376317)))
                {
                    // With duplicate keys, the first value seen is kept.
                    if (!GetImportOptions().SavedSelections.ContainsKey(element.Attribute(ResourceStrings.GetString(1302376274)).Value))
                    {
                        GetImportOptions().SavedSelections.Add(element.Attribute(ResourceStrings.GetString(1302376274)).Value, element.Attribute(ResourceStrings.GetString(1302376287)).Value);
                    }
                }

            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// This is a routed event handler whose sender is a DataGrid. While the grid has no items,
        /// nothing is applied and any pending message stays queued.
        /// </summary>
        private void RestoreComboSelections(object sender, RoutedEventArgs e)
        {
            var grid = sender as DataGrid;

            if (grid.Items.Count > 0)
            {
                foreach (var x in comboBoxes)
                {
                    if (GetImportOptions().SavedSelections.ContainsKey(x.Name))
                    {
                        var index = x.Items.IndexOf(GetImportOptions().SavedSelections[x.Name]);
                        // A saved value that is not among the combo box items falls back to index
                        // 0.
                        x.SelectedIndex = (index != -1) ? index : 0;
                    }
                    else
                    {
                        // With no saved value, the combo box whose Name matches a resource string
                        // defaults to index 2, and the others default to 0.
                        if (x.Name.Equals(ResourceStrings.GetString(1302377198)))
                        {
                            x.SelectedIndex = 2;
                        }
                        else
                        {
                            x.SelectedIndex = 0;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(pendingMessage))
                {
                    // The user confirms the pending message; choosing Cancel or closing the box
                    // sets each combo box in pendingComboBoxes to index 1.
                    var result = MessageBox.Show(pendingMessage + ResourceStrings.GetString(1302376243), ResourceStrings.GetString(1302376408), MessageBoxButton.OKCancel);

                    if (result != MessageBoxResult.OK)
                    {
                        foreach (var cb in pendingComboBoxes)
                        {
                            cb.SelectedIndex = 1;
                        }
                    }
                }

                // Pending state is cleared after the first restore that finds rows, so each queued
                // message is confirmed at most once.
                pendingMessage = string.Empty;
                pendingComboBoxes.Clear();
                selectionApplied = true;
            }
        }

        private void ClearSelections()
        {
            foreach (var x in comboBoxes)
            {
                // Index -1 leaves the combo box with no selection, and ValidateAndPublish then
                // leaves it out of LastSelections.
                x.SelectedIndex = -1;
            }
        }
    }
}
