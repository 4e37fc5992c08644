/*
 * A WPF page with no logic of its own: its constructor only loads the layout defined in its markup
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Management;

namespace SetupWizard
{
    /// <summary>
    /// Interaction logic for ApplicationStarter.xaml
    /// </summary>
    public sealed partial class DataGridPage : Page
    {
        public DataGridPage()
        {
            InitializeComponent();
        }
    }
}
