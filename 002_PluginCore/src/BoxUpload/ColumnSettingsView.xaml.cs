/*
 * Builds WPF DataGrid columns in code and holds small predicate classes that test files, columns
 * and change records. Each property column is a template column whose cell control binds by index
 * into the row's Properties list, so n must be this column's slot in every row's Properties. The
 * property column builders also build a header from CreateCellTemplate, passing it the click and
 * selection handlers. They show or hide each cell according to the asset types the column is
 * tagged with. The status column binds instead to per-row status properties.
 */
using PluginCore.RPC;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace BoxUpload
{
	public sealed partial class ColumnSettingsView : UserControl, IPackageSelectorView
	{
		public static partial class ColumnFactory
		{
			/// <summary>
			/// Builds a date column for index n: a DatePicker whose SelectedDate tracks
			/// Properties[n].Date on every change, styled by three data triggers. Header width and
			/// column width both use ColumnWidth floored at 100, so a ColumnWidth of 60 gives 100
			/// and 180 stays 180. The last argument to CreateCellTemplate is 1 here, 2 in the
			/// combo-box column and 0 in the status column.
			/// </summary>
			public static DataGridColumn CreateDatePickerColumn(PririLorColumn boxcadcolumn, int n, RoutedEventHandler clickHandler, SelectionChangedEventHandler selectionHandler)
			{
				FrameworkElementFactory frameworkElementFactory = null;
				// Only these two flags decide which visibility branch runs at the end of the
				// method.
				bool isModel = boxcadcolumn.Types.Contains(AssetTypeEnum.Model);
				bool isDrawing = boxcadcolumn.Types.Contains(AssetTypeEnum.Drawing);
				DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn();
				dataGridTemplateColumn.HeaderTemplate = CreateCellTemplate(boxcadcolumn.Name, Math.Max(100, boxcadcolumn.ColumnWidth), boxcadcolumn.PropertyDefinitionMasterID, true, clickHandler, selectionHandler, n, 1);
				dataGridTemplateColumn.Width = Math.Max(100, boxcadcolumn.ColumnWidth);
				DataTemplate dataTemplate = new DataTemplate();
				// The paths are built from n as text, so n = 3 gives Properties[3].Date,
				// Properties[3].IsReadOnly and Properties[3].Drawing.
				PropertyPath datePath = new PropertyPath("Properties[" + n.ToString() + "].Date", new object[0]);
				PropertyPath readOnlyPath = new PropertyPath("Properties[" + n.ToString() + "].IsReadOnly", new object[0]);
				PropertyPath drawingPath = new PropertyPath("Properties[" + n.ToString() + "].Drawing", new object[0]);
				frameworkElementFactory = new FrameworkElementFactory(typeof(DatePicker));
				frameworkElementFactory.SetBinding(DatePicker.SelectedDateProperty, new Binding
				{
					Path = datePath,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				// A read-only cell stays visible but ignores mouse input through IsHitTestVisible
				// = !IsReadOnly; OneWay keeps the picker from ever writing the flag back.
				frameworkElementFactory.SetBinding(UIElement.IsHitTestVisibleProperty, new Binding
				{
					Path = readOnlyPath,
					Converter = new InverseBooleanConverter(),
					Mode = BindingMode.OneWay,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				frameworkElementFactory.SetValue(DatePicker.IsTodayHighlightedProperty, true);
				frameworkElementFactory.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
				// A new Style is made on each call and set locally on the factory, so each date
				// column carries its own trigger set.
				Style style = new Style();
				style.TargetType = typeof(DatePicker);
				MultiDataTrigger readOnlyNoDateTrigger = new MultiDataTrigger();
				// The Condition values are strings because a DataTrigger compares the bound bool
				// against "True" and "False" after type conversion; readOnlyCondition is shared by the first
				// two triggers.
				Condition readOnlyCondition = new Condition
				{
					Binding = new Binding
					{
						Path = readOnlyPath,
						Mode = BindingMode.OneWay,
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
					},
					Value = "True"
				};
				// Together with readOnlyCondition, this greys the text only when the cell is read-only and has
				// no date set.
				Condition noDateCondition = new Condition
				{
					Binding = new Binding
					{
						Path = datePath,
						Mode = BindingMode.OneWay,
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
					},
					Value = null
				};
				readOnlyNoDateTrigger.Conditions.Add(readOnlyCondition);
				readOnlyNoDateTrigger.Conditions.Add(noDateCondition);
				// Both conditions must hold for this trigger to apply its foreground.
				readOnlyNoDateTrigger.Setters.Add(new Setter(Control.ForegroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#ffc4c6cb")));
				// This trigger uses only the read-only condition, so a read-only cell that has a
				// date keeps the default foreground but still gets the read-only border.
				MultiDataTrigger readOnlyTrigger = new MultiDataTrigger();
				readOnlyTrigger.Conditions.Add(readOnlyCondition);
				readOnlyTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#ffc4c6cb")));
				// A null IsReadOnly matches neither "True" nor "False", so such a cell gets none
				// of the three triggers and keeps the default look.
				MultiDataTrigger editableTrigger = new MultiDataTrigger();
				Condition editableCondition = new Condition
				{
					Binding = new Binding
					{
						Path = readOnlyPath,
						Mode = BindingMode.OneWay,
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
					},
					Value = "False"
				};
				editableTrigger.Conditions.Add(editableCondition);
				editableTrigger.Setters.Add(new Setter(Control.ForegroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#ff066ba5")));
				editableTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#ff066ba5")));
				// The setters never clash: the read-only and editable triggers cannot both match.
				// The two read-only triggers set different properties, so the order in which the
				// triggers are added does not change the result.
				style.Triggers.Add(readOnlyNoDateTrigger);
				style.Triggers.Add(readOnlyTrigger);
				style.Triggers.Add(editableTrigger);
				frameworkElementFactory.SetValue(FrameworkElement.StyleProperty, style);
				// A column tagged for both asset types is always visible; one tagged for only one
				// type follows the cell's Drawing flag, shown when true for drawings and when false
				// for models; a column tagged for neither stays Hidden, keeping its layout space.
				if (isDrawing && isModel)
				{
					frameworkElementFactory.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
				}
				else if (isDrawing)
				{
					frameworkElementFactory.SetBinding(UIElement.VisibilityProperty, new Binding
					{
						Path = drawingPath,
						Converter = new BoolToVisibilityConverter(),
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
					});
				}
				else if (isModel)
				{
					frameworkElementFactory.SetBinding(UIElement.VisibilityProperty, new Binding
					{
						Path = drawingPath,
						Converter = new BoolToVisibilityConverter
						{
							Invert = true
						},
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
					});
				}
				else
				{
					frameworkElementFactory.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
				}
				// The cell template holds the factory rather than a control, so each row gets its
				// own DatePicker built from it.
				dataTemplate.VisualTree = frameworkElementFactory;
				dataGridTemplateColumn.CellTemplate = dataTemplate;
				return dataGridTemplateColumn;
			}

			/// <summary>
			/// Builds a drop-down column for index n, with the same minimum width of 100 and the
			/// same asset-type visibility rule as the date column. Items come from
			/// Properties[n].DropdownValues.
			/// </summary>
			public static DataGridColumn CreateComboBoxColumn(PririLorColumn boxcadcolumn, int n, RoutedEventHandler clickHandler, SelectionChangedEventHandler selectionHandler)
			{
				FrameworkElementFactory frameworkElementFactory = null;
				bool isModel = boxcadcolumn.Types.Contains(AssetTypeEnum.Model);
				bool isDrawing = boxcadcolumn.Types.Contains(AssetTypeEnum.Drawing);
				DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn();
				dataGridTemplateColumn.HeaderTemplate = CreateCellTemplate(boxcadcolumn.Name, Math.Max(100, boxcadcolumn.ColumnWidth), boxcadcolumn.PropertyDefinitionMasterID, true, clickHandler, selectionHandler, n, 2);
				dataGridTemplateColumn.Width = Math.Max(100, boxcadcolumn.ColumnWidth);
				DataTemplate dataTemplate = new DataTemplate();
				PropertyPath dropdownValuesPath = new PropertyPath("Properties[" + n.ToString() + "].DropdownValues", new object[0]);
				PropertyPath displayValuePath = new PropertyPath("Properties[" + n.ToString() + "].DisplayValue", new object[0]);
				PropertyPath drawingPath = new PropertyPath("Properties[" + n.ToString() + "].Drawing", new object[0]);
				PropertyPath readOnlyPath = new PropertyPath("Properties[" + n.ToString() + "].IsReadOnly", new object[0]);
				frameworkElementFactory = new FrameworkElementFactory(typeof(ComboBox));
				// SelectedItem is bound straight to DisplayValue, so a selection is written back as
				// the item itself and should match an entry in DropdownValues.
				frameworkElementFactory.SetBinding(Selector.SelectedItemProperty, new Binding
				{
					Path = displayValuePath,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				// ItemsSource is also bound per row, so each row can offer a different list of
				// values.
				frameworkElementFactory.SetBinding(ItemsControl.ItemsSourceProperty, new Binding
				{
					Path = dropdownValuesPath,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				// Unlike the date column, read-only here disables the whole ComboBox through
				// IsEnabled rather than blocking hit testing, and no style triggers are added.
				frameworkElementFactory.SetBinding(UIElement.IsEnabledProperty, new Binding
				{
					Path = readOnlyPath,
					Converter = new InverseBooleanConverter(),
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				frameworkElementFactory.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
				// The visibility choice matches CreateDatePickerColumn: tagged for both types
				// gives always visible. Drawing only follows Drawing. Model only follows !Drawing.
				// Neither gives Hidden.
				if (isDrawing && isModel)
				{
					frameworkElementFactory.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
				}
				else if (isDrawing)
				{
					frameworkElementFactory.SetBinding(UIElement.VisibilityProperty, new Binding
					{
						Path = drawingPath,
						Converter = new BoolToVisibilityConverter(),
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
					});
				}
				else if (isModel)
				{
					frameworkElementFactory.SetBinding(UIElement.VisibilityProperty, new Binding
					{
						Path = drawingPath,
						Converter = new BoolToVisibilityConverter
						{
							Invert = true
						},
						UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
					});
				}
				else
				{
					frameworkElementFactory.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
				}
				dataTemplate.VisualTree = frameworkElementFactory;
				dataGridTemplateColumn.CellTemplate = dataTemplate;
				return dataGridTemplateColumn;
			}

			/// <summary>
			/// Builds the status column: one drop-down per row listing the row's SelectableStatuses,
			/// shown only when its ShowStatusColumn is true.
			/// </summary>
			public static DataGridColumn CreateSelectorColumn()
			{
				DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn();
				// The width is fixed at 250, and the header gets the same value through Math.Max,
				// so both are 250.
				dataGridTemplateColumn.Width = 250.0;
				// The header gets no master id, no handlers and index 0, and false where the
				// property columns pass true.
				dataGridTemplateColumn.HeaderTemplate = CreateCellTemplate("Version", Math.Max(100, (int)dataGridTemplateColumn.Width.Value), 0, false, null, null, 0, 0);
				DataTemplate dataTemplate = new DataTemplate();
				PropertyPath statusesPath = new PropertyPath("SelectableStatuses", new object[0]);
				PropertyPath selectedStatusPath = new PropertyPath("SelectedStatus", new object[0]);
				PropertyPath showStatusPath = new PropertyPath("ShowStatusColumn", new object[0]);
				FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(ComboBox));
				// The selection is stored by Key through SelectedValuePath, while the list shows
				// each status's Value.
				frameworkElementFactory.SetBinding(Selector.SelectedValueProperty, new Binding
				{
					Path = selectedStatusPath,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				frameworkElementFactory.SetBinding(ItemsControl.ItemsSourceProperty, new Binding
				{
					Path = statusesPath,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				frameworkElementFactory.SetValue(ItemsControl.DisplayMemberPathProperty, "Value");
				frameworkElementFactory.SetValue(Selector.SelectedValuePathProperty, "Key");
				frameworkElementFactory.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
				// Visibility follows each row's own ShowStatusColumn, so some rows can show the
				// selector while others show an empty cell.
				frameworkElementFactory.SetBinding(UIElement.VisibilityProperty, new Binding
				{
					Path = showStatusPath,
					Converter = new BoolToVisibilityConverter(),
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				dataTemplate.VisualTree = frameworkElementFactory;
				dataGridTemplateColumn.CellTemplate = dataTemplate;
				return dataGridTemplateColumn;
			}
		}

		/// <summary>
		/// Holds one file in CadFile for a suffix test on its name.
		/// </summary>
		private sealed class FileNameFilter
		{
			/// <summary>
			/// EndsWith(string) compares with the current culture and is case-sensitive, so ".DWG"
			/// does not match ".dwg". CadFile and its Name must be non-null before the call.
			/// </summary>
			internal bool NameEndsWith(string suffix)
			{
				return CadFile.Name.EndsWith(suffix);
			}

			public PririLorFile CadFile;
		}

		private sealed class ColumnIdFilter
		{
			/// <summary>
			/// True when the column's PropertyDefinitionMasterID equals that of the held Column's
			/// SourceProperty. Column must be set before the call.
			/// </summary>
			internal bool MatchesMasterId(PririLorColumn column)
			{
				return column.PropertyDefinitionMasterID == this.Column.SourceProperty.PropertyDefinitionMasterID;
			}

			public PackageSelectorViewModel.ColumnInfo Column;
		}

		/// <summary>
		/// The change record that belongs to a grid row: the two share the drawing's external id.
		/// </summary>
		private sealed class PropertyNameFilter
		{
			/// <summary>
			/// Row must be set before the call. The match is plain string equality, so two null ids
			/// also match.
			/// </summary>
			internal bool Matches(UploadSession.ChangeRecord change)
			{
				return change.ExternalId == this.Row.ExternalId;
			}

			public PackageSelectorViewModel.ListItem Row;
		}

		/// <summary>
		/// The upload checks' predicates and selectors, each cached in its static field on first use.
		/// </summary>
		private sealed class FileFilterCache
		{
			public static readonly FileFilterCache Instance = new FileFilterCache();

			public static Func<UploadSession.ChangeRecord, bool> IsDeletedChange;

			public static Func<UploadSession.ChangeRecord, string> ExternalIdOfChange;

			public static Func<PririLorFile, bool> HasName;

			public static Func<PririLorFile, string> FileNameOf;

			public static Func<PririLorFile, bool> IsFileEntry;

			/// <summary>
			/// True only for a Kind of Delete; every other kind gives false.
			/// </summary>
			internal bool IsDeleted(UploadSession.ChangeRecord change)
			{
				return change.Kind == UploadSession.ChangeRecord.ChangeKind.Delete;
			}

			/// <summary>
			/// Pairs with IsDeleted to select the ids of change records.
			/// </summary>
			internal string ExternalIdOf(UploadSession.ChangeRecord change)
			{
				return change.ExternalId;
			}

			/// <summary>
			/// True for a null, empty or whitespace-only name, so both "" and "  " give true.
			/// </summary>
			internal bool HasBlankName(PririLorFile file)
			{
				return string.IsNullOrWhiteSpace(file.Name);
			}

			/// <summary>
			/// Returns Name exactly as stored, which may be null.
			/// </summary>
			internal string GetName(PririLorFile file)
			{
				return file.Name;
			}
		}
	}
}
