/*
 * Builds localized error message boxes about a URL. ClassifyMessage maps a URL to a MessageKind.
 * ShowMessage turns that kind into text with GetMessageText and shows a box whose left button
 * opens the link chosen by GetPolicyUrl and whose right button has an empty callback. ShowDialog
 * shows a fixed message with one button that has an empty callback. GetMessageText and
 * GetMessageTitle throw ArgumentException for Undefined, so only Missing, Unsupported or Invalid
 * may be passed to them or to ShowMessage.
 */
using System;
using System.Diagnostics;
using MessageBoxCommands = TalbeZa.SharedCommands.MessageBoxCommands;

internal sealed class DialogHelper
{
    internal enum MessageKind
    {
        Undefined,
        Missing,
        Unsupported,
        Invalid
    }

    /// <summary>
    /// Only null or empty input gives Missing; every other string, including one of only spaces,
    /// gives Invalid, so this method returns neither Unsupported nor Undefined.
    /// </summary>
    internal static MessageKind ClassifyMessage(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return MessageKind.Missing;
        }
        return MessageKind.Invalid;
    }

    internal static void ShowMessage(MessageKind kind)
    {
        var caption = PathHelper.Localize(ResourceStrings.GetString(446022252));
        // The kind's text is passed to Localize as its format argument, so GetMessageText's
        // exception for Undefined surfaces here before any box is shown.
        var message = string.Format(PathHelper.Localize(ResourceStrings.GetString(446022308), new object[] { GetMessageText(kind) }));

        // Runs only when the left button is pressed; it starts the link for the same kind with
        // Process.Start, and the returned process is not used afterwards.
        var link1Command = new Action(delegate()
        {
            // Open hyperlink
            var url = GetPolicyUrl(kind);
            var process = Process.Start(url);
        });

        // Both this empty action and the right button's callback do nothing when invoked.
        MessageBoxHost.ShowMessageBox(caption, message, MessageBoxCommands.MessageBoxIcon.Error, new Action(delegate()
        {
        }), new MessageBoxHost.ButtonSpec[]
        {
            new MessageBoxHost.ButtonSpec
            {
                buttonType = MessageBoxCommands.MessageBoxButtonType.Left,
                text = PathHelper.Localize(ResourceStrings.GetString(446035182)),
                callback = link1Command
            },
            new MessageBoxHost.ButtonSpec
            {
                buttonType = MessageBoxCommands.MessageBoxButtonType.Right,
                text = PathHelper.Localize(ResourceStrings.GetString(446035175)),
                callback = new Action(delegate()
                {
                })
            }
        });
    }

    internal static void ShowDialog()
    {
        var message = PathHelper.Localize(ResourceStrings.GetString(446022157));
        var caption = PathHelper.Localize(ResourceStrings.GetString(446022252));

        MessageBoxHost.ShowMessageBox(caption, message, MessageBoxCommands.MessageBoxIcon.Error, new Action(delegate()
        {
        }), new MessageBoxHost.ButtonSpec[]
        {
            new MessageBoxHost.ButtonSpec
            {
                buttonType = MessageBoxCommands.MessageBoxButtonType.Left,
                text = PathHelper.Localize(ResourceStrings.GetString(446023105)),
                callback = new Action(delegate()
                {
                })
            }
        });
    }

    /// <summary>
    /// Undefined falls to default and throws; GetMessageTitle throws with the same message.
    /// </summary>
    internal static string GetMessageText(MessageKind kind)
    {
        switch (kind)
        {
            case MessageKind.Missing:
                return ResourceStrings.GetString(446023112);
            case MessageKind.Unsupported:
                return ResourceStrings.GetString(446023132);
            case MessageKind.Invalid:
                return ResourceStrings.GetString(446023149);
            default:
                throw new ArgumentException(ResourceStrings.GetString(446023160));
        }
    }

    internal static string GetMessageTitle(MessageKind kind)
    {
        switch (kind)
        {
            case MessageKind.Missing:
                return ResourceStrings.GetString(446023085);
            case MessageKind.Unsupported:
                return ResourceStrings.GetString(446023101);
            case MessageKind.Invalid:
                return ResourceStrings.GetString(446022986);
            default:
                throw new ArgumentException(ResourceStrings.GetString(446023160));
        }
    }

    /// <summary>
    /// Missing gets its own link, while every other kind, Undefined included, gets the shared
    /// second one.
    /// </summary>
    private static string GetPolicyUrl(MessageKind kind)
    {
        if (kind == MessageKind.Missing)
        {
            return ResourceStrings.GetString(446023009);
        }
        return ResourceStrings.GetString(446022924);
    }
}
