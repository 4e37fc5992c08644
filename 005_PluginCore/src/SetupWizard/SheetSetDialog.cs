/*
 * Dialog that saves a chosen group of Revit views as a named view sheet set in the print settings.
 * The caller creates it, calls LoadSheetSets with the document to fill the list, and sets
 * ElementIds before OK is pressed. The nested view model holds the list, the selected index and
 * the text for a new name. On OK the views are gathered, any existing set with the target name is
 * deleted, and the print manager saves the views under that name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SetupWizard
{
    public sealed partial class SheetSetDialog : Window
    {
        // Just to have them available, for the OK button.
        public int[] ElementIds;
        private Document document;

        public SheetSetDialog()
        {
            this.DataContext = new SheetSetViewModel();
            this.InitializeComponent();
        }

        public SheetSetViewModel GetViewModel()
        {
            SheetSetViewModel ret = (SheetSetViewModel)this.DataContext;
            return ret;
        }

        public void SetViewModel(SheetSetViewModel vm)
        {
            this.DataContext = vm;
        }

        public void LoadSheetSets(Document doc)
        {
            document = doc;
            List<String> sheetsets = new List<String>();
            // Index 0 is a placeholder entry. Picking it means a new set named by NewSetText, so
            // real set names start at index 1.
            sheetsets.Add("---");
            sheetsets.AddRange(RevitViewHelper.GetViewSheetSets(doc).Select(id => id.Name));
            GetViewModel().CurrentSheetSets = sheetsets;
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            ViewSet viewset = new ViewSet();
            // Each id is looked up in the document stored by LoadSheetSets and cast to View, so
            // ElementIds must be non-null by the time OK is pressed.
            foreach (int i in this.ElementIds)
            {
                viewset.Insert((View)document.GetElement(new ElementId(i)));
            }

            // A negative index means no entry is selected. In that case nothing is saved and the
            // dialog just closes.
            if (GetViewModel().SelectedSet >= 0)
            {
                // For example, SelectedSet 0 uses the typed name, while SelectedSet 2 uses the
                // second existing set's name.
                string name = GetViewModel().SelectedSet == 0 ? GetViewModel().NewSetText : GetViewModel().CurrentSheetSets[GetViewModel().SelectedSet];

                foreach (ViewSheetSet viewssi in new FilteredElementCollector(document).WhereElementIsNotElementType()
                    .WherePasses(new ElementClassFilter(typeof(ViewSheetSet))).OfType<ViewSheetSet>())
                {
                    if (viewssi.Name == name)
                    {
                        // If the sheet set exists, delete it.  It's not an "Update" but a "Replace".
                        document.Delete(viewssi.Id);
                        break;
                    }
                }
                PrintManager pm = document.PrintManager;
                pm.PrintRange = PrintRange.Select;
                // The current view sheet set gets the gathered views and is then saved under the
                // chosen name, which takes the place of any set deleted above.
                ViewSheetSetting viewSheetSetting = pm.ViewSheetSetting;
                viewSheetSetting.CurrentViewSheetSet.Views = viewset;
                viewSheetSetting.SaveAs(name);
            }
            this.Close();
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public sealed class SheetSetViewModel : System.ComponentModel.INotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            public void OnPropertyChanged(string prop)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
                }
            }

            List<string> _CurrentSheetSets;
            public List<string> CurrentSheetSets
            {
                get { return _CurrentSheetSets; }
                set { _CurrentSheetSets = value; OnPropertyChanged(@"CurrentSheetSets"); }
            }

            int _SelectedSet;
            public int SelectedSet
            {
                get { return _SelectedSet; }
                set
                {
                    // Changing the index also raises IsNewSet and IsOKEnabled, because both are
                    // computed from it.
                    if (_SelectedSet != value)
                    {
                        _SelectedSet = value;
                        OnPropertyChanged(@"SelectedSet");
                        OnPropertyChanged(@"IsNewSet");
                        OnPropertyChanged(@"IsOKEnabled");
                    }
                }
            }

            public bool IsNewSet
            {
                get { return SelectedSet == 0; }
            }

            string _NewSetText = string.Empty;
            public string NewSetText
            {
                get { return _NewSetText; }
                set
                {
                    if (value != _NewSetText)
                    {
                        _NewSetText = value;
                        OnPropertyChanged(@"IsOKEnabled");
                    }
                }
            }

            public bool IsOKEnabled
            {
                // OK needs a non-empty name only for a new set. For example, index 0 with empty
                // text disables it, and any other index enables it.
                get { return IsNewSet ? (NewSetText != string.Empty) : true; }
            }
        }
    }
}
