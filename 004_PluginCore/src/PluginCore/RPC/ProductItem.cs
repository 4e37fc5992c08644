/*
 * Holds one product entry: its type, name and identifiers, favourite and blocked flags, several
 * booleans, a photo URL, a link and the last use time. The class is hidden from COM.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ProductItem
    {
        public ProductTypeEnum Type;
        public string Name;
        public string ItemId;
        /// <summary>
        /// Three fields carry DataMember with IsRequired = false. If never assigned, SoldUnitId is
        /// null and the two bools below are false.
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
        /// <summary>
        /// Plain DateTime, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime LastUseDate;
        public string Link;
    }
}
