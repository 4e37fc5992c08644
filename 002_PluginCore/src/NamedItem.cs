/// <summary>
/// Supplies only the content name to its base.
/// </summary>
internal sealed class NamedItem : BoxUpload.dje_q8QSEGRXF4C6A49CKW54PNYETV3MY2Z6LXPVQ526F4V95QP46H5DUDRA7DANKG3D843VHWSWVHQYPC_ejd
{
    protected override string GetContentName()
    {
        return StringResolver.Decode(344105114);
    }
}
