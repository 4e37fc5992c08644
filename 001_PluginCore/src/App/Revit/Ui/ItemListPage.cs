/*
 * A WPF page that does nothing of its own beyond building its markup-defined controls when it is
 * constructed.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Drawing.Printing;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace App.Revit.Ui
{
    /// <summary>
    /// Interaction logic for ItemListPage
    /// </summary>
    public sealed partial class ItemListPage : Page
    {
        public ItemListPage()
        {
            InitializeComponent();
        }
    }
}
