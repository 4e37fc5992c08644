using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InheritdocConsiderUsage

internal sealed class CommentRequest<T> : EventArgs
{
    public string ViewUid;
    public LocationBase View;
    public bool IsEnabled;
    public List<T> IfcGuidsToHide;
    public List<T> IfcGuids;
    public List<PluginCore.RPC.BoxCommentLocationModelClippingPlane> ClippingPlanes;

    /// <summary>
    /// The display text is a resource string followed by ViewUid, so a null ViewUid leaves only the
    /// resource text.
    /// </summary>
    public override string ToString()
    {
        return ResourceStrings.hxd(1302354182) + ViewUid;
    }
}
