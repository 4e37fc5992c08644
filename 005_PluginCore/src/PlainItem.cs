/// <summary>
/// A display item whose element name and display name are both fixed table strings.
/// </summary>
sealed class PlainItem : NamedDisplayItem
{
  public override string ElementName
  {
    get { return StringTable.cxg( -417520931 ); }
  }

  public override string DisplayName
  {
    get { return StringTable.cxg( -417521111 ); }
  }
}
