internal sealed class ModelPackage
{
    /// <summary>
    /// Offsets index into Payload, so both must be replaced together.
    /// </summary>
    public byte[] Payload;
    public Part[] Parts;
    public int[] Offsets;
    public Attachment[] Attachments;
    public BoundingBox Header;
    public Footer Footer;
}
