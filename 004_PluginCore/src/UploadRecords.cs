using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

internal sealed class ValidationEventArgs : EventArgs
{
    public bool IsSuccess;
    public bool IsCancelled;
}

internal sealed class ProjectHeader
{
    public string Id;
    public string Number;
    public string Title;
    public string Author;
    public string Revision;
    public string Date;
    public string Status;
}

internal sealed class NamedGroup
{
    public string Name;
    public List<string> Items;
}

internal sealed class FileEntry
{
    public string Name;
    public string Path;
    public string Description;
    public PlacementInfo Metadata;
    public NamedGroup Group;
}
