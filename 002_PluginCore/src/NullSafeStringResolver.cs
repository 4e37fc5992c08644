/*
 * A camel-case Json.NET contract resolver. It wraps the value provider of every string property
 * that does not ignore nulls, so a null string is written as an empty string. Deserialization
 * passes values through unchanged.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal class NullSafeStringResolver : CamelCasePropertyNamesContractResolver
{
	protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
	{
		JsonProperty jsonProperty = base.CreateProperty(member, memberSerialization);

		if (jsonProperty.PropertyType == typeof(string))
		{
			// Properties set to ignore nulls keep their default provider, so they are still left
			// out rather than written as "". Properties with no setting count as not ignoring
			// nulls and get wrapped.
			if (jsonProperty.NullValueHandling != NullValueHandling.Ignore)
			{
				jsonProperty.ValueProvider = new EmptyStringValueProvider(jsonProperty.ValueProvider);
			}
		}

		return jsonProperty;
	}

	private sealed class EmptyStringValueProvider : IValueProvider
	{
		private IValueProvider inner;

		public EmptyStringValueProvider(IValueProvider provider)
		{
			if (provider == null)
			{
				throw new ArgumentNullException(StringResolver.Decode(344126791));
			}
			inner = provider;
		}

		public object GetValue(object target)
		{
			return inner.GetValue(target) ?? string.Empty;
		}

		public void SetValue(object target, object value)
		{
			inner.SetValue(target, value);
		}
	}
}
