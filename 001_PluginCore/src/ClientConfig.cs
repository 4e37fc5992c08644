using System;
using System.Runtime.InteropServices;
using static TalbeZa.SharedCommands.MessageBoxCommands;

[ComVisible(false)]
public struct ClientConfig
{
    /// <summary>
    /// This is a mutable struct. Copying Defaults into a local and changing the copy leaves the
    /// shared value as it was.
    /// </summary>
    public static ClientConfig Defaults;

    private string endpointUrl;
    private string clientSecret;
    private string callbackPath;
    private MessageBoxIconKind iconKind;

    private Action closeHandler;
    /// <summary>
    /// Defaults is built once, before the first use of the type. The close handler and the rules
    /// stay null in it.
    /// </summary>
    static ClientConfig()
    {
        ClientConfig defaults;
        defaults = default(ClientConfig);
        defaults.SetEndpointUrl(ResourceStrings.GetString(445983280));
        defaults.SetClientSecret(PathHelper.GetPath(ResourceStrings.GetString(445918838)));
        defaults.SetCallbackPath(string.Empty);
        defaults.SetIconKind(MessageBoxIconKind.Information);
        Defaults = defaults;
    }

    public string GetEndpointUrl()
    {
        return endpointUrl;
    }

    public void SetEndpointUrl(string value)
    {
        endpointUrl = value;
    }

    public string GetClientSecret()
    {
        return clientSecret;
    }

    public void SetClientSecret(string value)
    {
        clientSecret = value;
    }

    public string GetCallbackPath()
    {
        return callbackPath;
    }

    public void SetCallbackPath(string value)
    {
        callbackPath = value;
    }

    public MessageBoxIconKind GetIconKind()
    {
        return iconKind;
    }

    public void SetIconKind(MessageBoxIconKind value)
    {
        iconKind = value;
    }

    public Action GetCloseHandler()
    {
        return closeHandler;
    }

    public void SetCloseHandler(Action value)
    {
        closeHandler = value;
    }

    public MessageBoxDialog.ButtonSpec[] GetRules()
    {
        return rules;
    }

    public void SetRules(MessageBoxDialog.ButtonSpec[] value)
    {
        rules = value;
    }

    private MessageBoxDialog.ButtonSpec[] rules;
}
