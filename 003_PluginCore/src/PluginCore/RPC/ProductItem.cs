using System; // Common base & primitive types
using System.Collections.Generic; // For generic collections (List, Dictionary, etc.)
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ProductItem
    {
        public ProductTypeEnum Type;
        public string Name;
        public string ItemId;
        /// <summary>
        /// SoldUnitId, IsInvitation and IsOwnerPortalUser are optional on the wire and keep their
        /// defaults when absent.
        /// </summary>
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
        public global::System.DateTime LastUseDate;
        public string Link;
    }
}
