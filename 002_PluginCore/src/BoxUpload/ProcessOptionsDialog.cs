/*
 * A WPF dialog that asks the user to choose one of four numbered options and hands the choice back
 * as an integer. The constructor copies two enable flags into a nested ProcessOptions object and
 * sets it as DataContext before InitializeComponent, so XAML bindings can read those flags. The OK
 * handler turns the checked buttons into 1–4, sets DialogResult and closes, after which callers
 * read GetSelectedOption.
 */
using System.Linq.Expressions;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace BoxUpload
{
    public sealed partial class ProcessOptionsDialog : Window
    {
        private int _selectedOption = 0;
        private ProcessOptions _theSetup = new ProcessOptions();

        public ProcessOptionsDialog(bool _processWaitEnabled, bool _processPublishEnabled)
        {
            // Defaults the choice to 1, which GetSelectedOption returns if the window is closed
            // without pressing OK.
            SetSelectedOption(1);
            _theSetup.ProcessPublishEnabled = _processPublishEnabled;
            _theSetup.ProcessWaitEnabled = _processWaitEnabled;
            this.DataContext = _theSetup;
            InitializeComponent();
        }

        public int GetSelectedOption()
        {
            return _selectedOption;
        }

        public void SetSelectedOption(int _option)
        {
            _selectedOption = _option;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order, so when several buttons are checked the highest number
            // wins; when none is, the earlier value stays.
            if (OptionOneButton.IsChecked.Value)
            {
                SetSelectedOption(1);
            }
            if (OptionTwoButton.IsChecked.Value)
            {
                SetSelectedOption(2);
            }
            if (OptionThreeButton.IsChecked.Value)
            {
                SetSelectedOption(3);
            }
            if (OptionFourButton.IsChecked.Value)
            {
                SetSelectedOption(4);
            }
            // Setting DialogResult to true lets a caller using ShowDialog tell OK apart from a
            // plain close.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// This holder has no change notification, so bindings see only the values set before
        /// InitializeComponent.
        /// </summary>
        public sealed class ProcessOptions
        {
            bool _processPublishEnabled = false;
            bool _processWaitEnabled = false;

            public bool ProcessPublishEnabled { get { return _processPublishEnabled; } set { _processPublishEnabled = value; } }
            public bool ProcessWaitEnabled { get { return _processWaitEnabled; } set { _processWaitEnabled = value; } }
        }
    }
}
