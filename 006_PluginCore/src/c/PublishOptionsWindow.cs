/*
 * A dialog where the user picks one of four radio options, with two flags from the caller exposed
 * to the markup through a small view model. OK records the choice and closes with a true
 * DialogResult, and the caller then reads it with GetSelectedOption.
 */
using System.Windows;
using System.Windows.Controls;

namespace c
{
	public sealed partial class PublishOptionsWindow : Window
	{
        public sealed class PublishOptionsViewModel
        {
            private bool processPublishEnabled;

            private bool processWaitEnabled;

            public bool ProcessPublishEnabled
            {
                get
                {
                    return processPublishEnabled;
                }
                set
                {
                    processPublishEnabled = value;
                }
            }

            public bool ProcessWaitEnabled
            {
                get
                {
                    return processWaitEnabled;
                }
                set
                {
                    processWaitEnabled = value;
                }
            }
        }

		private int selectedOption;

		private PublishOptionsWindow.PublishOptionsViewModel viewModel = new PublishOptionsWindow.PublishOptionsViewModel();

		public PublishOptionsWindow(bool processWaitEnabled, bool processPublishEnabled)
		{
			// Option 1 stays as the result if OK is never pressed, for example when the dialog is
			// dismissed.
			SetSelectedOption(1);
			viewModel.ProcessPublishEnabled = processPublishEnabled;
			viewModel.ProcessWaitEnabled = processWaitEnabled;
			base.DataContext = viewModel;
			InitializeComponent();
		}

		public int GetSelectedOption()
		{
			return selectedOption;
		}

		public void SetSelectedOption(int option)
		{
			selectedOption = option;
		}

		/// <summary>
		/// The checks run in order and each one overwrites the last, so if several radios were
		/// checked the highest number wins. With none checked, the earlier value stays.
		/// </summary>
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			if (firstOptionRadio.IsChecked.Value)
			{
				SetSelectedOption(1);
			}
			if (secondOptionRadio.IsChecked.Value)
			{
				SetSelectedOption(2);
			}
			if (thirdOptionRadio.IsChecked.Value)
			{
				SetSelectedOption(3);
			}
			if (fourthOptionRadio.IsChecked.Value)
			{
				SetSelectedOption(4);
			}
			base.DialogResult = true;
			Close();
		}
	}
}
