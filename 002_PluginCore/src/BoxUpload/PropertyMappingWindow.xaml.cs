/*
 * Drives a WPF grid of upload rows in which each mapping combo box fills one column of every row
 * from a chosen source. Combo boxes register themselves when loaded, and RefreshComboBoxes
 * restores their saved choices once the grid has rows. OnComboBoxSelectionChanged clears the
 * column, then writes values through SetRecordValue, which puts tag -1 into the row's file name
 * and any other tag into that property cell by data type. The hasChanges flag makes the handler
 * skip the selection change it causes when it reverts a combo itself. The isReady flag decides
 * whether a warning is shown at once or queued in pendingMessage and activeComboBoxes for
 * RefreshComboBoxes to show in one dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Microsoft.Win32;
using System.Linq.Expressions;
using System.Globalization;

namespace BoxUpload
{
    /// <summary>
    /// Interaction logic for ColumnSettingsView.xaml
    /// </summary>
    public sealed partial class ColumnSettingsView
    {
        /// <summary>
        /// Mirrors the grid's current selection into PageEntries, which OnBrowseClick later uses to
        /// pick the rows that get a folder.
        /// </summary>
        private void OnGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so changes inside cells, such as the combo
            // boxes, also reach this handler; only events raised by the grid itself rebuild the
            // list.
            if (e.OriginalSource == sender)
            {
                var selectedItems = this.PagesGrid.SelectedItems;
                this.PageEntries.Clear();
                foreach (var item in selectedItems) PageEntries.Add(item as PackageSelectorViewModel.ListItem);
            }
        }

        /// <summary>
        /// Runs only when the grid has rows. Each registered combo is set to the option saved under
        /// its name in LoadedOptions; a saved value no longer among its items gives IndexOf -1,
        /// which falls back to item 0.
        /// </summary>
        private void RefreshComboBoxes(object sender, RoutedEventArgs e)
        {
            if ((sender as DataGrid).Items.Count > 0)
            {
                ComboBox comboBox = null;
                foreach (ComboBox cBox in comboBoxes)
                {
                    comboBox = cBox;
                    // Setting SelectedIndex here raises OnComboBoxSelectionChanged, and while
                    // isReady is still false its warnings are queued instead of shown.
                    if (GetOptions().LoadedOptions.ContainsKey(comboBox.Name))
                    {
                        var selectedIndex =
                        comboBox.Items.IndexOf(GetOptions().LoadedOptions[comboBox.Name]);
                        comboBox.SelectedIndex = selectedIndex != -1 ? selectedIndex : 0;
                        continue;

                    }
                    else if(comboBox.Name.Equals("DropdownValue"))
                        comboBox.SelectedIndex = 2;
                    else
                        comboBox.SelectedIndex = 0;
                }

                // Queued warnings appear together in one dialog. If the user does not press OK,
                // each combo that queued a warning is moved to item 1, which restores the values
                // previously stored from Box.
                if (!string.IsNullOrEmpty(pendingMessage) &&
                    MessageBox.Show(pendingMessage + @"Would you like to continue?", @"Confirmation",
                        MessageBoxButton.OKCancel) !=
                    MessageBoxResult.OK)
                    foreach (ComboBox clearedComboBox in activeComboBoxes)
                        clearedComboBox.SelectedIndex = 1;

                // The queue is emptied so the same warnings are not shown twice; once isReady is
                // true, later selection changes ask the user straight away.
                pendingMessage = string.Empty;
                activeComboBoxes.Clear();
                isReady = true;
            }
        }

        /// <summary>
        /// Index -1 leaves each combo with no selection; that change carries no added items, so the
        /// selection handler does no mapping for it.
        /// </summary>
        private void ClearComboBoxSelections()
        {
            foreach (var comboBox in comboBoxes)
                comboBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Combos register when loaded. One whose name is already registered is not added again, so
        /// comboBoxes keeps the first instance for each name.
        /// </summary>
        private void OnComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as ComboBox;


            if (comboBoxes.FirstOrDefault(x => x.Name == comboBox.Name) == null)
                comboBoxes.Add(comboBox);

            // The combo named DropdownValue also becomes ActiveComboBox.
            if (comboBox.Name.Equals("DropdownValue"))
                ActiveComboBox = comboBox;
        }

        /// <summary>
        /// Opens the folder picker over the view model's folders and reads its result once
        /// ShowDialog returns.
        /// </summary>
        private void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            var folderDialog = new ViewPickerDialog(GetViewModel().Folders);
            DialogService.GetInstance().ShowDialog(folderDialog, null, null);

            //If the user cancels or doesnt pick a folder, return
            if (folderDialog.GetSelectedFolder() == null)
                return;

            // Only the selected rows flagged NewToBox take the picked folder id and path; other
            // selected rows keep theirs.
            string path = folderDialog.GetPath();
            int? folderId = folderDialog.GetSelectedFolder()?.ID;
            foreach (PackageSelectorViewModel.ListItem row in PageEntries.Where(x => x.NewToBox))
            {
                row.FolderId = folderId;
                row.Path = path;
            }

        }


        /// <summary>
        /// Maps one column of every row from the source picked in the combo. The combo's Tag gives
        /// the column and data type, and the view model's ComboBoxSelectedIndex picks the source.
        /// </summary>
        private void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // hasChanges is set just before this handler reverts a combo itself; the event that
            // revert raises clears the flag and is ignored unless the index is 0.
            if (hasChanges)
            {
                hasChanges = false;
                if (GetViewModel().ComboBoxSelectedIndex != 0) return;
            }

            var comboBox = (ComboBox)sender;
            if (GetViewModel().NextEnabled)
            {
                // A change with no added item (a cleared selection) or a negative index does no
                // mapping.
                if (selectionChangedEventArgs.AddedItems.Count > 0 && GetViewModel().ComboBoxSelectedIndex >= 0)
                {
                    // Tag has the form "column_type", for example "3_2" gives tag 3 and
                    // dataTypeIndex 2. Tag -1 is the file name column, and type 0 is text, 1 is
                    // date and 2 is dropdown, as SetRecordValue uses them.
                    string[] tagAndIndex = comboBox.Tag.ToString().Split('_');
                    var tag = Convert.ToInt32(tagAndIndex[0]);
                    var dataTypeIndex = Convert.ToInt32(tagAndIndex[1]);

                    // Matches characters that Windows does not allow in file names; SetRecordValue
                    // replaces each with "x".
                    var regexSearch = new Regex(@"[\\/:*?""<>|]");
                    var dgItems = new List<string>();

                    // For dropdown columns, the current values are copied in row order so they can
                    // be put back if the user cancels the warning further down.
                    if (dataTypeIndex == 2)
                        foreach (var item in GetViewModel().List)
                            dgItems.Add(
                                item.Properties[tag].DisplayValue);
                    // For every combo except DropdownValue, an index above 1 is shifted by 4 in
                    // the shared view model, so item 2 becomes 6 and is handled by the parameter
                    // branch below, never by the composed-name branch for 2 to 5.
                    if (!comboBox.Name.Equals("DropdownValue"))
                        if (GetViewModel().ComboBoxSelectedIndex > 1)
                            GetViewModel().ComboBoxSelectedIndex = GetViewModel().ComboBoxSelectedIndex + 4;
                    // Item 0 is manual entry: cells become editable and keep their current values.
                    if (GetViewModel().ComboBoxSelectedIndex == 0)
                    {
                        if (tag != -1)
                            foreach (var item in GetViewModel().List)
                                item.Properties[tag].IsReadOnly = false;
                        else
                            foreach (var item in GetViewModel().List)
                                item.IsReadOnly = false;
                    }
                    else if (GetViewModel().ComboBoxSelectedIndex == 1)
                    {
                        // Item 1 puts back the values stored from Box (BoxDate, BoxDisplayValue,
                        // BoxFileName), and asks first once the view is ready.
                        if (isReady)
                        {
                            // The file name column is named "IFC Name" in the prompt.
                            var tagName = tag == -1
                                ? @"IFC Name"
                                : GetViewModel().Properties[tag].PropertyName;

                            if (MessageBox.Show(
                                    @"This action will overwrite the existing mapping for " + tagName +
                                    ". Would you like to Continue?", @"Mapping", MessageBoxButton.OKCancel) !=
                                MessageBoxResult.OK)
                            {
                                // Flags the revert below so the event it raises is not mapped
                                // again.
                                hasChanges = true;

                                // Cancel puts back the previous item, or item 0 if nothing was
                                // selected before.
                                var index = selectionChangedEventArgs.RemovedItems.Count > 0 ? comboBox.Items.IndexOf(selectionChangedEventArgs.RemovedItems[0].ToString()) : -1;
                                comboBox.SelectedIndex = index != -1 ? index : 0;
                                return;
                            }
                        }


                        if (tag != -1)
                            foreach (var app in GetViewModel().List)
                            {
                                // Date cells copy BoxDate directly and stay editable. Other types
                                // go through SetRecordValue as editable, with a missing Box value
                                // written as an empty string, which a dropdown cell accepts only
                                // if its list contains it.
                                if (dataTypeIndex == 1)
                                {
                                    app.Properties[tag].Date = app.Properties[tag].BoxDate;
                                    app.Properties[tag].IsReadOnly = false;
                                }

                                else if (app.Properties[tag].BoxDisplayValue == null)
                                    SetRecordValue(app, tag, dataTypeIndex, string.Empty, regexSearch,
                                        false);
                                else
                                    SetRecordValue(app, tag, dataTypeIndex,
                                        app.Properties[tag].BoxDisplayValue, regexSearch, false);
                            }
                        else
                            foreach (var app in GetViewModel().List)
                                if (app.BoxFileName != null)
                                    app.FileName = app.BoxFileName;
                                else
                                    app.FileName = string.Empty;
                    }
                    else if (GetViewModel().ComboBoxSelectedIndex <= 5)
                    {
                        // Pending changes come first in the sequence, so FirstOrDefault prefers a
                        // pending record over a committed one for the same row.
                        var changes = GetOptions().PendingChanges.Concat<UploadSession.ChangeRecord>(GetOptions().Changes);
                        foreach (var ap in GetViewModel().List)
                        {
                            var filter = new PropertyNameFilter();
                            filter.Row = ap;
                            // The cell is cleared first, so a row with nothing to compose ends up
                            // empty and read-only.
                            ClearRecordValue(filter.Row, tag, dataTypeIndex);

                            var source = string.Empty;
                            var description = string.Empty;

                            var change = changes.FirstOrDefault(filter.Matches);

                            if (change != null)
                            {
                                if (!string.IsNullOrEmpty(change.Source))
                                    source = change.Source;
                                description = change.Description;
                            }

                            // Model file rows use their own title as the description, whether or
                            // not a record matched.
                            if (filter.Row.ModelFile) description = filter.Row.Title;

                            // Subtracting 2 gives cases 0 to 3 of ComposeFileName; for example
                            // item 4 gives case 2, "source description".
                            var dd = ComposeFileName(description, source, GetViewModel().ComboBoxSelectedIndex - 2);
                            if (!string.IsNullOrEmpty(dd))
                                SetRecordValue(filter.Row, tag, dataTypeIndex, dd, regexSearch, true);
                        }
                    }
                    else
                    {
                        var changes = GetOptions().PendingChanges.Concat<UploadSession.ChangeRecord>(GetOptions().Changes);
                        foreach (var ap in GetViewModel().List)
                        {
                            var matcher = new PropertyNameFilter();
                            matcher.Row = ap;
                            ClearRecordValue(matcher.Row, tag, dataTypeIndex);

                            // Other rows read the parameter from the view whose id is in the
                            // matched change record; if there is no record, the element is not a
                            // View or the parameter is missing, the row stays cleared.
                            if (!matcher.Row.ModelFile)
                            {
                                var change = changes.FirstOrDefault(matcher.Matches);
                                if (change != null)
                                {
                                    var view =
                                        GetViewModel().Options.GetDocument().GetElement(
                                            new ElementId(change.ElementId)) as View;
                                    var typeParameterName = GetViewModel().ComboBoxItems[GetViewModel().ComboBoxSelectedIndex];
                                    if (view != null && view.ParametersMap.Contains(typeParameterName))
                                    {
                                        // The parameter is read as its display string through the
                                        // helper.
                                        var value =
                                            RevitDocumentHelpers.GetParameterDisplayValue(
                                                view.ParametersMap[typeParameterName.ToString()],
                                                GetViewModel().Options.GetDocument());
                                        if (value != null && value != string.Empty)
                                        {
                                            SetRecordValue(matcher.Row, tag, dataTypeIndex, value, regexSearch,
                                                true);
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // Model file rows read the parameter from the document's project
                                // information instead; a null or empty value leaves the row
                                // cleared.
                                var parameterMap = GetViewModel().Options.GetDocument().ProjectInformation.ParametersMap;
                                var typeParameterName = GetViewModel().ComboBoxItems[GetViewModel().ComboBoxSelectedIndex];
                                if (parameterMap.Contains(typeParameterName))
                                {
                                    var value = parameterMap[typeParameterName].AsString();
                                    if (value != null && value != string.Empty)
                                    {
                                        SetRecordValue(matcher.Row, tag, dataTypeIndex, value,
                                            regexSearch, true);
                                    }
                                }
                            }

                        }


                    }

                    // After a composed or parameter mapping on a dropdown column, a null cell
                    // means the value was not in that cell's dropdown list. The first such row's
                    // source property name goes into the warning.
                    if (dataTypeIndex == 2 && GetViewModel().ComboBoxSelectedIndex > 1)
                    {
                        var hasNull = false;
                        var error = string.Empty;
                        foreach (var item in GetViewModel().List)
                            if (item.Properties[tag].DisplayValue == null)
                            {
                                hasNull = true;
                                error = item.Properties[tag].SourceProperty.PropertyName;
                                break;
                            }
                        if (hasNull)
                        {
                            var selectedItemName = comboBox.SelectedItem == null
                                ? @"Nothing"
                                : comboBox.SelectedItem.ToString();
                            // Once ready, the user is asked now. Cancel puts back the copied
                            // values by position, flags the revert and restores the previous item.
                            // OK moves the combo to item 0 and leaves the mapped values in place.
                            if (isReady)
                            {
                                if (MessageBox.Show(
                                        @"You are about to map " + selectedItemName +
                                        @" to a Dropdown value, but the mapping name '" +
                                        error +
                                        @"' needs to have a value to map correctly. Would you like to continue?",
                                        @"Confirmation", MessageBoxButton.OKCancel) !=
                                    MessageBoxResult.OK)
                                {
                                    var ind = 0;
                                    foreach (var item in GetViewModel().List)
                                    {
                                        // Relies on the list having the same rows, in the same
                                        // order, as when dgItems was filled.
                                        item.Properties[tag].DisplayValue = dgItems[ind];
                                        ind++;
                                    }
                                    hasChanges = true;

                                    var index = selectionChangedEventArgs.RemovedItems.Count > 0 ? comboBox.Items.IndexOf(selectionChangedEventArgs.RemovedItems[0].ToString()) : -1;
                                    comboBox.SelectedIndex = index != -1 ? index : 0;
                                    return;

                                }
                                comboBox.SelectedIndex = 0;
                                return;

                            }
                            else
                            {
                                // Before the view is ready, the combo moves to item 0 and the
                                // warning is queued for RefreshComboBoxes, which can still move it
                                // to item 1.
                                comboBox.SelectedIndex = 0;
                                activeComboBoxes.Add(comboBox);
                                pendingMessage +=
                                    @"You are about to map " + selectedItemName +
                                    @" to a Dropdown value, but the mapping name '" + error +
                                    @"' requires a value in each cell, please provide values for that mapping to succeed in the export. ";
                            }
                        }

                    }
                    else if (GetViewModel().ComboBoxSelectedIndex == 1)
                    {
                        comboBox.SelectedIndex = 0;
                    }
                }
            }




        }

        /// <summary>
        /// Writes one value into a row. For tag -1, both branches give the same result for model
        /// and other rows: forbidden characters become "x" and ".ifc" is appended, so "A/B" becomes
        /// "AxB.ifc".
        /// </summary>
        private void SetRecordValue(PackageSelectorViewModel.ListItem dataGridRow, int tag, int dataTypeIndex, string val, Regex regexSearch, bool isReadOnly)
        {
            if (dataGridRow.ModelFile && tag == -1)
            {
                val = regexSearch.Replace(val, @"x");
                dataGridRow.FileName = val + @".ifc";
                dataGridRow.IsReadOnly = isReadOnly;
            }
            else if (tag == -1)
            {
                val = regexSearch.Replace(val, @"x");
                dataGridRow.FileName = val + @".ifc";
                dataGridRow.IsReadOnly = isReadOnly;
            }
            else
            {
                switch (dataTypeIndex)
                {
                    //Code for mapping to text
                    case 0:
                        dataGridRow.Properties[tag].DisplayValue = val;
                        dataGridRow.Properties[tag].IsReadOnly = isReadOnly;

                        break;
                    //Code for mapping to date
                    case 1:
                        // A date is written only if the text matches the culture's sortable
                        // pattern, which includes a time part; any other text, such as a date
                        // alone, leaves the cell unchanged.
                        if (DateTime.TryParseExact(val,
                            Thread.CurrentThread.CurrentCulture.DateTimeFormat.SortableDateTimePattern,
                            CultureInfo.CurrentCulture, DateTimeStyles.None, out var newDate))
                        {
                            dataGridRow.Properties[tag].Date = newDate;
                            dataGridRow.Properties[tag].IsReadOnly = isReadOnly;
                        }

                        break;
                    //Code for mapping to dropdown
                    case 2:
                        // A dropdown cell takes only a value found in its own DropdownValues list;
                        // otherwise the cell keeps what it had, which is null after
                        // ClearRecordValue, and the caller's null check reports it.
                        if (dataGridRow.Properties[tag].DropdownValues.Contains(val))
                        {
                            dataGridRow.Properties[tag].DisplayValue = val;
                            dataGridRow.Properties[tag].IsReadOnly = isReadOnly;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Joins the description (first argument) and the source (second) by case. With "101" and
        /// "Plan", case 0 gives "101", 1 gives "Plan", 2 gives "Plan 101" and 3 gives "101 Plan".
        /// An empty source always gives the first argument.
        /// </summary>
        private static string ComposeFileName(string KKENumber, string name, int comboBoxIndex)
        {
            var longString = name;
            if (string.IsNullOrEmpty(longString)) return KKENumber;

            switch (comboBoxIndex)
            {
                case 0:
                    return KKENumber;
                case 1:
                    return longString;
                case 2:
                    return longString + " " + KKENumber;
                case 3:
                    return KKENumber + " " + longString;
                default:
                    return KKENumber;
            }
        }

        /// <summary>
        /// Counts the error, logs the message, any inner message and the stack trace, then a
        /// context line built from the options and the Revit application's version name and build.
        /// </summary>
        private void LogException(Exception ex)
        {
            errorCount++;
            ErrorLogger.GetInstance().Log(ex.Message ?? string.Empty, null, false, true);
            if (ex.InnerException != null)
                ErrorLogger.GetInstance().Log(@"INNER EXCEPTION: " + ex.InnerException.Message, null, false, true);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, false, true);
            ErrorLogger.GetInstance().Log(@"Process = " + AuthenticationHelper.GetLoginPrefix(GetOptions().ModelPath) + @"; ExporterSettings.ProjectName = " + GetOptions().ElementTotal.ToString() + @"; focusviewid = " + GetOptions().FamilyCount.ToString() + @"; BuildChannel = " + GetOptions().Comment +
                @"; SubVer: " + GetOptions().GetDocument().Application.VersionName + @"(" +
                GetOptions().GetDocument().Application.VersionBuild, null, false, true);
            // Passes the primary log's content to RemoveByName on the options' build context.
            GetOptions().BuildContext().RemoveByName(ErrorLogger.GetInstance().ReadPrimaryLog());
        }

        /// <summary>
        /// Empties and locks one cell (also clearing its date for date columns), or, for tag -1,
        /// empties the file name and locks the row.
        /// </summary>
        private void ClearRecordValue(PackageSelectorViewModel.ListItem row, int tag, int dataTypeIndex)
        {
            if (tag != -1)
            {
                row.Properties[tag].DisplayValue = null;
                row.Properties[tag].IsReadOnly = true;

                if (dataTypeIndex == 1)
                    row.Properties[tag].Date = null;
            }

            else
            {
                row.FileName = string.Empty;
                row.IsReadOnly = true;
            }

        }

        /// <summary>
        /// Dispatcher.Invoke runs RefreshColumns on the UI thread and waits for it, so this handler
        /// can be raised from another thread.
        /// </summary>
        private void OnDispatcherRefresh(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(RefreshColumns));
        }


        #region Other Logic

        /// <summary>
        /// Removes the columns held in columns from the grid and drops the list, so a second call
        /// does nothing.
        /// </summary>
        private void RestoreColumns()
        {
            if (columns != null)
            {
                foreach (var column in columns) PagesGrid.Columns.Remove(column);
                columns = null;
            }
        }


        #endregion
    }
}
