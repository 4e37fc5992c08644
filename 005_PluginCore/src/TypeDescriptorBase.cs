using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal abstract class TypeDescriptorBase
{
    private readonly Type targetType;

    public abstract TypeKind CreateDescriptor();

    public abstract string Name
    {
        get;
    }

    protected TypeDescriptorBase(Type targetType)
    {
        this.targetType = targetType;
    }

    public Type GetTargetType()
    {
        return targetType;
    }

    public string GetFullName()
    {
        return GetTargetType().FullName;
    }
}
