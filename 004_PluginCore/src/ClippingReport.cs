using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InheritdocConsiderUsage

internal sealed class ClippingReport<T> : EventArgs
{
    public string Label;
    public LocationBase Options;
    public bool IsEnabled;
    public List<T> Items;
    public List<T> SecondaryItems;
    public List<PluginCore.RPC.BoxCommentLocationModelClippingPlane> ClippingPlanes;

    /// <summary>
    /// The display text is a resource string followed by Label, so a null Label leaves only the
    /// resource text.
    /// </summary>
    public override string ToString()
    {
        return ResourceStrings.hxd(1302354182) + Label;
    }
}
