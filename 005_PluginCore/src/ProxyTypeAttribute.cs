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

[ProxyType(typeof(System.Attribute))]
[AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = true)]
public sealed class ProxyTypeAttribute : Attribute
{
    readonly Type baseType;
    public ProxyTypeAttribute([NotNull] Type baseType)
    {
        this.baseType = baseType;
    }
    [NotNull] public Type BaseType
    {get{ return baseType; }}
}
