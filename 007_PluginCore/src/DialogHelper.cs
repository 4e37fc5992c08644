/*
 * Builds warning message boxes about a project's share state. ParseOutcome turns a raw value into
 * a ProjectShareState. ShowMessage then feeds that state to DescribeOutcome for the body text and
 * to GetHelpLink for the primary button. ShowDialog shows a fixed warning with one button, and
 * DescribeTitle maps each state to a resource string. Titles, templates and button captions go
 * through MessageCatalog.Translate, but DescribeTitle returns its strings without it.
 */
using System;
using System.Diagnostics;
using TalbeZa.SharedCommands;

internal sealed class DialogHelper
{
    /// <summary>
    /// Explicit values start at 1, so default(ProjectShareState), which is 0, matches no member and
    /// makes DescribeOutcome and DescribeTitle throw.
    /// </summary>
    internal enum ProjectShareState
    {
        Free = 1,
        ReadOnly = 2,
        Blocked = 3
    }

    internal static ProjectShareState ParseOutcome(string sector)
    {
        // Null or empty means Free, and any other text maps to Blocked, so this method never
        // yields ReadOnly.
        if (string.IsNullOrEmpty(sector))
        {
            return ProjectShareState.Free;
        }
        return ProjectShareState.Blocked;
    }

    internal static void ShowMessage(ProjectShareState state)
    {
        // The translated template receives DescribeOutcome's sentence for this state as its
        // argument, so the body names the specific share state.
        string message = string.Format(MessageCatalog.Translate(ResourceDecoder.GetString(1125833163), new object[] { DescribeOutcome(state) }), Array.Empty<object>());
        string title = MessageCatalog.Translate(ResourceDecoder.GetString(1125833139));
        MessageBoxDialog.ButtonOption[] buttons = new MessageBoxDialog.ButtonOption[]
        {
            new MessageBoxDialog.ButtonOption
            {
                // The primary button opens the state's help link through Process.Start; the
                // secondary button has an empty action and only dismisses the box.
                buttonType = MessageBoxCommands.MessageBoxButtonType.Primary,
                buttonText = MessageCatalog.Translate(ResourceDecoder.GetString(1125838389)),
                buttonAction = () => Process.Start(GetHelpLink(state))
            },
            new MessageBoxDialog.ButtonOption
            {
                buttonType = MessageBoxCommands.MessageBoxButtonType.Secondary,
                buttonText = MessageCatalog.Translate(ResourceDecoder.GetString(1125838350)),
                buttonAction = () => { }
            }
        };
        MessageBoxDialog.ShowMessageBox(title, message, MessageBoxCommands.MessageBoxIconKind.Warning, () => { }, buttons);
    }

    internal static void ShowDialog()
    {
        string message = MessageCatalog.Translate(ResourceDecoder.GetString(1125833044));
        string title = MessageCatalog.Translate(ResourceDecoder.GetString(1125833139));
        MessageBoxDialog.ButtonOption[] buttons = new MessageBoxDialog.ButtonOption[]
        {
            new MessageBoxDialog.ButtonOption
            {
                // The single button has an empty action and only dismisses the warning.
                buttonType = MessageBoxCommands.MessageBoxButtonType.Primary,
                buttonText = MessageCatalog.Translate(ResourceDecoder.GetString(1125833064)),
                buttonAction = () => { }
            }
        };
        MessageBoxDialog.ShowMessageBox(title, message, MessageBoxCommands.MessageBoxIconKind.Warning, () => { }, buttons);
    }

    internal static string DescribeOutcome(ProjectShareState state)
    {
        switch (state)
        {
            case ProjectShareState.Free:
                return "No one else is editing this project. You can access it in Edit mode.";
            case ProjectShareState.ReadOnly:
                return "This project is open somewhere in Edit mode. You can still open it, but in Read mode only.";
            case ProjectShareState.Blocked:
                return "This project is blocked by another user. You will not be able to do anything.";
            default:
                // Reached for values outside the three members, such as 0 or an arbitrary integer
                // cast to the enum.
                throw new ArgumentException("Unknown project share state.");
        }

    }

    internal static string DescribeTitle(ProjectShareState state)
    {
        switch (state)
        {
            case ProjectShareState.Free:
                return ResourceDecoder.GetString(1125834484);
            case ProjectShareState.ReadOnly:
                return ResourceDecoder.GetString(1125834468);
            case ProjectShareState.Blocked:
                return ResourceDecoder.GetString(1125834385);
            default:
                throw new ArgumentException("Unknown project share state.");
        }
    }

    private static string GetHelpLink(ProjectShareState state)
    {
        // Free gets its own link, while ReadOnly and Blocked share the second one.
        if (state == ProjectShareState.Free)
        {
            return ResourceDecoder.GetString(1125834376);
        }
        return ResourceDecoder.GetString(1125834323);
    }
}
