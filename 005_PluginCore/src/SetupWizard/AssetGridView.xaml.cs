/*
 * Builds the columns of a DataGrid that is filled from the object `nbi()` returns, and creates
 * that grid in code. BuildColumns adds fixed leading columns (a busy column, a name column and a
 * combo column, each only when its condition holds) and then one typed column for each supported
 * entry in `nbi().Columns`. It also records each added column in `generatedColumns`.
 * RefreshColumns runs RemoveTemporaryColumns before BuildColumns, so a rebuild follows a removal.
 * ColumnFactory builds the header and cell templates in code. The small nested classes hold the
 * state that a predicate needs, such as the file or column it compares against.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace SetupWizard
{
	public sealed partial class AssetGridView : UserControl, IExportPage
	{
		/// <summary>
		/// Adds columns in this order: busy, name, combo, then typed columns in the same order as
		/// `Columns`. Every column goes to both `ColumnGrid.Columns` and `generatedColumns`, and
		/// nothing is cleared first, so callers must remove earlier columns before calling it
		/// again.
		/// </summary>
		private void BuildColumns()
		{
			// With no `Columns` list nothing is added at all, not even the busy or name column.
			if (nbi().Columns == null)
			{
				return;
			}
			// The list is created once and then kept, so entries from earlier builds stay in it
			// until they are removed elsewhere.
			if (generatedColumns == null)
			{
				generatedColumns = new List<DataGridColumn>();
			}
			// FindResource throws if the key is missing. `as` yields null for a resource that is
			// not a Style, and CreateTextColumn then leaves ElementStyle unset.
			Style cellStyle = ColumnGrid.FindResource(ResourceText.cxg(-417504156)) as Style;
			if (nbi().IsBusy)
			{
				// The header title and the binding path use the same resource text.
				DataGridColumn busyColumn = ColumnFactory.CreateTextColumn(ResourceText.cxg(-417497607), 50, ResourceText.cxg(-417497607), cellStyle);
				ColumnGrid.Columns.Add(busyColumn);
				generatedColumns.Add(busyColumn);
			}
			DataGridColumn nameColumn = ColumnFactory.CreateTextColumn(ResourceText.cxg(-417504143), 50, ResourceText.cxg(-417497649), cellStyle);
			ColumnGrid.Columns.Add(nameColumn);
			generatedColumns.Add(nameColumn);
			if (nbi().HasChanges)
			{
				DataGridColumn comboColumn = ColumnFactory.CreateFixedComboColumn();
				ColumnGrid.Columns.Add(comboColumn);
				generatedColumns.Add(comboColumn);
			}
			foreach (PririLorColumn column in nbi().Columns)
			{
				// Value types the switch does not handle come back as null and are skipped, so
				// `Columns` and the generated typed columns need not match one for one.
				DataGridColumn gridColumn = CreateColumn(column);
				if (gridColumn == null)
				{
					continue;
				}
				ColumnGrid.Columns.Add(gridColumn);
				generatedColumns.Add(gridColumn);
			}
		}

		/// <summary>
		/// Picks a factory method by the column's value type, and Text and Note share the text
		/// factory. Every typed column gets the same combo Loaded and SelectionChanged handlers.
		/// </summary>
		private DataGridColumn CreateColumn(PririLorColumn column)
		{
			PropertyToColumnMatcher matcher = new PropertyToColumnMatcher();
			matcher.Column = column;
			// Single throws if no property, or more than one property, matches the column's master
			// ID, so every column in Columns needs exactly one matching entry in Properties.
			PririLorProperty property = nbi().Properties.Single(matcher.MatchesColumn);
			// The index into Properties is handed to the factory as the cell's property position,
			// so it must line up with the row's property list order.
			int propertyIndex = nbi().Properties.IndexOf(property);
			switch (matcher.Column.ValueType)
			{
			case PropertyTypeEnum.Text:
			case PropertyTypeEnum.Note:
				return ColumnFactory.CreateTextColumn(matcher.Column, propertyIndex, OnComboBoxLoaded, OnComboBoxSelectionChanged);
			case PropertyTypeEnum.Date:
				return ColumnFactory.CreateDateColumn(matcher.Column, propertyIndex, OnComboBoxLoaded, OnComboBoxSelectionChanged);
			case PropertyTypeEnum.Enum:
				return ColumnFactory.CreateLookupColumn(matcher.Column, propertyIndex, OnComboBoxLoaded, OnComboBoxSelectionChanged);
			}
			return null;
		}

		/// <summary>
		/// The `isInitialized` guard stops a second call from replacing `ColumnGrid` and
		/// subscribing its handlers twice.
		/// </summary>
		public void InitializeComponent()
		{
			if (isInitialized)
			{
				return;
			}
			isInitialized = true;
			ColumnGrid = new DataGrid();
			ColumnGrid.TargetUpdated += OnApplyClicked;
			ColumnGrid.SelectionChanged += OnGridSelectionChanged;
			Content = ColumnGrid;
		}

		/// <summary>
		/// Returns true only for a model file whose name ends with none of the
		/// AllowedModelExtension entries. With the list [".x"], "part.x" gives false and "part.y"
		/// gives true. An empty list lets every model file pass. EndsWith here is case-sensitive.
		/// </summary>
		private bool IsModelFileAllowed(PririLorFile file)
		{
			ExtensionFilter filter = new ExtensionFilter();
			filter.File2 = file;
			return filter.File2.ModelFile && !((IEnumerable<string>)nbi().Options.mvu.AllowedModelExtension).Any(filter.EndsWithExtension);
		}

		private void RefreshColumns()
		{
			RemoveTemporaryColumns();
			BuildColumns();
		}

		/// <summary>
		/// Holds the file view model a predicate compares against: an export item matches when its
		/// `myp` equals the target's ExternalId.
		/// </summary>
		private sealed class ElementContext
		{
			public ColumnViewModel.BoxFileViewModel Target;

			internal bool MatchesProperty(ExportOptions.ExportItem item)
			{
				return item.myp == Target.ExternalId;
			}
		}

		/// <summary>
		/// Holds the file whose name each candidate extension is tested against.
		/// </summary>
		private sealed class ExtensionFilter
		{
			public PririLorFile File2;

			internal bool EndsWithExtension(string extension)
			{
				return File2.Name.EndsWith(extension);
			}
		}

		[Serializable]
		private sealed class DelegateCache
		{
			public static Func<ExportOptions.ExportItem, bool> IsDefaultOption;

			public static Func<ExportOptions.ExportItem, bool> IsSelectedOption;

			public static Func<ColumnViewModel.BoxFileViewModel, PririLorFile> SelectFile;

			public static Func<ExportOptions.ExportItem, bool> IsNewOption;

			public static Func<ExportOptions.ExportItem, string> GetOptionName;

			public static Func<PririLorFile, bool> HasModelFile;

			public static Func<PririLorFile, bool> IsCompatibleFile;

			public static Func<PririLorFile, bool> IsSupportedFile;

			public static Func<PririLorFile, string> GetFileName;

			public static Func<PririLorFile, bool> IsFileActive;

			public static Func<ColumnViewModel.BoxFileViewModel, bool> IsPropertyMatch;

			public static readonly DelegateCache Instance = new DelegateCache();

			internal PririLorFile GetFile(ColumnViewModel.BoxFileViewModel fileViewModel)
			{
				return fileViewModel.File;
			}

			internal bool IsNamedFile(PririLorFile file)
			{
				return FileNameHelper.jjw(file.Name);
			}

			internal bool IsNamedFileChecked(PririLorFile file)
			{
				return FileNameHelper.jjw(file.Name);
			}

			internal bool IsNewToBox(ColumnViewModel.BoxFileViewModel fileViewModel)
			{
				return fileViewModel.NewToBox;
			}
		}

		/// <summary>
		/// Combo boxes match by Name alone. Names are built from "cb_Properties_" plus nameId, so
		/// boxes created with the same nameId match each other.
		/// </summary>
		private sealed class ComboNameMatcher
		{
			public ComboBox NameBox;

			internal bool MatchesComboName(ComboBox comboBox)
			{
				return comboBox.Name == NameBox.Name;
			}
		}

		/// <summary>
		/// Matches a column to a property item by PropertyDefinitionMasterID.
		/// </summary>
		private sealed class ColumnMatcher
		{
			public ColumnViewModel.PropertyItem Context;

			internal bool MatchesColumn(PririLorColumn column)
			{
				return column.PropertyDefinitionMasterID == Context.ItemProperty.PropertyDefinitionMasterID;
			}
		}

		public static partial class ColumnFactory
		{
			/// <summary>
			/// Builds a read-only column whose header has no combo. `width` sets both the header
			/// title width and the column width.
			/// </summary>
			public static DataGridColumn CreateTextColumn(string title, int width, string bindingPath, Style elementStyle)
			{
				DataGridTextColumn textColumn = new DataGridTextColumn();
				textColumn.HeaderTemplate = CreateCellTemplate(title, width, 0, false, null, null, 0, 0);
				textColumn.Width = new DataGridLength(width);
				if (elementStyle != null)
				{
					textColumn.ElementStyle = elementStyle;
				}
				textColumn.IsReadOnly = true;
				textColumn.Binding = new Binding
				{
					Path = new PropertyPath(bindingPath),
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				};
				return textColumn;
			}

			/// <summary>
			/// Builds a vertical stack 56 units high: a combo box, or a placeholder with a top
			/// margin of 7 when there is none, then a separator, then the title. The combo Tag
			/// joins the row and column with an underscore, so row 3 and column 2 give "3_2".
			/// </summary>
			public static DataTemplate CreateCellTemplate(string title, int textWidth, int nameId, bool hasComboBox, RoutedEventHandler comboboxLoadedHandler, SelectionChangedEventHandler comboBoxOnSelectedHandler, int rowId, int colId)
			{
				DataTemplate dataTemplate = new DataTemplate();
				FrameworkElementFactory panelFactory = new FrameworkElementFactory(typeof(StackPanel));
				panelFactory.SetValue(StackPanel.OrientationProperty, System.Windows.Controls.Orientation.Vertical);
				panelFactory.SetValue(Control.HeightProperty, 56.0);
				panelFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
				if (hasComboBox)
				{
					FrameworkElementFactory comboBoxFactory = new FrameworkElementFactory(typeof(ComboBox));
					comboBoxFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, 1.0, 0.0, 0.0));
					comboBoxFactory.SetValue(FrameworkElement.TagProperty, string.Concat(rowId.ToString(), "_", colId.ToString()));
					comboBoxFactory.SetValue(FrameworkElement.NameProperty, "cb_Properties_" + nameId.ToString());
					RelativeSource relativeSource = new RelativeSource(RelativeSourceMode.FindAncestor);
					relativeSource.AncestorType = typeof(DataGrid);
					// The items come through the DataContext of the nearest ancestor DataGrid, so
					// that context must expose `Options.ComoBoxOptions` or the list stays empty.
					comboBoxFactory.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DataContext.Options.ComoBoxOptions")
					{
						RelativeSource = relativeSource
					});
					// OneWayToSource writes the selected index to the grid's DataContext and never
					// reads it back into the box.
					comboBoxFactory.SetBinding(Selector.SelectedIndexProperty, new Binding(ResourceText.cxg(-417498244))
					{
						Mode = BindingMode.OneWayToSource,
						RelativeSource = relativeSource
					});
					// The handlers passed in are attached to every combo box the template creates.
					// Null handlers are passed only when hasComboBox is false, so this branch
					// never sees them.
					comboBoxFactory.AddHandler(Selector.SelectionChangedEvent, comboBoxOnSelectedHandler);
					comboBoxFactory.AddHandler(FrameworkElement.LoadedEvent, comboboxLoadedHandler);
					panelFactory.AppendChild(comboBoxFactory);
				}
				else
				{
					FrameworkElementFactory placeholderFactory = new FrameworkElementFactory(typeof(TextBlock));
					placeholderFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, 7.0, 0.0, 0.0));
					panelFactory.AppendChild(placeholderFactory);
				}
				FrameworkElementFactory separatorFactory = new FrameworkElementFactory(typeof(Separator));
				// The margins of -5000 stretch the separator far beyond the panel's edges, well
				// past the header's own width.
				separatorFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(-5000.0, 6.0, -5000.0, 6.0));
				separatorFactory.SetValue(Control.BackgroundProperty, new SolidColorBrush(System.Windows.Media.Colors.LightGray));
				FrameworkElementFactory titleFactory = new FrameworkElementFactory(typeof(TextBlock));
				titleFactory.SetValue(FrameworkElement.WidthProperty, (double)textWidth);
				titleFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
				titleFactory.SetValue(TextBlock.TextProperty, title);
				panelFactory.AppendChild(separatorFactory);
				panelFactory.AppendChild(titleFactory);
				dataTemplate.VisualTree = panelFactory;
				return dataTemplate;
			}

			public static DataGridColumn CreateTemplateColumn(RoutedEventHandler removeClickHandler)
			{
				DataGridTemplateColumn templateColumn = new DataGridTemplateColumn();
				string title = ResourceText.cxg(-417498284);
				// The width is read before it is set to 250, so the header title width comes from
				// the default width: if its Value is 1, Math.Max gives 100.
				DataGridLength initialWidth = templateColumn.Width;
				templateColumn.HeaderTemplate = CreateCellTemplate(title, Math.Max(100, (int)initialWidth.Value), 0, false, null, null, 0, 0);
				templateColumn.Width = new DataGridLength(250.0);
				DataTemplate cellTemplate = new DataTemplate();
				FrameworkElementFactory gridFactory = new FrameworkElementFactory(typeof(Grid));
				FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(TextBlock));
				// The cell text binds to the path that also supplies the header title.
				textFactory.SetBinding(TextBlock.TextProperty, new Binding
				{
					Path = new PropertyPath(ResourceText.cxg(-417498284)),
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				FrameworkElementFactory buttonFactory = new FrameworkElementFactory(typeof(Button));
				buttonFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
				buttonFactory.SetValue(FrameworkElement.WidthProperty, 23.0);
				buttonFactory.SetValue(ContentControl.ContentProperty, ResourceText.cxg(-417497943));
				// Each cell's button raises the caller's click handler, and the row is reached
				// through the button's own context.
				buttonFactory.AddHandler(ButtonBase.ClickEvent, removeClickHandler);
				gridFactory.AppendChild(textFactory);
				gridFactory.AppendChild(buttonFactory);
				cellTemplate.VisualTree = gridFactory;
				templateColumn.CellTemplate = cellTemplate;
				return templateColumn;
			}
		}
	}
}
