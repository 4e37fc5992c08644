namespace TalbeZa.SharedCommands
{
	// The icon and button kinds of a message box that the web page draws.
	public partial class MessageBoxCommands
	{
		public enum MessageBoxIconKind
		{
			Information,
			Question,
			Warning,
			FaultError
		}

		public enum MessageBoxButtonKind
		{
			Primary,
			Secondary,
			Positive,
			Negative,
			OK
		}
	}
}

// The answer of MessageBoxDialog.ShowConfirm: the button pressed, or null when the box was closed.
public enum ConfirmResult
{
	Positive,
	Negative
}
