/*
 * Lets the user pick an existing view sheet set or name a new one, then saves the views listed in
 * viewIds under that name through the document's print manager. LoadSheetSets must run before OK,
 * because it stores the document and fills the list whose index 0 is the new-set entry. The nested
 * view model holds that list, the selected index and the typed name, and works out whether OK may
 * be pressed. On OK the dialog deletes any set with the chosen name, then saves the views as a new
 * set under it.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace BoxUpload
{
    /// <summary>
    /// SheetSetDialog.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class SheetSetDialog : Window
    {
        public SheetSetDialog()
        {
            // Assigned before InitializeComponent, so bindings find a data context as soon as the
            // elements are created.
            DataContext = new SheetSetViewModel();
            InitializeComponent();
        }

        public SheetSetViewModel GetViewModel()
        {
            return (SheetSetViewModel)DataContext;
        }

        public void SetViewModel(SheetSetViewModel model)
        {
            DataContext = model;
        }

        public void LoadSheetSets(Document document)
        {
            m_document = document;

            // Index 0 is a fixed entry that the view model treats as creating a new set, so real
            // set names start at index 1.
            var items = new List<string> { StringResolver.Decode(344087166) };
            items.AddRange(RevitDocumentHelpers.GetViewSheetSets(document).Select(id => id.Name));

            GetViewModel().CurrentSheetSets = items;
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            ViewSet views = new ViewSet();
            // viewIds must be assigned before OK is clicked, and each id must resolve to a View or
            // the cast throws.
            foreach (int id in viewIds)
            {
                views.Insert((View)m_document.GetElement(new ElementId(id)));
            }

            // A negative index means nothing is selected; then nothing is saved and the dialog
            // just closes.
            if (GetViewModel().SelectedSet >= 0)
            {
                // With CurrentSheetSets [new-entry, "A", "B"] and SelectedSet 2, name is "B"; with
                // SelectedSet 0 the typed NewSetText is used instead.
                string name = GetViewModel().SelectedSet == 0 ? GetViewModel().NewSetText : GetViewModel().CurrentSheetSets[GetViewModel().SelectedSet];

                // Removes an existing set with the same name so that SaveAs can reuse it, and only
                // the first match is deleted. Delete and SaveAs change the document, which Revit
                // allows only inside an open transaction.
                foreach (var ee in new FilteredElementCollector(m_document).WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(ViewSheetSet))).OfType<ViewSheetSet>())
                {
                    if (ee.Name == name)
                    {
                        m_document.Delete(ee.Id);
                        break;
                    }
                }

                PrintManager printManager = m_document.PrintManager;
                // The current view sheet set applies to the Select print range, so the range is
                // switched before the views are assigned.
                printManager.PrintRange = PrintRange.Select;

                ViewSheetSetting vss = printManager.ViewSheetSetting;
                vss.CurrentViewSheetSet.Views = views;
                vss.SaveAs(name);
            }

            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public int[] viewIds;
        private Document m_document;

        /// <summary>
        /// MVVM
        /// </summary>
        public sealed class SheetSetViewModel : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public void RaisePropertyChanged(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }

            public List<string> CurrentSheetSets
            {
                get
                {
                    return m_currentSheetSets;
                }
                set
                {
                    m_currentSheetSets = value;
                    RaisePropertyChanged(StringResolver.Decode(344087088));
                }
            }
            private List<string> m_currentSheetSets;

            public int SelectedSet
            {
                get
                {
                    return m_selectedSet;
                }
                set
                {
                    // Notifies only on a real change. The third notification is the same one
                    // NewSetText raises, so bindings that depend on both the index and the text
                    // refresh.
                    if (m_selectedSet != value)
                    {
                        m_selectedSet = value;
                        RaisePropertyChanged(StringResolver.Decode(344087081));
                        RaisePropertyChanged(StringResolver.Decode(344087135));
                        RaisePropertyChanged(StringResolver.Decode(344087112));
                    }
                }
            }
            /// <summary>
            /// Defaults to 0, so the dialog opens with the new-set entry chosen.
            /// </summary>
            private int m_selectedSet;

            public bool IsNewSet
            {
                get
                {
                    return SelectedSet == 0;
                }
            }

            public string NewSetText
            {
                get
                {
                    return m_newSetText;
                }
                set
                {
                    if (value != m_newSetText)
                    {
                        m_newSetText = value;
                        RaisePropertyChanged(StringResolver.Decode(344087112));
                    }
                }
            }
            private string m_newSetText = string.Empty;

            public bool IsOKEnabled
            {
                get
                {
                    // A new set needs a non-empty name, though whitespace-only text still passes;
                    // choosing any existing set is always accepted.
                    if (IsNewSet)
                    {
                        return NewSetText != string.Empty;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
    }
}
