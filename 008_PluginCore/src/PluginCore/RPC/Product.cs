/*
 * Product listing entry: type, name, item and sold-unit ids, site user id, photo and link, flags
 * for favorite, blocking, FreeBim access and admin, MFA, invitation and owner portal, plus the
 * last use time.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
  [ComVisibleAttribute(false)]
  public class ProductItem
  {
    public ProductTypeEnum Type;    
    
    public string Name;
    
    public string ItemId;
    
    [DataMember(IsRequired = false)]
    public string SoldUnitId;
    
    public bool IsFavorite;
    
    public string PhotoUrl;
    
    public int SiteUserId;
    
    public bool Blocked;
    
    public bool HasFreeBim;
    
    public bool UserIsFreeBimAdmin;
    
    public bool MFARequired;
    
    [DataMember(IsRequired = false)]
    public bool IsInvitation;
    
    [DataMember(IsRequired = false)]
    public bool IsOwnerPortalUser;
    
    /// <summary>
    /// LastUseDate is a non-nullable DateTime, so an unset value is DateTime.MinValue rather than
    /// null.
    /// </summary>
    public System.DateTime LastUseDate;
    
    public string Link;
  }

  [ComVisibleAttribute(false)]
  public enum ProductTypeEnum
  {  
    /// <summary>
    /// CalbedexBuild is implicitly 0, so it is the Type of a ProductItem left unset.
    /// </summary>
    CalbedexBuild,  
    
    CalbedexFM,  
    
    CalbedexApartment,
  }
}
