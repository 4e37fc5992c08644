/*
 * Shows a window that lets the user pick one of the given strings and stores the chosen index,
 * with -1 meaning no choice; a caller reads HasResult or GetResult once the window has closed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BoxUpload
{
    /// <summary>
    /// Interaction logic for SetQuestionDialog.xaml
    /// </summary>
    public partial class SelectionDialog : Window
    {
        private List<string> parameters;
        private int result;
        public SelectionDialog(List<string> parameters)
        {
            Parameters = parameters;
            DataContext = this;
            // Starts at -1 so that closing the window without the confirming handler leaves
            // HasResult false.
            SetResult(-1);
            InitializeComponent();
            ChoiceBox.SelectedIndex = 0;
        }
        public List<string> Parameters { get => parameters; set => parameters = value; }

        public int GetResult()
        {
            return result;
        }

        public void SetResult(int result)
        {
            this.result = result;
        }

        public bool HasResult()
        {
            return GetResult() >= 0;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, which also reads as no result.
            SetResult(ChoiceBox.SelectedIndex);
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            SetResult(-1);
            Close();
        }
    }
}
