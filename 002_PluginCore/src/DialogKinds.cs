namespace TalbeZa.SharedCommands
{
	// The icon and button kinds of a message box that the web page draws; its callers name them
	// as nested in MessageBoxCommands (002 SharedCommands.cs), where they were declared nowhere.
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

// The answer of MessageBoxDialog.ShowConfirm (002 MessageBoxDialog.cs): the button pressed, or null
// when the box was closed; declared nowhere.
public enum ConfirmResult
{
	Positive,
	Negative
}
