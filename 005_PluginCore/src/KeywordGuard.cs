public partial class KeywordGuard : CadServiceClient
{
  /// <summary>
  /// Turns a matching code into an exception that carries the message. A code that matches none of
  /// the three table entries returns false instead of throwing.
  /// </summary>
  public override bool Validate( string code, string message )
  {
    if ( code == StringTable.cxg( -417516489 ) )
      throw new SessionRejectedException( message );
    if ( code == StringTable.cxg( -417516323 ) )
      throw new SessionFailedException( message );
    if ( code == StringTable.cxg( -417516498 ) )
      throw new SessionErrorException( message );
    return false;
  }
}
