/*
 * Shows warning message boxes for a dialog kind. ParseKind turns a message id into a kind.
 * ShowErrorDialog builds a two-button box whose text includes the kind's title and whose primary
 * button opens the kind's help link, and ShowInfoDialog shows a fixed one-button box. Text comes
 * from StringTable entries, mostly passed through Localizer.dbp, and each dialog goes to
 * MessageBoxService.Show with the warning icon.
 */
using System;
using System.Diagnostics;
using TalbeZa.SharedCommands.MessageBoxCommands;

internal sealed class DialogService2
{
    /// <summary>
    /// Values start at 1, so default(DialogKind), which is 0, matches no member and makes
    /// GetKindTitle and GetKindCaption throw.
    /// </summary>
    internal enum DialogKind
    {
        General = 1,
        Project = 2,
        Elements = 3
    }

    /// <summary>
    /// Only checks whether the id is empty: null or "" gives General, and any other text, whatever
    /// its content, gives Elements, so Project is never returned here.
    /// </summary>
    internal static DialogKind ParseKind(string messageId)
    {
        if (string.IsNullOrEmpty(messageId))
        {
            return DialogKind.General;
        }

        return DialogKind.Elements;
    }

    internal static void ShowErrorDialog(DialogKind kind)
    {
        // The kind's title is handed to Localizer.dbp as an argument along with the template, so
        // an invalid kind throws here before any dialog appears.
        string messageText = string.Format(Localizer.dbp(StringTable.cxg(-417489970), new object[1] { GetKindTitle(kind) }), Array.Empty<object>());
        string title = Localizer.dbp(StringTable.cxg(-417490170));
        Action onDismiss = () => { };
        MessageBoxService.ButtonSpec[] buttons = new MessageBoxService.ButtonSpec[2]
        {
            new MessageBoxService.ButtonSpec
            {
                ButtonType = MessageBoxButtonType.Primary,
                ButtonText = Localizer.dbp(StringTable.cxg(-417485436)),
                Callback = () => Process.Start(GetHelpLink(kind))
            },
            new MessageBoxService.ButtonSpec
            {
                ButtonType = MessageBoxButtonType.Secondary,
                ButtonText = Localizer.dbp(StringTable.cxg(-417485427)),
                Callback = () => { }
            }
        };
        MessageBoxService.Show(title, messageText, MessageBoxIconKind.Warning, onDismiss, buttons);
    }

    internal static void ShowInfoDialog()
    {
        string messageText = Localizer.dbp(StringTable.cxg(-417490073));
        string title = Localizer.dbp(StringTable.cxg(-417490170));
        Action onDismiss = () => { };
        MessageBoxService.ButtonSpec[] buttons = new MessageBoxService.ButtonSpec[1]
        {
            new MessageBoxService.ButtonSpec
            {
                ButtonType = MessageBoxButtonType.Primary,
                ButtonText = Localizer.dbp(StringTable.cxg(-417489749)),
                Callback = () => { }
            }
        };
        MessageBoxService.Show(title, messageText, MessageBoxIconKind.Warning, onDismiss, buttons);
    }

    internal static string GetKindTitle(DialogKind kind)
    {
        switch (kind)
        {
            case DialogKind.General:
                return StringTable.cxg(-417489758);
            case DialogKind.Project:
                return StringTable.cxg(-417489738);
            case DialogKind.Elements:
                return StringTable.cxg(-417489785);
            default:
                throw new ArgumentException(StringTable.cxg(-417489774));
        }
    }

    internal static string GetKindCaption(DialogKind kind)
    {
        switch (kind)
        {
            case DialogKind.General:
                return StringTable.cxg(-417489721);
            case DialogKind.Project:
                return StringTable.cxg(-417489705);
            case DialogKind.Elements:
                return StringTable.cxg(-417489888);
            default:
                throw new ArgumentException(StringTable.cxg(-417489774));
        }
    }

    /// <summary>
    /// General has its own link, while Project and Elements share the other one.
    /// </summary>
    private static string GetHelpLink(DialogKind kind)
    {
        if (kind != DialogKind.General)
        {
            return StringTable.cxg(-417489818);
        }

        return StringTable.cxg(-417489909);
    }
}
