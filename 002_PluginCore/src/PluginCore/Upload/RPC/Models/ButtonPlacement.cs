namespace PluginCore.Upload.RPC.Models
{
    /// <summary>
    /// Where the web view puts a PluginWeb_CustomButton: the values the upload, building, level,
    /// discipline and property pages hand it. Left and Replace are the default placement (0): the
    /// building button that 002 places Left is default(ButtonPlacement) in 005's twin, and the
    /// level button that 002 places Replace is Left in 007's twin and Default in 005's.
    /// </summary>
    public enum ButtonPlacement
    {
        Default,
        Left = Default,
        BeginningOfToolbar = 2,
        Replace = Default,
        DialogBoxForm = 4,
        TRIPLE_DOT
    }
}
