using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using PluginCore.RPC;
using SetupWizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

[AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RegistrationAttribute : Attribute
{
	readonly string name;
	readonly Type targetType;
	public RegistrationAttribute([NotNull] string name, [NotNull] Type targetType)
	{
		this.name = name;
		this.targetType = targetType;
	}
	[NotNull] public string Name
	{get{ return name; }}
	[NotNull] public Type TargetType
	{get{ return targetType; }}
}
