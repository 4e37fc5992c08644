/*
 * Builds WPF DataGrid columns in code with FrameworkElementFactory instead of XAML.
 * CreateCellTemplate makes the shared header layout: an editable header gets a combo box bound
 * through the DataGrid's DataContext, and a plain one gets an empty text block; both are followed
 * by a separator and a fixed-width label. CreateTextColumn, CreateButtonColumn and
 * CreatePririLorColumn all use that header and differ in their cell templates. The property column
 * binds each cell to one entry of the row's Properties list, whose Drawing and IsReadOnly values
 * drive the cell's visibility and look.
 */
using PluginCore.RPC;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace BoxUpload
{
    public sealed partial class ColumnSettingsView : UserControl
    {
        public static partial class ColumnFactory
        {
            /// <summary>
            /// Binding is a path on the row item; the header is never editable and its label width
            /// equals the column width. The style is applied only when given, so null leaves the
            /// default.
            /// </summary>
            public static DataGridColumn CreateTextColumn(string header, int Width, string Binding, Style Style)
            {
                DataGridTextColumn c = new DataGridTextColumn();
                c.HeaderTemplate = CreateCellTemplate(header, Width, 0, false, null, null, 0, 0);
                c.Width = Width;
                if (Style != null)
                {
                    c.ElementStyle = Style;
                }
                c.IsReadOnly = true;
                c.Binding = new System.Windows.Data.Binding(Binding)
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                return c;
            }

            /// <summary>
            /// The parameters are: s, the label text; i, the label width; id, which becomes the
            /// combo's Name ("h_" + id); editable, which picks combo box or blank text block;
            /// handler and selectionHandler, for Loaded and SelectionChanged; and j and k, which
            /// form the Tag. For example, j 3, k 0 and id 42 give Tag "3_0" and Name "h_42".
            /// </summary>
            public static DataTemplate CreateCellTemplate(string s, int i, int id, bool editable, RoutedEventHandler handler, SelectionChangedEventHandler selectionHandler, int j, int k)
            {
                FrameworkElementFactory TemplateFactory = new FrameworkElementFactory(typeof(StackPanel));

                TemplateFactory.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
                // The height is passed as a double (56d) because the dependency property holds a
                // double, and the factory checks the value's type.
                TemplateFactory.SetValue(StackPanel.HeightProperty, 56d);
                TemplateFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                if (editable)
                {
                    FrameworkElementFactory ComboBoxFactory = new FrameworkElementFactory(typeof(ComboBox));
                    ComboBoxFactory.SetValue(MarginProperty, new Thickness(0, 1, 0, 0));

                    ComboBoxFactory.SetValue(TagProperty, j.ToString() + "_" + k.ToString());
                    ComboBoxFactory.SetValue(NameProperty, "h_" + id.ToString());

                    // The header is not inside a row, so these bindings walk up to the enclosing
                    // DataGrid and read its DataContext. Every editable header therefore lists the
                    // same ComboBoxItems2 items.
                    RelativeSource newQualifier = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(DataGrid)
                    };

                    ComboBoxFactory.SetBinding(ComboBox.ItemsSourceProperty, new Binding("DataContext.ComboBoxItems2")
                    {
                        RelativeSource = newQualifier
                    });
                    // With OneWayToSource, each header only pushes its selected index into the one
                    // shared ComboBoxSelectedIndex property, so the last header changed sets the
                    // value. Nothing flows back to reset the combos.
                    ComboBoxFactory.SetBinding(ComboBox.SelectedIndexProperty, new Binding("DataContext.ComboBoxSelectedIndex")
                    {
                        Mode = BindingMode.OneWayToSource,
                        RelativeSource = newQualifier
                    });
                    // The Tag and Name set above let these handlers tell which column's combo
                    // raised the event.
                    ComboBoxFactory.AddHandler(ComboBox.SelectionChangedEvent, selectionHandler);
                    ComboBoxFactory.AddHandler(ComboBox.LoadedEvent, handler);

                    TemplateFactory.AppendChild(ComboBoxFactory);
                }
                else
                {
                    // The empty text block takes the combo box's place, so the separator and label
                    // follow the same vertical order in headers that are not editable.
                    FrameworkElementFactory TextBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
                    TextBlockFactory.SetValue(MarginProperty, new Thickness(0, 7, 0, 0));
                    TemplateFactory.AppendChild(TextBlockFactory);
                }

                FrameworkElementFactory SeparatorFactory = new FrameworkElementFactory(typeof(Separator));
                // The large negative side margins let the separator line extend past the header's
                // own width.
                SeparatorFactory.SetValue(MarginProperty, new Thickness(-5000, 6, -5000, 6));
                SeparatorFactory.SetValue(BackgroundProperty, new SolidColorBrush(Colors.LightGray));
                FrameworkElementFactory labelFactory = new FrameworkElementFactory(typeof(TextBlock));
                // The width is cast to double for the same property-type reason as the height
                // above.
                labelFactory.SetValue(WidthProperty, (double)i);
                labelFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
                labelFactory.SetValue(TextBlock.TextProperty, s);

                TemplateFactory.AppendChild(SeparatorFactory);
                TemplateFactory.AppendChild(labelFactory);

                DataTemplate Template = new DataTemplate();
                Template.VisualTree = TemplateFactory;
                return Template;
            }

            /// <summary>
            /// The cell is a Grid with no rows or columns, so both children share one cell: the
            /// text sits at the left and the 23-wide "-" button is pinned to the right.
            /// </summary>
            public static DataGridColumn CreateButtonColumn(RoutedEventHandler handler)
            {
                // The label width is 100, but the column is 250 wide.
                DataGridColumn col = new DataGridTemplateColumn
                {
                    HeaderTemplate = CreateCellTemplate("AKTIONER", 100, 0, false, null, null, 0, 0),
                    Width = 250
                };

                DataTemplate DataTemplate = new DataTemplate();
                FrameworkElementFactory StackPanel = new FrameworkElementFactory(typeof(Grid));

                FrameworkElementFactory TextBlock = new FrameworkElementFactory(typeof(TextBlock))
                {
                };
                // The path "AKTIONER" is resolved on each row item.
                TextBlock.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new Binding("AKTIONER")
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

                FrameworkElementFactory rBtn = new FrameworkElementFactory(typeof(Button));
                rBtn.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
                rBtn.SetValue(WidthProperty, 23d);
                rBtn.SetValue(ContentProperty, "-");
                // The handler receives the Click; inside a cell template the button's DataContext
                // is the row item.
                rBtn.AddHandler(Button.ClickEvent, handler);

                StackPanel.AppendChild(TextBlock);
                StackPanel.AppendChild(rBtn);

                DataTemplate.VisualTree = StackPanel;
                (col as DataGridTemplateColumn).CellTemplate = DataTemplate;

                return col;
            }
            /// <summary>
            /// Editable template column for one property. ColumnReadOnlyType goes to the header as
            /// the j of the Tag and is the index of the row's Properties entry that the cell binds.
            /// </summary>
            public static DataGridColumn CreatePririLorColumn(PririLorColumn C, int ColumnReadOnlyType, RoutedEventHandler handler, SelectionChangedEventHandler selectionHandler )
            {
                // These two flags decide the cell's visibility below.
                bool ColumnModel = C.Types.Contains(AssetTypeEnum.Model);
                bool ColumnDrawing = C.Types.Contains(AssetTypeEnum.Drawing);

                 // Both the label and the column are at least 100 wide: a ColumnWidth of 80 gives
                 // 100, and 150 stays 150. The combo is named "h_" plus the property's master ID,
                 // and its Tag is the index followed by "_0".
                 DataGridTemplateColumn col = new DataGridTemplateColumn
                {
                    HeaderTemplate = CreateCellTemplate(C.Name, Math.Max(100, C.ColumnWidth), C.PropertyDefinitionMasterID, true, handler, selectionHandler, ColumnReadOnlyType, 0),
                    Width = Math.Max(100, C.ColumnWidth)
                };

                 DataTemplate DataTemplate = new DataTemplate();
                string collection = "Properties";
                string binding = "DisplayValue";

                // With collection "Properties", index 3 and binding "DisplayValue", the path becomes
                // "Properties[3].DisplayValue". Only the Path is used afterwards.
                Binding displayValueBinding = new Binding(string.Format("{0}[{1}].{2}", collection, ColumnReadOnlyType, binding));
                // These use the same index pattern to reach the entry's IsReadOnly and Drawing
                // values.
                Binding readOnlyBinding = new Binding(string.Format("{0}[{1}].{2}", collection, ColumnReadOnlyType, "IsReadOnly"));
                Binding drawingBinding = new Binding(string.Format("{0}[{1}].{2}", collection, ColumnReadOnlyType, "Drawing"));

                FrameworkElementFactory Factory = new FrameworkElementFactory(typeof(TextBox));
                // TwoWay with PropertyChanged writes every keystroke straight into the entry's
                // DisplayValue, which then raises its own notification. This column edits only
                // DisplayValue.
                Factory.SetBinding(TextBox.TextProperty, new Binding
                {
                    Path = displayValueBinding.Path,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                // IsReadOnly flows only from the model, so the user cannot unlock a cell.
                Factory.SetBinding(TextBox.IsReadOnlyProperty, new Binding
                {
                    Path = readOnlyBinding.Path,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                Factory.SetValue(TextBox.VerticalContentAlignmentProperty, VerticalAlignment.Center);

                Style style = new Style();
                style.TargetType = typeof(System.Windows.Controls.TextBox);

                // Since IsReadOnly is a bool, exactly one of the two triggers matches. When it is
                // true, the cell gets no border, a fully transparent border brush (alpha 00) and
                // an arrow cursor, so it reads as plain text.
                DataTrigger readOnlyTrigger = new DataTrigger();
                readOnlyTrigger.Binding = new Binding
                {
                    Path = readOnlyBinding.Path,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                readOnlyTrigger.Value = true;

                readOnlyTrigger.Setters.Add(new Setter(TextBox.BorderThicknessProperty, new Thickness(0)));
                readOnlyTrigger.Setters.Add(new Setter(TextBox.BorderBrushProperty, (SolidColorBrush)(new BrushConverter().ConvertFrom("#00707070"))));
                readOnlyTrigger.Setters.Add(new Setter(TextBox.CursorProperty, Cursors.Arrow));

                DataTrigger editableTrigger = new DataTrigger();
                editableTrigger.Binding = new Binding
                {
                    Path = readOnlyBinding.Path,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                editableTrigger.Value = false;
                // When it is false, the cell gets a 1-pixel gray border and an I-beam cursor, like
                // a normal text box.
                editableTrigger.Setters.Add(new Setter(TextBox.BorderThicknessProperty, new Thickness(1)));
                editableTrigger.Setters.Add(new Setter(TextBox.BorderBrushProperty, (SolidColorBrush)(new BrushConverter().ConvertFrom("#ABADB3"))));
                editableTrigger.Setters.Add(new Setter(TextBox.CursorProperty, Cursors.IBeam));

                style.Triggers.Add(readOnlyTrigger);
                style.Triggers.Add(editableTrigger);

                Factory.SetValue(TextBox.StyleProperty, style);

                // Visibility depends on the column's types. With both Drawing and Model the cell
                // is always shown. With Drawing only, it binds to the row's Drawing value through
                // BoolToVisibilityConverter. With Model only, it uses the same binding with Invert
                // set. With neither, it is Hidden, which keeps its layout space, unlike Collapsed.
                if (ColumnDrawing && ColumnModel)
                {
                    Factory.SetValue(TextBox.VisibilityProperty, Visibility.Visible);
                }
                else if (ColumnDrawing)
                {
                    Factory.SetBinding(TextBox.VisibilityProperty, new Binding
                    {
                        Path = drawingBinding.Path,
                        Converter = new BoolToVisibilityConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                else if (ColumnModel)
                {
                    Factory.SetBinding(TextBox.VisibilityProperty, new Binding
                    {
                        Path = drawingBinding.Path,
                        Converter = new BoolToVisibilityConverter()
                        {
                            Invert = true
                        },
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                else
                {
                    Factory.SetValue(TextBox.VisibilityProperty, Visibility.Hidden);
                }

                // The text box is the whole cell; there is no wrapping panel.
                DataTemplate.VisualTree = Factory;
                col.CellTemplate = DataTemplate;
                return col;
            }
        }
    }
}
