/*
 * Sorts an install state into a MessageLevel and shows warning message boxes whose title, body and
 * button texts come from decoded strings passed through SettingsCatalog.Translate. ShowMessageBox
 * builds its body from the level's label, and its primary button opens a level-specific help
 * target through Process.Start. The label and caption lookups and the help-link choice all switch
 * on the same three enum members.
 */
using System;
using System.Diagnostics;
using static TalbeZa.SharedCommands.MessageBoxCommands;

internal sealed class MessageDialogs
{
	/// <summary>
	/// Null or empty text gives NotInstalled; any other text, even whitespace, gives
	/// InstalledButOld, so NotReady is never returned here.
	/// </summary>
	internal static MessageDialogs.MessageLevel ClassifyText(string a)
	{
		if (string.IsNullOrEmpty(a))
		{
			return MessageDialogs.MessageLevel.NotInstalled;
		}
		return MessageDialogs.MessageLevel.InstalledButOld;
	}

	internal static void ShowMessageBox(MessageDialogs.MessageLevel a)
	{
		// The level's label from GetStatusLabel is handed to Translate as an argument for the
		// translated template.
		string message = string.Format(SettingsCatalog.Translate(StringResolver.Decode(344116336), new object[] { MessageDialogs.GetStatusLabel(a) }));
		MessageBoxDialog.ShowMessageBox(SettingsCatalog.Translate(StringResolver.Decode(344116408)), message, MessageBoxIconKind.Warning, delegate
		{
		}, new MessageBoxDialog.ButtonSpec[]
		{
			new MessageBoxDialog.ButtonSpec
			{
				ButtonType = MessageBoxButtonKind.Primary,
				Text = SettingsCatalog.Translate(StringResolver.Decode(344128058)),
				Callback = delegate()
				{
					// The lambda captures the level, so the link is chosen when the button is
					// clicked, via GetHelpLink.
					Process.Start(MessageDialogs.GetHelpLink(a));
				}
			},
			new MessageBoxDialog.ButtonSpec
			{
				ButtonType = MessageBoxButtonKind.Secondary,
				Text = SettingsCatalog.Translate(StringResolver.Decode(344128051)),
				Callback = delegate()
				{
				}
			}
		});
	}

	internal static void ShowDialogWithActions()
	{
		// Both the close callback and the single button callback are empty, so the dialog only
		// informs and starts no action.
		MessageBoxDialog.ShowMessageBox(SettingsCatalog.Translate(StringResolver.Decode(344116408)), SettingsCatalog.Translate(StringResolver.Decode(344116441)), MessageBoxIconKind.Warning, delegate
		{
		}, new MessageBoxDialog.ButtonSpec[]
		{
			new MessageBoxDialog.ButtonSpec
			{
				ButtonType = MessageBoxButtonKind.Primary,
				Text = SettingsCatalog.Translate(StringResolver.Decode(344115989)),
				Callback = delegate()
				{
				}
			}
		});
	}

	internal static string GetStatusLabel(MessageDialogs.MessageLevel a)
	{
		// Only the three enum members are handled; any other value, such as a cast 0, throws
		// ArgumentException.
		switch (a)
		{
		case MessageDialogs.MessageLevel.NotInstalled:
			return StringResolver.Decode(344115996);
		case MessageDialogs.MessageLevel.NotReady:
			return StringResolver.Decode(344115976);
		case MessageDialogs.MessageLevel.InstalledButOld:
			return StringResolver.Decode(344116025);
		default:
			throw new ArgumentException(StringResolver.Decode(344116012));
		}
	}

	internal static string GetStatusCaption(MessageDialogs.MessageLevel a)
	{
		switch (a)
		{
		// Same mapping shape as GetStatusLabel, but with a separate set of decoded strings per
		// level.
		case MessageDialogs.MessageLevel.NotInstalled:
			return StringResolver.Decode(344116089);
		case MessageDialogs.MessageLevel.NotReady:
			return StringResolver.Decode(344116073);
		case MessageDialogs.MessageLevel.InstalledButOld:
			return StringResolver.Decode(344116126);
		default:
			throw new ArgumentException(StringResolver.Decode(344116012));
		}
	}

	private static string GetHelpLink(MessageDialogs.MessageLevel a)
	{
		// Only NotInstalled gets its own target; NotReady and InstalledButOld share the second
		// one.
		if (a == MessageDialogs.MessageLevel.NotInstalled)
		{
			return StringResolver.Decode(344116149);
		}
		return StringResolver.Decode(344116184);
	}

	internal enum MessageLevel
	{
		/// <summary>
		/// Numbering starts at 1, so default(MessageLevel) is 0, which the switches reject by
		/// throwing.
		/// </summary>
		NotInstalled = 1,
		NotReady,
		InstalledButOld
	}
}
