/*
 * Builds WPF DataGrid template columns in code, turns a folder ID into a joined path string, and
 * declares the state fields of a column view model. The three per-property factories follow one
 * shape. Each reads Model and Drawing membership from the column and builds a header through
 * CreateCellTemplate. It then formats binding paths that embed the column index, attaches an
 * editor control with its bindings and style, and picks a visibility rule from the type flags.
 * CreateFixedComboColumn binds to fixed row members instead, and FolderPathBuilder walks ParentID
 * links from a folder up to its root before reversing the names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using PluginCore.RPC;

namespace SetupWizard
{
  public sealed partial class AssetGridView : UserControl, IExportPage
  {
    public static partial class ColumnFactory
    {
      /// <summary>
      /// Builds an editable text column for the property column at position index. Index must match
      /// where that property's cell data sits in the row, because every binding path below embeds
      /// it. The header is made by CreateCellTemplate with the click and selection handlers and a
      /// final argument of 0.
      /// </summary>
      public static DataGridColumn CreateTextColumn(
        PririLorColumn column, 
        int index, 
        RoutedEventHandler clickHandler, 
        SelectionChangedEventHandler selectionHandler)
      {
        // flag1 is true when the column applies to models and flag2 when it applies to drawings;
        // together they choose the visibility rule at the end.
        bool flag1 = column.Types.Contains(AssetTypeEnum.Model);
        bool flag2 = column.Types.Contains(AssetTypeEnum.Drawing);
        DataGridTemplateColumn gridTemplateColumn = new DataGridTemplateColumn();
        // Header and column widths are both clamped to at least 100: a ColumnWidth of 60 gives
        // 100, while 180 stays 180.
        gridTemplateColumn.HeaderTemplate = CreateCellTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, clickHandler, selectionHandler, index, 0);
        gridTemplateColumn.Width = new System.Windows.Controls.DataGridLength((double) Math.Max(100, column.ColumnWidth));
        DataGridTemplateColumn gridTemplateColumn1 = gridTemplateColumn;
        DataTemplate dataTemplate = new DataTemplate();
        // Every path fills the same format pattern with a prefix, the column index and a member
        // name, so for index 3 all three paths point into the cell entry for 3 and differ only by
        // member.
        string str1 = ResourceText.cxg(-417497949);
        string str2 = ResourceText.cxg(-417497861);
        // propertyPath1 feeds the visibility binding, propertyPath2 the text value and
        // propertyPath3 the read-only state.
        PropertyPath propertyPath1 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) str2), new object[0]);
        string text2 = ResourceText.cxg(-417497934);
        PropertyPath propertyPath2 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) text2), new object[0]);
        string text3 = ResourceText.cxg(-417497880);
        PropertyPath propertyPath3 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) text3), new object[0]);
        FrameworkElementFactory root1 = new FrameworkElementFactory(typeof (TextBox));
        // Two-way with UpdateSourceTrigger.PropertyChanged, so each keystroke is written back to
        // the row, not only when focus leaves the box.
        root1.SetBinding(TextBox.TextProperty, (BindingBase) new Binding()
        {
          Path = propertyPath2,
          Mode = BindingMode.TwoWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // Read-only follows the row one way; the TextBox never writes this state back.
        root1.SetBinding(TextBoxBase.IsReadOnlyProperty, (BindingBase) new Binding()
        {
          Path = propertyPath3,
          Mode = BindingMode.OneWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        root1.SetValue(Control.VerticalContentAlignmentProperty, (object) VerticalAlignment.Center);
        // The style reacts to the same read-only path. True removes the border and shows an arrow
        // cursor, so the cell looks like plain text. False restores a one-pixel border and the
        // I-beam text cursor.
        Style style = new Style();
        style.TargetType = typeof (TextBox);
        DataTrigger dataTrigger1 = new DataTrigger();
        dataTrigger1.Binding = (BindingBase) new Binding()
        {
          Path = propertyPath3,
          Mode = BindingMode.OneWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };
        dataTrigger1.Value = (object) true;
        dataTrigger1.Setters.Add((SetterBase) new Setter(Control.BorderThicknessProperty, (object) new Thickness(0.0)));
        // The brush is parsed from a resource string by BrushConverter and cast to
        // SolidColorBrush.
        dataTrigger1.Setters.Add((SetterBase) new Setter(Control.BorderBrushProperty, (object) (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom((object) ResourceText.cxg(-417497911))));
        dataTrigger1.Setters.Add((SetterBase) new Setter(FrameworkElement.CursorProperty, (object) System.Windows.Input.Cursors.Arrow));
        FrameworkElementFactory textBox = root1;
        Style style1 = style;
        DataTrigger dataTrigger2 = dataTrigger1;
        DataTrigger dataTrigger3 = new DataTrigger();
        dataTrigger3.Binding = (BindingBase) new Binding()
        {
          Path = propertyPath3,
          Mode = BindingMode.OneWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };
        dataTrigger3.Value = (object) false;
        dataTrigger3.Setters.Add((SetterBase) new Setter(Control.BorderThicknessProperty, (object) new Thickness(1.0)));
        dataTrigger3.Setters.Add((SetterBase) new Setter(Control.BorderBrushProperty, (object) (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom((object) ResourceText.cxg(-417497895))));
        dataTrigger3.Setters.Add((SetterBase) new Setter(FrameworkElement.CursorProperty, (object) System.Windows.Input.Cursors.IBeam));
        DataTrigger dataTrigger4 = dataTrigger3;
        style1.Triggers.Add((TriggerBase) dataTrigger2);
        style1.Triggers.Add((TriggerBase) dataTrigger4);
        Style style2 = style;
        // The style is set on the factory, so every cell instance created from the template
        // receives it.
        textBox.SetValue(FrameworkElement.StyleProperty, (object) style2);
        // A column for both models and drawings always shows. A drawing-only column shows when the
        // row flag is true, and a model-only column shows when it is false through the inverted
        // converter. A column for neither is Hidden, which keeps its layout space but draws
        // nothing.
        if (flag2 && flag1)
          root1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Visible);
        else if (flag2)
          root1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
          {
            Path = propertyPath1,
            Converter = (IValueConverter) new BoolToVisibilityConverter(),
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });
        else if (flag1)
          root1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
          {
            Path = propertyPath1,
            Converter = (IValueConverter) new BoolToVisibilityConverter()
            {
              Inverted = true
            },
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });
        else
          root1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Hidden);
        // The TextBox factory becomes the template root, and WPF instantiates it once per cell.
        dataTemplate.VisualTree = root1;
        gridTemplateColumn1.CellTemplate = dataTemplate;
        return (DataGridColumn) gridTemplateColumn;
      }

      /// <summary>
      /// Same construction as CreateTextColumn but with a DatePicker editor and a header final
      /// argument of 1. Only the value member differs: the prefix, visibility member and read-only
      /// member come from the same resource strings.
      /// </summary>
      public static DataGridColumn CreateDateColumn(
        PririLorColumn column, 
        int index, 
        RoutedEventHandler clickHandler, 
        SelectionChangedEventHandler selectionHandler)
      {
        bool flag1 = column.Types.Contains(AssetTypeEnum.Model);
        bool flag2 = column.Types.Contains(AssetTypeEnum.Drawing);
        DataGridTemplateColumn gridTemplateColumn = new DataGridTemplateColumn();
        gridTemplateColumn.HeaderTemplate = CreateCellTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, clickHandler, selectionHandler, index, 1);
        gridTemplateColumn.Width = new System.Windows.Controls.DataGridLength((double) Math.Max(100, column.ColumnWidth));
        DataGridTemplateColumn gridTemplateColumn1 = gridTemplateColumn;
        DataTemplate dataTemplate = new DataTemplate();
        string str1 = ResourceText.cxg(-417497949);
        string str2 = ResourceText.cxg(-417497861);
        PropertyPath propertyPath1 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) str2), new object[0]);
        string text3 = ResourceText.cxg(-417498065);
        PropertyPath propertyPath3 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) text3), new object[0]);
        string text4 = ResourceText.cxg(-417497880);
        PropertyPath propertyPath4 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) text4), new object[0]);
        FrameworkElementFactory root1 = new FrameworkElementFactory(typeof (DatePicker));
        // No Mode is given, so the DatePicker property's default binding mode decides whether
        // edits flow back to the row.
        root1.SetBinding(DatePicker.SelectedDateProperty, (BindingBase) new Binding()
        {
          Path = propertyPath3,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // Read-only is enforced by turning off hit testing through InverseBoolConverter. A
        // read-only row makes the picker ignore mouse input while it keeps its normal look, unlike
        // IsEnabled, which would grey it out.
        root1.SetBinding(UIElement.IsHitTestVisibleProperty, (BindingBase) new Binding()
        {
          Path = propertyPath4,
          Converter = (IValueConverter) new InverseBoolConverter(),
          Mode = BindingMode.OneWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        root1.SetValue(DatePicker.IsTodayHighlightedProperty, (object) true);
        root1.SetValue(Control.VerticalContentAlignmentProperty, (object) VerticalAlignment.Center);
        Style style = new Style();
        style.TargetType = typeof (DatePicker);
        // Three MultiDataTriggers style the picker by comparing the read-only path with resource
        // strings and the date with null. The first trigger needs both conditions, so its
        // foreground applies only while the date is also null.
        MultiDataTrigger multiDataTrigger1 = new MultiDataTrigger();
        Condition condition1 = new Condition() { Binding = (BindingBase) new Binding()
                                    {
                                      Path = propertyPath4,
                                      Mode = BindingMode.OneWay,
                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    }, Value = (object) ResourceText.cxg(-417498080) };
        Condition condition2 = new Condition() { Binding = (BindingBase) new Binding()
                                    {
                                      Path = propertyPath3,
                                      Mode = BindingMode.OneWay,
                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    }, Value = null };
        // condition1 is a single Condition instance that is added to two triggers.
        multiDataTrigger1.Conditions.Add(condition1);
        multiDataTrigger1.Conditions.Add(condition2);
        multiDataTrigger1.Setters.Add((SetterBase) new Setter(Control.ForegroundProperty, (object) (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom((object) ResourceText.cxg(-417497911))));
        // The second trigger tests only condition1 and sets just the border brush, so it applies
        // whether or not a date is set.
        MultiDataTrigger multiDataTrigger2 = new MultiDataTrigger();
        multiDataTrigger2.Conditions.Add(condition1);
        multiDataTrigger2.Setters.Add((SetterBase) new Setter(Control.BorderBrushProperty, (object) (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom((object) ResourceText.cxg(-417497911))));
        // The third trigger compares the read-only path with another resource value and sets both
        // foreground and border. When several triggers match, the one added later to Triggers wins
        // for any property they share.
        MultiDataTrigger multiDataTrigger3 = new MultiDataTrigger();
        Condition condition3 = new Condition() { Binding = (BindingBase) new Binding()
                                    {
                                      Path = propertyPath4,
                                      Mode = BindingMode.OneWay,
                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    }, Value = (object) ResourceText.cxg(-417498059) };
        multiDataTrigger3.Conditions.Add(condition3);
        multiDataTrigger3.Setters.Add((SetterBase) new Setter(Control.ForegroundProperty, (object) (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom((object) ResourceText.cxg(-417498103))));
        multiDataTrigger3.Setters.Add((SetterBase) new Setter(Control.BorderBrushProperty, (object) (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom((object) ResourceText.cxg(-417497895))));
        FrameworkElementFactory datePicker = root1;
        Style style1 = style;
        MultiDataTrigger multiDataTrigger4 = multiDataTrigger1;
        MultiDataTrigger multiDataTrigger5 = multiDataTrigger2;
        MultiDataTrigger multiDataTrigger6 = multiDataTrigger3;
        style1.Triggers.Add((TriggerBase) multiDataTrigger4);
        style1.Triggers.Add((TriggerBase) multiDataTrigger5);
        style1.Triggers.Add((TriggerBase) multiDataTrigger6);
        Style style2 = style;
        datePicker.SetValue(FrameworkElement.StyleProperty, (object) style2);
        // Same visibility rule as the text column, driven by the same visibility member.
        if (flag2 && flag1)
          root1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Visible);
        else if (flag2)
          root1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
          {
            Path = propertyPath1,
            Converter = (IValueConverter) new BoolToVisibilityConverter(),
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });
        else if (flag1)
          root1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
          {
            Path = propertyPath1,
            Converter = (IValueConverter) new BoolToVisibilityConverter()
            {
              Inverted = true
            },
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });
        else
          root1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Hidden);
        dataTemplate.VisualTree = root1;
        gridTemplateColumn1.CellTemplate = dataTemplate;
        return (DataGridColumn) gridTemplateColumn;
      }

      /// <summary>
      /// Builds a drop-down column whose choices come from the cell itself, with a header final
      /// argument of 2.
      /// </summary>
      public static DataGridColumn CreateLookupColumn(
        PririLorColumn column, 
        int index, 
        RoutedEventHandler clickHandler, 
        SelectionChangedEventHandler selectionHandler)
      {
        bool flag1 = column.Types.Contains(AssetTypeEnum.Model);
        bool flag2 = column.Types.Contains(AssetTypeEnum.Drawing);
        DataGridTemplateColumn gridTemplateColumn = new DataGridTemplateColumn();
        gridTemplateColumn.HeaderTemplate = CreateCellTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, clickHandler, selectionHandler, index, 2);
        gridTemplateColumn.Width = new System.Windows.Controls.DataGridLength((double) Math.Max(100, column.ColumnWidth));
        DataGridTemplateColumn gridTemplateColumn1 = gridTemplateColumn;
        DataTemplate dataTemplate = new DataTemplate();
        string str1 = ResourceText.cxg(-417497949);
        string text1 = ResourceText.cxg(-417498081);
        string str2 = ResourceText.cxg(-417497934);
        // propertyPath1 gives each cell its own list of choices, propertyPath2 the selected value,
        // propertyPath3 the read-only state and propertyPath4 visibility. Here visibility uses the
        // last path rather than the first.
        PropertyPath propertyPath1 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) text1), new object[0]);
        PropertyPath propertyPath2 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) str2), new object[0]);
        string text2 = ResourceText.cxg(-417497880);
        PropertyPath propertyPath3 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) text2), new object[0]);
        string text3 = ResourceText.cxg(-417497861);
        PropertyPath propertyPath4 = new PropertyPath(string.Format(ResourceText.cxg(-417497953), (object) str1, (object) index, (object) text3), new object[0]);
        FrameworkElementFactory root1 = new FrameworkElementFactory(typeof (ComboBox));
        // SelectedItem ties the chosen list element to the row value; no Mode is set, so the
        // property's default binding mode applies.
        root1.SetBinding(Selector.SelectedItemProperty, (BindingBase) new Binding()
        {
          Path = propertyPath2,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // ItemsSource is bound per cell, so different rows can offer different choices in the same
        // column.
        root1.SetBinding(ItemsControl.ItemsSourceProperty, (BindingBase) new Binding()
        {
          Path = propertyPath1,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // Read-only disables the combo through InverseBoolConverter. This greys it out, rather
        // than only blocking clicks as the date column does.
        root1.SetBinding(UIElement.IsEnabledProperty, (BindingBase) new Binding()
        {
          Path = propertyPath3,
          Converter = (IValueConverter) new InverseBoolConverter(),
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        root1.SetValue(Control.VerticalContentAlignmentProperty, (object) VerticalAlignment.Center);
        // Same visibility rule as the other two factories.
        if (flag2 && flag1)
          root1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Visible);
        else if (flag2)
          root1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
          {
            Path = propertyPath4,
            Converter = (IValueConverter) new BoolToVisibilityConverter(),
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });
        else if (flag1)
          root1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
          {
            Path = propertyPath4,
            Converter = (IValueConverter) new BoolToVisibilityConverter()
            {
              Inverted = true
            },
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });
        else
          root1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Hidden);
        dataTemplate.VisualTree = root1;
        gridTemplateColumn1.CellTemplate = dataTemplate;
        return (DataGridColumn) gridTemplateColumn;
      }

      /// <summary>
      /// Builds the one column that is not tied to a property column: a combo bound to fixed row
      /// members.
      /// </summary>
      public static DataGridColumn CreateFixedComboColumn()
      {
        DataGridTemplateColumn gridTemplateColumn = new DataGridTemplateColumn();
        // Width is 250, so the header receives Math.Max(100, 250) = 250.
        gridTemplateColumn.Width = (DataGridLength) 250.0;
        string text = ResourceText.cxg(-417498006);
        int num = 100;
        System.Windows.Controls.DataGridLength width = gridTemplateColumn.Width;
        // The header gets false and null handlers where the other factories pass interactive
        // arguments, with index and final argument both 0.
        gridTemplateColumn.HeaderTemplate = CreateCellTemplate(text, Math.Max(num, (int) width.Value), 0, false, null, null, 0, 0);
        DataGridTemplateColumn gridTemplateColumn1 = gridTemplateColumn;
        DataTemplate dataTemplate = new DataTemplate();
        string str = ResourceText.cxg(-417497991);
        string text1 = ResourceText.cxg(-417498044);
        string text2 = ResourceText.cxg(-417500389);
        string text3 = ResourceText.cxg(-417497681);
        // These are plain member paths on the row item and are not formatted with an index.
        PropertyPath propertyPath1 = new PropertyPath(text1);
        PropertyPath propertyPath2 = new PropertyPath(str);
        PropertyPath propertyPath3 = new PropertyPath(ResourceText.cxg(-417497695));
        FrameworkElementFactory root1 = new FrameworkElementFactory(typeof (ComboBox));
        // SelectedValue works together with SelectedValuePath. Choosing an item writes that item's
        // member named by text3 into the row, while DisplayMemberPath text2 decides what the list
        // shows.
        root1.SetBinding(Selector.SelectedValueProperty, (BindingBase) new Binding()
        {
          Path = propertyPath2,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        root1.SetBinding(ItemsControl.ItemsSourceProperty, (BindingBase) new Binding()
        {
          Path = propertyPath1,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        root1.SetValue(ItemsControl.DisplayMemberPathProperty, (object) text2);
        root1.SetValue(Selector.SelectedValuePathProperty, (object) text3);
        root1.SetValue(Control.VerticalContentAlignmentProperty, (object) VerticalAlignment.Center);
        // Visibility follows a row flag without inversion; no Model or Drawing flags apply here.
        root1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
        {
          Path = propertyPath3,
          Converter = (IValueConverter) new BoolToVisibilityConverter(),
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        dataTemplate.VisualTree = root1;
        gridTemplateColumn1.CellTemplate = dataTemplate;
        return (DataGridColumn) gridTemplateColumn;
      }
    }

    /// <summary>
    /// Turns folder IDs into full path strings by following ParentID links through a flat folder
    /// list.
    /// </summary>
    public static class FolderPathBuilder
    {
      /// <summary>
      /// A null folderId gives an empty string. Otherwise the folder with that ID must exist in
      /// folders, because First throws InvalidOperationException when nothing matches. The &amp;
      /// with HasValue makes the lambda equivalent to comparing against the nullable ID.
      /// </summary>
      public static string GetFolderPath(int? folderId, List<PririLorFolder> folders)
      {
        if (!folderId.HasValue)
          return string.Empty;
        return GetFolderPath(folders.First<PririLorFolder>((Func<PririLorFolder, bool>) (it => it.ID == folderId.GetValueOrDefault() & folderId.HasValue)), (IEnumerable<PririLorFolder>) folders);
      }

      /// <summary>
      /// Names arrive from leaf to root, so they are reversed before being joined with a resource
      /// separator. For example, with C under B and B under A, where A has no parent, the collected
      /// order is C, B, A and the result joins A, B, C.
      /// </summary>
      public static string GetFolderPath(PririLorFolder folder, IEnumerable<PririLorFolder> folders)
      {
        List<string> list = CollectAncestorNames(folder, folders);
        list.Reverse();
        return string.Join(ResourceText.cxg(-417500675), (IEnumerable<string>) list);
      }

      /// <summary>
      /// Recursive: adds the current name, then the names of its parent chain. Recursion ends only
      /// at a folder whose ParentID has no value, and every parent ID along the way must be present
      /// in folders.
      /// </summary>
      private static List<string> CollectAncestorNames(PririLorFolder current, IEnumerable<PririLorFolder> folders)
      {
        List<string> str = new List<string>();
        str.Add(current.Name);
        if (!current.ParentID.HasValue)
          return str;
        PririLorFolder folder = folders.First<PririLorFolder>((Func<PririLorFolder, bool>) (it => it.ID == current.ParentID.GetValueOrDefault() & current.ParentID.HasValue));
        str.AddRange((IEnumerable<string>) CollectAncestorNames(folder, folders));
        return str;
      }
    }

    public sealed partial class ColumnViewModel : INotifyPropertyChanged
    {
      /// <summary>
      /// Holds the PropertyChanged subscribers as a plain delegate field.
      /// </summary>
      private PropertyChangedEventHandler propertyChangedHandler;
      private EventHandler listChanged;
      private EventHandler selectionChanged;
      private bool isLoading;
      private ExportOptions selectionState;
      /// <summary>
      /// Created when the view model is constructed, so it captures the SynchronizationContext
      /// current on the constructing thread; work posted through it later runs in that context.
      /// </summary>
      private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation((object) null);
      /// <summary>
      /// FilterText, IsBusy, HasChanges, Folders, Columns, Properties and Settings are public
      /// fields, so assigning them raises no PropertyChanged by itself.
      /// </summary>
      public string FilterText;
      private NotifyingCollection<AssetGridView.ColumnViewModel.BoxFileViewModel> rows;
      private List<AssetGridView.ColumnViewModel.FilterItem> filterItems;
      private int selectedIndex;
      private AssetGridView.ColumnViewModel.FilterItem selectedFilter;
      public bool IsBusy;
      public bool HasChanges;
      private bool isReadOnly;
      private bool isInitialized;
      private bool isDirty;
      /// <summary>
      /// addedNames and removedNames are created empty in the constructor and are not null
      /// afterwards.
      /// </summary>
      private List<string> addedNames;
      private List<string> removedNames;
      public List<PririLorFolder> Folders;
      public List<PririLorColumn> Columns;
      public List<PririLorProperty> Properties;
      public ExportClient Settings;
      private string statusText;

      public ColumnViewModel()
      {
        // -1 means no row is selected, which matches the Selector convention for no selection.
        this.selectedIndex = -1;
        this.addedNames = new List<string>();
        this.removedNames = new List<string>();
        // statusText starts empty rather than null, so it can be shown or concatenated without a
        // null check.
        this.statusText = string.Empty;
      }
    }
  }
}
