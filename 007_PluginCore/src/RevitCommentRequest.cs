using System;
using System.Collections.Generic;

internal sealed class RevitCommentRequest<T> : EventArgs
{
    public string Label;

    public PlacementBase Source;

    public bool IsEnabled;

    public List<T> PrimaryItems;

    public List<T> SecondaryItems;

    public List<PluginCore.RPC.BoxCommentLocationModelClippingPlane> ClippingPlanes;

    public override string ToString()
    {
        return ResourceDecoder.GetString(1125832393) + Label;
    }
}
