/*
 * Forwards messages to a callback given at construction, passing the text, a MessageKind and a
 * duration through unchanged. Report sends any message. Each ShowXInfo method sends one fixed
 * decoded message, passed through SettingsCatalog.Translate, as info with duration 10000.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class MessageNotifier
{
    public enum MessageKind
    {
        info,
        success,
        warning,
        danger,
        upgrade,
        primary
    }

    /// <summary>
    /// The callback is stored as given, so a null one makes every later call throw
    /// NullReferenceException.
    /// </summary>
    public MessageNotifier(System.Action<string, MessageKind, int> notify)
    {
        this.notify = notify;
    }

    public void Report(string message, MessageKind kind, int duration)
    {
        this.notify(message, kind, duration);
    }

    public void ShowFirstInfo()
    {
        this.notify(SettingsCatalog.Translate(StringResolver.Decode(344138676)), MessageKind.info, 10000);
    }

    public void ShowSecondInfo()
    {
        this.notify(SettingsCatalog.Translate(StringResolver.Decode(344138670)), MessageKind.info, 10000);
    }

    public void ShowThirdInfo()
    {
        this.notify(SettingsCatalog.Translate(StringResolver.Decode(344138694)), MessageKind.info, 10000);
    }

    public void ShowFourthInfo()
    {
        this.notify(SettingsCatalog.Translate(StringResolver.Decode(344138297)), MessageKind.info, 10000);
    }

    public void ShowFifthInfo()
    {
        this.notify(SettingsCatalog.Translate(StringResolver.Decode(344138332)), MessageKind.info, 10000);
    }

    private System.Action<string, MessageKind, int> notify;
}
