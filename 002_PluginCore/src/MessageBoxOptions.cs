using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public struct MessageBoxOptions
{
    /// <summary>
    /// Default is a copy holder; since this is a struct, callers changing a copy of Default do not
    /// alter it.
    /// </summary>
    public static MessageBoxOptions Default;
    string title;
    string description;
    string tag;
    TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconKind kind;
    Action callback;
    MessageBoxDialog.ButtonSpec[] buttons;
    static MessageBoxOptions()
    {
        MessageBoxOptions options;
        options = new MessageBoxOptions();
        options.SetTitle("Notification");
        // Only the description is translated; the title stays in English.
        options.SetDescription(SettingsCatalog.Translate("Are you sure?"));
        options.SetTag(string.Empty);
        options.SetKind(TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconKind.Question);
        MessageBoxOptions.Default = options;
    }
    public string GetTitle()
    {
        return this.title;
    }
    public void SetTitle(string title)
    {
        this.title = title;
    }
    public string GetDescription()
    {
        return this.description;
    }
    public void SetDescription(string description)
    {
        this.description = description;
    }
    public string GetTag()
    {
        return this.tag;
    }
    public void SetTag(string tag)
    {
        this.tag = tag;
    }
    public TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconKind GetKind()
    {
        return this.kind;
    }
    public void SetKind(TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconKind kind)
    {
        this.kind = kind;
    }
    public Action GetCallback()
    {
        return this.callback;
    }
    public void SetCallback(Action callback)
    {
        this.callback = callback;
    }
    public MessageBoxDialog.ButtonSpec[] GetButtons()
    {
        return this.buttons;
    }
    public void SetButtons(MessageBoxDialog.ButtonSpec[] buttons)
    {
        this.buttons = buttons;
    }
}
