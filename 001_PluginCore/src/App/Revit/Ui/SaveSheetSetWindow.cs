/*
 * A WPF dialog that saves a list of sheets as a named Revit view sheet set. The caller fills
 * Sheets with element id integers and calls SetDoc, which loads the existing set names into the
 * view model after a leading "<New Sheet Set>" entry. The nested view model holds the selected
 * index and the new-name text, and raises change notifications so the OK state follows them. On
 * OK, the sheets are gathered into a ViewSet, any set with the target name is deleted, and the
 * print manager saves the set under that name.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;

namespace App.Revit.Ui
{
    /// <summary>
    /// Interaction logic for SaveSheetSetWindow
    /// </summary>
    public sealed partial class SaveSheetSetWindow : Window
    {
        /// <summary>
        /// Element id integers of the sheets to save. This must be set before OK is clicked,
        /// because Button_Click iterates it.
        /// </summary>
        public int[] Sheets;

        /// <summary>
        /// Document received through SetDoc. It is used to resolve Sheets, delete a clashing set
        /// and save the new one.
        /// </summary>
        private Document doc;

        /// <summary>
        /// The view model is assigned before InitializeComponent, so bindings in the markup find it
        /// from the start.
        /// </summary>
        public SaveSheetSetWindow()
        {
            DataContext = new SheetSetViewModel();
            InitializeComponent();
        }

        public SheetSetViewModel MyViewModel()
        {
            return (SheetSetViewModel)DataContext;
        }

        public void SetMyViewModel(SheetSetViewModel model)
        {
            DataContext = model;
        }

        public void SetDoc(Document document)
        {
            doc = document;
            // Index 0 is reserved for the new-set entry, so existing name i sits at list index
            // i+1, and SelectedSet 0 means NewSetText is used.
            var sheetSets = new List<string>() { "<New Sheet Set>" };
            sheetSets.AddRange(RevitElementHelper.ilh(document).Select((ss) => ss.Name));
            MyViewModel().CurrentSheetSets = sheetSets;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ViewSet views = new ViewSet();
            foreach(int id in Sheets)
            {
                // Each id must name a View element, or the cast throws.
                views.Insert((View)doc.GetElement(new ElementId(id)));
            }
            // A negative SelectedSet, meaning nothing is selected, saves nothing and just closes.
            if (MyViewModel().SelectedSet >= 0)
            {
                // For example, SelectedSet 2 picks CurrentSheetSets[2], the second existing set,
                // while 0 uses the typed name.
                string setName = (MyViewModel().SelectedSet == 0 ? MyViewModel().NewSetText : MyViewModel().CurrentSheetSets[MyViewModel().SelectedSet]);
                // Sheet set names must be unique, so an existing set with the same name is deleted first
                foreach (ViewSheetSet sheetSet in new FilteredElementCollector(doc).WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(ViewSheetSet))).OfType<ViewSheetSet>())
                {
                    if (sheetSet.Name == setName)
                    {
                        doc.Delete(sheetSet.Id);
                        break;
                    }
                }
                PrintManager pm = doc.PrintManager;
                // Select range makes printing use the current view sheet set, whose Views are then
                // replaced by the chosen sheets before SaveAs stores them as setName.
                pm.PrintRange = PrintRange.Select;
                ViewSheetSetting viewSheetSetting = pm.ViewSheetSetting;
                viewSheetSetting.CurrentViewSheetSet.Views = views;
                viewSheetSetting.SaveAs(setName);
            }
            this.Close();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public sealed class SheetSetViewModel : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public void NotifyPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }

            private List<string> currentSheetSets;
            public List<string> CurrentSheetSets
            {
                get { return currentSheetSets; }
                set { currentSheetSets = value; NotifyPropertyChanged(nameof(CurrentSheetSets)); }
            }

            int selectedSet = 0;
            public int SelectedSet
            {
                get { return selectedSet; }
                // Only a real change notifies. IsNewSet and IsOKEnabled derive from the index, so
                // they are raised too.
                set { if (selectedSet != value) { selectedSet = value; NotifyPropertyChanged(nameof(SelectedSet)); NotifyPropertyChanged(nameof(IsNewSet)); NotifyPropertyChanged(nameof(IsOKEnabled)); } }
            }

            public bool IsNewSet
            {
                get
                {
                    return SelectedSet == 0;
                }
            }

            string newSetText = string.Empty;
            public string NewSetText
            {
                get { return newSetText; }
                // IsOKEnabled is raised because it depends on whether this text is empty.
                set { if (value != newSetText) { newSetText = value; NotifyPropertyChanged(nameof(IsOKEnabled)); } }
            }

            public bool IsOKEnabled
            {
                get
                {
                    // For example, a new set with empty text gives false, while any existing set
                    // gives true whatever the text.
                    return IsNewSet ? NewSetText != string.Empty : true;
                }
            }
        }
    }

}
