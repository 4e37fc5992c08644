/*
 * Holds the options for a message box as a mutable struct with get/set pairs: title, message,
 * details, icon, callback and buttons. The static constructor fills Default with a title, a
 * localized message, empty details and the Information icon. Callback and buttons are left null.
 */
using System;
using System.Runtime.InteropServices;
using TalbeZa.SharedCommands;

[ComVisible(false)]
public struct MessageBoxSettings
{
    /// <summary>
    /// A mutable static field: setters called on it directly change the shared value, while a copy
    /// taken from it changes on its own.
    /// </summary>
    public static MessageBoxSettings Default;
    private string m_Title;
    private string m_Message;
    private string m_Details;
    private MessageBoxCommands.MessageBoxIconKind m_Icon;
    private Action m_Callback;
    private MessageBoxService.ButtonSpec[] m_Items;

    static MessageBoxSettings ()
    {
        // Starts from the zero struct, so every field is null or default before the setters run.
        Default = new MessageBoxSettings();
        Default.SetTitle(StringTable.cxg(-417500326));
        Default.SetMessage(Localizer.dbp(StringTable.cxg(-417564900)));
        Default.SetDetails(string.Empty);
        Default.SetIcon(MessageBoxCommands.MessageBoxIconKind.Information);
    }

    public string GetTitle()
    {
        return m_Title;
    }

    public void SetTitle(string value)
    {
        m_Title = value;
    }

    public string GetMessage()
    {
        return m_Message;
    }

    public void SetMessage(string value)
    {
        m_Message = value;
    }

    public string GetDetails()
    {
        return m_Details;
    }

    public void SetDetails(string value)
    {
        m_Details = value;
    }

    public MessageBoxCommands.MessageBoxIconKind GetIcon()
    {
        return m_Icon;
    }

    public void SetIcon(MessageBoxCommands.MessageBoxIconKind value)
    {
        m_Icon = value;
    }

    public Action GetCallback()
    {
        return m_Callback;
    }

    public void SetCallback(Action value)
    {
        m_Callback = value;
    }

    public MessageBoxService.ButtonSpec[] GetItems()
    {
        return m_Items;
    }

    public void SetItems(MessageBoxService.ButtonSpec[] value)
    {
        m_Items = value;
    }
}
