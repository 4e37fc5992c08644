/*
 * Adjusts each JSON property built by the base resolver. Members carrying ContractMarkerAttribute
 * are ignored, and Required is set from the member's DataMemberAttribute.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

internal sealed class DataMemberContractResolver : NullSafeStringResolver
{
    protected override JsonProperty CreateProperty(MemberInfo memberInfo, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(memberInfo, memberSerialization);

        var attributes = property.AttributeProvider.GetAttributes(false);

        // The types must match exactly, so attributes derived from ContractMarkerAttribute do not
        // count.
        var ignored = attributes.Any(attribute => attribute.GetType() == typeof(ContractMarkerAttribute));

        property.Ignored = property.Ignored || ignored;

        var dataMemberAttribute = memberInfo.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault();
        System.Runtime.Serialization.DataMemberAttribute dataMember = (DataMemberAttribute)dataMemberAttribute;

        // A missing DataMember and IsRequired = true both give AllowNull. Only a DataMember with
        // IsRequired = false gives Default.
        property.Required = dataMember == null ? Required.AllowNull : (dataMember.IsRequired ? Required.AllowNull : Required.Default);
        return property;
    }
}
