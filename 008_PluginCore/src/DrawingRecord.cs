/*
 * Mutable record of one drawing: identifier, label, level, its list of files, and enabled, locked,
 * hidden and read-only flags. Files stays null until assigned.
 */
using System.Collections.Generic;
using PluginCore.RPC;

internal sealed class DrawingRecord
{
    public string Identifier;
    public List<DrawingFile> Files;
    public bool IsEnabled;
    public bool IsLocked;
    public LevelInfo Level;
    public string Label;
    public bool IsHidden;
    public bool IsReadOnly;
}
