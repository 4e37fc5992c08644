/*
 * Code-behind for a wizard page that fills the columns of an export grid from a chosen value
 * source and keeps the row data and combo boxes in step. Each column combo box carries a tag of
 * the form "propertyIndex_valueType" and is recorded in nav when it loads. When a combo box
 * selection changes, OnComboBoxSelectionChanged clears the column through ClearParameter, then
 * refills it with SetParameterValue. The values can come from the original values, view or
 * schedule names and numbers, or view and project information parameters. Before Apply is clicked,
 * conversion warnings are collected in pendingWarning and pendingComboBoxes. After Apply they are
 * shown, and confirmOverwrite switches later changes to ask at once.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace SetupWizard
{
    public sealed partial class AssetGridView : UserControl, IExportPage
    {
        #region ---EVENT HANDLING---
        private void OnGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selections made in combo boxes
            // inside cells also reach this handler; comparing OriginalSource with sender keeps
            // only the grid's own row selection.
            if (e.OriginalSource == sender)
            {
                var list = ColumnGrid.SelectedItems;
                // SelectedRows is rebuilt from scratch on every grid change, so it always mirrors
                // the grid's current selection and is what OnPickItemClicked later acts on.
                SelectedRows.Clear();
                foreach (var item in list)
                    SelectedRows.Add(item as ColumnViewModel.BoxFileViewModel);
            }
        }

        /// <summary>
        /// Selects prefix combobox item
        /// </summary>
        private void OnApplyClicked(object sender, RoutedEventArgs e)
        {
            if ((sender as DataGrid).Items.Count > 0)
            {
                // Restores each registered column's earlier prefix choice by combo name; a
                // remembered item that is no longer in the list falls back to index 0. A combo
                // never used before gets 2 if its name matches the same resource string that marks
                // DefaultComboBox, and 0 otherwise.
                foreach (var comboBox in nav)
                {
                    //If prefix has previously been used then select it
                    if (GetOptions().PrefixSelections.ContainsKey(comboBox.Name))
                    {
                        int index = comboBox.Items.IndexOf(GetOptions().PrefixSelections[comboBox.Name]);
                        comboBox.SelectedIndex = index == -1 ? 0 : index;
                    }
                    else
                        comboBox.SelectedIndex = comboBox.Name.Equals(ResourceText.Get(-417497312)) ? 2 : 0;
                }

                //Warns user of pending conversion problems
                if (!string.IsNullOrEmpty(pendingWarning) &&
                    MessageBox.Show(pendingWarning + ResourceText.Get(-417504515), ResourceText.Get(-417504746),
                    MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    // Declining the collected warning moves every combo that was held back to
                    // index 1, the branch that copies the stored original values back into the
                    // column.
                    foreach (var comboBox in pendingComboBoxes)
                        comboBox.SelectedIndex = 1;
                }
                pendingWarning = string.Empty;
                pendingComboBoxes.Clear();
                // From here on, conversion problems found in OnComboBoxSelectionChanged are asked
                // about immediately instead of being added to pendingWarning.
                confirmOverwrite = true;
            }
        }

        private void ResetComboBoxes()
        {
            // Index -1 clears the selection; the resulting event has no added items, so the
            // selection handler skips it.
            foreach (var item in nav)
                item.SelectedIndex = -1;
        }

        private void OnComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            var matcher = new ComboNameMatcher();
            matcher.NameBox = sender as ComboBox;
            // Loaded can fire more than once for the same control, so a combo is added to nav only
            // if the matcher finds no entry already there.
            if (nav.FirstOrDefault(matcher.MatchesComboName) == null)
                nav.Add(matcher.NameBox);

            if (matcher.NameBox.Name.Equals(ResourceText.Get(-417497312)))
                DefaultComboBox = matcher.NameBox;
        }

        private void OnPickItemClicked(object sender, RoutedEventArgs e)
        {
            var folderWindow = new FolderSelectionWindow(GetViewModel().Folders);
            WindowManager.GetInstance().ShowDialog(folderWindow, null, null);
            // A cancelled or empty dialog leaves every row untouched.
            if (folderWindow.GetSelectedFolder() == null)
                return;

            string path = folderWindow.GetSelectedFolderPath();
            int? folderId = folderWindow.GetSelectedFolder()?.ID;
            // Only selected rows that pass IsNewToBox get the folder; the others keep their
            // current FolderId and Path.
            foreach (var row in SelectedRows.Where(DelegateCache.Instance.IsNewToBox))
            {
                row.FolderId = folderId;
                row.Path = path;
            }
        }

        /// <summary>
        /// Called when selecting a value source for a column
        /// </summary>
        private void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This flag is set just before the handler changes SelectedIndex itself. The nested
            // event clears it and returns at once, except when the view model index is 0, where
            // the cells are still unlocked.
            if (suppressSelectionChange)
            {
                suppressSelectionChange = false;
                if (GetViewModel().ComboBoxSelectedIndex != 0)
                    return;
            }

            var comboBox = (ComboBox)sender;

            if (GetViewModel().NextEnabled)
            {
                if (e.AddedItems.Count > 0 && GetViewModel().ComboBoxSelectedIndex >= 0)
                {
                    //Get the indices from the selected combobox tag
                    var indices = comboBox.Tag.ToString().Split('_');
                    // The tag is split on '_': "3_2" gives property index 3 and value type 2. An
                    // index of -1 stands for the file name column. Value type 1 is handled as a
                    // date and 2 as a dropdown.
                    var documentGUIDIndex = Convert.ToInt32(indices[0]);
                    var radioIndex = Convert.ToInt32(indices[1]);

                    Regex regexObj = new Regex(ResourceText.Get(-417504698));

                    List<string> idList = new List<string>();
                    // For dropdown columns the current values are saved first, so they can be
                    // written back if the user rejects an unconvertible result below.
                    if (radioIndex == 2)
                        foreach (var appObject in GetViewModel().List)
                            idList.Add(appObject.Properties[documentGUIDIndex].DisplayValue);

                    // Only the default combo uses indices 2 to 5 for name and number composition.
                    // For any other combo an index above 1 is shifted by 4, so its index 2 becomes
                    // 6 and lands in the parameter branch.
                    if (!comboBox.Name.Equals(ResourceText.Get(-417497312)) && GetViewModel().ComboBoxSelectedIndex > 1)
                        GetViewModel().ComboBoxSelectedIndex += 4;

                    // Index 0 only unlocks the cells for manual editing and keeps their current
                    // values.
                    if (GetViewModel().ComboBoxSelectedIndex == 0)
                    {
                        if (documentGUIDIndex != -1)
                            foreach (var appObject in GetViewModel().List)
                                appObject.Properties[documentGUIDIndex].IsReadOnly = false;
                        else
                            foreach (var appObject in GetViewModel().List) appObject.IsReadOnly = false;
                    }
                    else if (GetViewModel().ComboBoxSelectedIndex == 1)
                    {
                        // Before Apply, index 1 overwrites without asking. Afterwards, cancelling
                        // the prompt restores the previous item, or index 0 when there was none.
                        if (confirmOverwrite)
                        {
                            var propertyName = documentGUIDIndex == -1 ? ResourceText.Get(-417504688)
                                : GetViewModel().Properties[documentGUIDIndex].PropertyName;

                            //Warning message
                            if (MessageBox.Show(ResourceText.Get(-417504352) + propertyName +
                                    ResourceText.Get(-417504335), ResourceText.Get(-417504361),
                                    MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                            {
                                suppressSelectionChange = true;
                                int index = e.RemovedItems.Count > 0 ? comboBox.Items.IndexOf(e.RemovedItems[0].ToString()) : -1;
                                comboBox.SelectedIndex = index == -1 ? 0 : index;
                                return;
                            }
                        }

                        if (documentGUIDIndex != -1)
                            foreach (var appObject in GetViewModel().List)
                            {
                                if (radioIndex == 1)
                                {
                                    // Date columns copy BoxDate; other columns copy
                                    // BoxDisplayValue through SetParameterValue with readOnly
                                    // false, with null treated as an empty string.
                                    appObject.Properties[documentGUIDIndex].Date = appObject.Properties[documentGUIDIndex].BoxDate;
                                    appObject.Properties[documentGUIDIndex].IsReadOnly = false;
                                }
                                else if (appObject.Properties[documentGUIDIndex].BoxDisplayValue == null)
                                    SetParameterValue(appObject, documentGUIDIndex, radioIndex,
                                        string.Empty, regexObj, false);
                                else
                                    SetParameterValue(appObject, documentGUIDIndex, radioIndex,
                                        appObject.Properties[documentGUIDIndex].BoxDisplayValue, regexObj, false);
                            }
                        else
                            foreach (var appObject in GetViewModel().List)
                            {
                                if (appObject.BoxFileName != null)
                                    appObject.FileName = appObject.BoxFileName;
                                else
                                    appObject.FileName = string.Empty;
                            }
                    }
                    //View and schedule names
                    else if (GetViewModel().ComboBoxSelectedIndex <= 5)
                    {
                        IEnumerable<ExportOptions.ExportItem> vsData = GetOptions().ViewData.Concat(GetOptions().ScheduleData);

                        foreach (var appObject in GetViewModel().List)
                        {
                            var matcher = new PropertyKeyMatcher();
                            matcher.KeyHolder = appObject;
                            ClearParameter(matcher.KeyHolder, documentGUIDIndex, radioIndex);
                            var number = string.Empty;
                            var name = string.Empty;
                            var row = vsData.FirstOrDefault(matcher.MatchesKey);
                            if (row != null)
                            {
                                if (!string.IsNullOrEmpty(row.Number))
                                    number = row.Number;
                                name = row.Name;
                            }

                            if (matcher.KeyHolder.ModelFile)
                                name = matcher.KeyHolder.Title;

                            // The shift of 2 maps indices 2 to 5 onto ComposeFileName's cases 0 to
                            // 3. Model files always use their own Title in place of the view or
                            // schedule name.
                            string fileName = ComposeFileName(name, number, GetViewModel().ComboBoxSelectedIndex - 2);
                            // An empty result leaves the row as ClearParameter left it: empty and
                            // read-only.
                            if (!string.IsNullOrEmpty(fileName))
                                SetParameterValue(matcher.KeyHolder, documentGUIDIndex, radioIndex, fileName, regexObj, true);
                        }
                    }
                    //View and project information properties
                    else
                    {
                        IEnumerable<ExportOptions.ExportItem> vsData = GetOptions().ViewData.Concat(GetOptions().ScheduleData);

                        foreach (var appObject in GetViewModel().List)
                        {
                            var context = new ElementContext();
                            context.Target = appObject;
                            ClearParameter(context.Target, documentGUIDIndex, radioIndex);

                            if (!context.Target.ModelFile)
                            {
                                // For rows that are not model files, the view is loaded by the
                                // matched row's Id. The parameter whose name is the selected combo
                                // item is read only if that element is a View and has such a
                                // parameter.
                                var row = vsData.FirstOrDefault(context.MatchesProperty);
                                if (row != null)
                                {
                                    Autodesk.Revit.DB.View intermediateView = GetViewModel().Options.GetDocument()
                                        .GetElement(new ElementId(row.Id)) as Autodesk.Revit.DB.View;
                                    if (intermediateView != null &&
                                        intermediateView.ParametersMap.Contains(GetViewModel().ComboBoxItems[GetViewModel().ComboBoxSelectedIndex]))
                                    {
                                        string gettingValue = RevitViewHelper.ParameterToString(
                                            intermediateView.ParametersMap[GetViewModel().ComboBoxItems[GetViewModel().ComboBoxSelectedIndex].ToString()],
                                            GetViewModel().Options.GetDocument());

                                        if (gettingValue != null && gettingValue != string.Empty)
                                            SetParameterValue(context.Target, documentGUIDIndex, radioIndex, gettingValue, regexObj, true);
                                    }
                                }
                            }
                            else
                            {
                                // Model file rows take the parameter from the document's project
                                // information instead, read with AsString.
                                ParameterMap parameters = GetViewModel().Options.GetDocument().ProjectInformation.ParametersMap;
                                if (parameters.Contains(GetViewModel().ComboBoxItems[GetViewModel().ComboBoxSelectedIndex]))
                                {
                                    string value = parameters[GetViewModel().ComboBoxItems[GetViewModel().ComboBoxSelectedIndex]].AsString();
                                    if (value != null && value != string.Empty)
                                        SetParameterValue(context.Target, documentGUIDIndex, radioIndex, value, regexObj, true);
                                }
                            }
                        }
                    }

                    // For dropdown columns, SetParameterValue leaves DisplayValue null when a
                    // value is not among DropdownValues, so a null here means at least one row
                    // could not be converted.
                    if (radioIndex == 2 && GetViewModel().ComboBoxSelectedIndex > 1)
                    {
                        //Search for a unconvertable string
                        bool unconvertableStringFound = false;
                        string unconvertableName = string.Empty;
                        foreach (var appObject in GetViewModel().List)
                        {
                            if (appObject.Properties[documentGUIDIndex].DisplayValue == null)
                            {
                                unconvertableStringFound = true;
                                unconvertableName = appObject.Properties[documentGUIDIndex].ItemProperty.PropertyName;
                                // Only the first failing row is reported; its property name goes
                                // into the warning.
                                break;
                            }
                        }

                        if (unconvertableStringFound)
                        {
                            string itemSource = comboBox.SelectedItem == null ? ResourceText.Get(-417504281) :
                                comboBox.SelectedItem.ToString();

                            if (confirmOverwrite)
                            {
                                //Warning message
                                if (MessageBox.Show(ResourceText.Get(-417504267) + itemSource
                                    + ResourceText.Get(-417504307) + unconvertableName + ResourceText.Get(-417504465),
                                    ResourceText.Get(-417504746),
                                    MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                                {
                                    // Cancelling writes back the saved idList values, which line
                                    // up with the rows by position because List is walked in the
                                    // same order as when they were saved.
                                    int i = 0;
                                    foreach (var appObject in GetViewModel().List)
                                    {
                                        appObject.Properties[documentGUIDIndex].DisplayValue = idList[i];
                                        i++;
                                    }
                                    suppressSelectionChange = true;
                                    int index = e.RemovedItems.Count > 0 ? comboBox.Items.IndexOf(e.RemovedItems[0].ToString()) : -1;
                                    comboBox.SelectedIndex = index == -1 ? 0 : index;
                                    return;
                                }

                                // Accepting the prompt still sets the combo back to 0. That keeps
                                // the converted values but unlocks every cell, including the ones
                                // left empty.
                                comboBox.SelectedIndex = 0;
                                return;
                            }

                            // Before Apply, the combo is reset and remembered, and its message is
                            // added to pendingWarning for OnApplyClicked to show in one dialog.
                            comboBox.SelectedIndex = 0;
                            pendingComboBoxes.Add(comboBox);
                            pendingWarning = pendingWarning +
                                ResourceText.Get(-417504267) + itemSource +
                                ResourceText.Get(-417504307) + unconvertableName + ResourceText.Get(-417504437);
                            return;
                        }
                    }
                    else if (GetViewModel().ComboBoxSelectedIndex == 1)
                        comboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Logs an exception together with environment details
        /// </summary>
        /// <param name="e"></param>
        private void LogException(Exception e)
        {
            // errorCount goes up once per logged exception, whatever the logging steps below do.
            errorCount++;

            Logger.GetInstance().
                Log(e.Message ?? string.Empty, null, false, true);

            if (e.InnerException != null)
                Logger.GetInstance().
                    Log(ResourceText.Get(-417504094) + e.InnerException.Message, null, false, true);

            Logger.GetInstance().Log(e.StackTrace, null, false, true);

            // An environment line is added with the extracted login name, app type, query timeout,
            // server suffix, and the host application's version name and build.
            Logger.GetInstance().
                Log(ResourceText.Get(-417504120) +
                AuthApi.ExtractLoginName(GetOptions().UserLogin) + ResourceText.Get(-417504097) + GetOptions().AppType.ToString() +
                ResourceText.Get(-417504024) + GetOptions().QueryTimeout.ToString() + ResourceText.Get(-417504008) + GetOptions().ServerSuffix +
                ResourceText.Get(-417504055) + GetOptions().GetDocument().Application.VersionName +
                ResourceText.Get(-417505237) + GetOptions().GetDocument().Application.VersionBuild,
                null, false, true);

            // The whole log file is read back and passed to the options' log store, not just the
            // lines written here.
            GetOptions().GetLogStore().Save(Logger.GetInstance().ReadLogFile());
        }

        /// <summary>
        /// Clears a property value before it is filled again
        /// </summary>
        private void ClearParameter(ColumnViewModel.BoxFileViewModel appObject, int documentGUIDIndex, int radioIndex)
        {
            // Index -1 targets the row's file name rather than a property, so the name is emptied
            // and the whole row locked.
            if (documentGUIDIndex == -1)
            {
                appObject.FileName = string.Empty;
                appObject.IsReadOnly = true;
                return;
            }

            appObject.Properties[documentGUIDIndex].DisplayValue = null;
            appObject.Properties[documentGUIDIndex].IsReadOnly = true;
            // Only date columns keep a value in Date, so only they need it reset besides
            // DisplayValue.
            if (radioIndex == 1)
                appObject.Properties[documentGUIDIndex].Date = null;
        }

        /// <summary>
        /// Sets property values
        /// </summary>
        /// <param name="radioIndex">Value type of the property</param>
        /// <param name="value">Label value to set</param>
        private void SetParameterValue(ColumnViewModel.BoxFileViewModel appObject, int documentGUIDIndex, int radioIndex, string value, Regex regexObj, bool readOnly)
        {
            // Both file name paths run the value through the regex replacement first. They differ
            // only in the suffix added: model files get one resource suffix, and every other row
            // gets a different one.
            if (appObject.ModelFile && documentGUIDIndex == -1)
            {
                value = regexObj.Replace(value, ResourceText.Get(-417504224));
                appObject.FileName = value + ResourceText.Get(-417504200);
                appObject.IsReadOnly = readOnly;
            }
            else if (documentGUIDIndex == -1)
            {
                value = regexObj.Replace(value, ResourceText.Get(-417504224));
                appObject.FileName = value + ResourceText.Get(-417504248);
                appObject.IsReadOnly = readOnly;
            }
            else
            {
                if (radioIndex == 0)
                {
                    appObject.Properties[documentGUIDIndex].DisplayValue = value;
                    appObject.Properties[documentGUIDIndex].IsReadOnly = readOnly;
                }
                else if (radioIndex == 1)
                {
                    // The text must match the resource date format exactly under the current
                    // culture; on failure Date stays as it was, null after ClearParameter.
                    if (DateTime.TryParseExact(value, ResourceText.Get(-417504227), CultureInfo.CurrentCulture,
                        DateTimeStyles.None, out DateTime result))
                    {
                        appObject.Properties[documentGUIDIndex].Date = result;
                        appObject.Properties[documentGUIDIndex].IsReadOnly = readOnly;
                    }
                }
                else if (radioIndex == 2 &&
                    appObject.Properties[documentGUIDIndex].DropdownValues.Contains(value))
                {
                    appObject.Properties[documentGUIDIndex].DisplayValue = value;
                    appObject.Properties[documentGUIDIndex].IsReadOnly = readOnly;
                }
            }
        }

        private static string ComposeFileName(string first, string second, int selectedIndex)
        {
            string appended = second;

            // With no number the name is returned for every case, so an empty number never
            // produces a separator or an empty file name.
            if (string.IsNullOrEmpty(appended))
                return first;

            switch (selectedIndex)
            {
                case 0:
                    return first;

                case 1:
                    return second;

                // Example: first "Level 1" and second "A101" give "A101", the separator, then
                // "Level 1"; case 3 gives the reverse order.
                case 2:
                    return second + ResourceText.Get(-417504238) + first;

                case 3:
                    return first + ResourceText.Get(-417504238) + second;
            }
            return first;
        }

        private void RefreshOnDispatcher(object sender, EventArgs e)
        {
            // Invoke runs RefreshColumns on the control's UI thread and blocks the raising thread
            // until it finishes, so the event may come from any thread.
            Dispatcher.Invoke(new Action(RefreshColumns));
        }

        private void RemoveTemporaryColumns()
        {
            if (generatedColumns != null)
            {
                foreach (var column in generatedColumns)
                {
                    ColumnGrid.Columns.Remove(column);
                }
                // Setting the list to null makes a second call do nothing until new columns are
                // generated.
                generatedColumns = null;
            }
        }
        #endregion
    }
}
