/*
 * Holds one setting entry as a mutable data object: an integer rank, a label and a note. Nothing
 * here checks or sorts values.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using PluginCore.Shared.Models;


public sealed class SettingRecord : PluginWeb_AbstractData
{
    /// <summary>
    /// Stays 0 until SetRank is called.
    /// </summary>
    private int _rank;
    private string _label;
    private string _note;

    public int GetRank()
    {
        return _rank;
    }
    public void SetRank(int value)
    {
        _rank = value;
    }

    public string GetLabel()
    {
        return _label;
    }
    public void SetLabel(string value)
    {
        _label = value;
    }

    public string GetNote()
    {
        return _note;
    }
    public void SetNote(string value)
    {
        _note = value;
    }
}
