namespace PluginCore.Upload.RPC.Models
{
    /// <summary>
    /// Where the web view puts a PluginWeb_CustomButton: the values the upload, building, level,
    /// discipline and property pages hand it.
    /// </summary>
    public enum ButtonPlacement
    {
        Default,
        Left,
        BeginningOfToolbar,
        Replace,
        DialogBoxForm,
        TRIPLE_DOT
    }
}
