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
        MessageBoxOptions a;
        a = new MessageBoxOptions();
        a.SetTitle("Notification");
        // Only the description is translated; the title stays in English.
        a.SetDescription(SettingsCatalog.Translate("Are you sure?"));
        a.SetTag(string.Empty);
        a.SetKind(TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconKind.Question);
        MessageBoxOptions.Default = a;
    }
    public string GetTitle()
    {
        return this.title;
    }
    public void SetTitle(string a)
    {
        this.title = a;
    }
    public string GetDescription()
    {
        return this.description;
    }
    public void SetDescription(string a)
    {
        this.description = a;
    }
    public string GetTag()
    {
        return this.tag;
    }
    public void SetTag(string a)
    {
        this.tag = a;
    }
    public TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconKind GetKind()
    {
        return this.kind;
    }
    public void SetKind(TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconKind a)
    {
        this.kind = a;
    }
    public Action GetCallback()
    {
        return this.callback;
    }
    public void SetCallback(Action a)
    {
        this.callback = a;
    }
    public MessageBoxDialog.ButtonSpec[] GetButtons()
    {
        return this.buttons;
    }
    public void SetButtons(MessageBoxDialog.ButtonSpec[] a)
    {
        this.buttons = a;
    }
}
