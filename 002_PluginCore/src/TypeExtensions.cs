/*
 * Thin extension wrappers over System.Type properties and reflection member lookups.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal static class TypeExtensions
{
    public static bool IsClassType(this Type type)
    {
        return type.IsClass;
    }

    /// <summary>
    /// IsGenericType is also true for open generic definitions such as List&lt;&gt;, not only for
    /// constructed types.
    /// </summary>
    public static bool IsConstructedGeneric(this Type type)
    {
        return type.IsGenericType;
    }

    public static bool IsEnumType(this Type type)
    {
        return type.IsEnum;
    }

    public static bool IsArrayType(this Type type)
    {
        return type.IsArray;
    }

    public static bool IsPublicType(this Type type)
    {
        return type.IsPublic;
    }

    /// <summary>
    /// Throws IndexOutOfRangeException for a non-generic type, whose argument array is empty.
    /// </summary>
    public static Type GetFirstGenericArgument(this Type type)
    {
        return type.GetGenericArguments()[0];
    }

    /// <summary>
    /// Static and non-public properties are excluded; inherited public instance properties are
    /// included.
    /// </summary>
    public static IEnumerable<PropertyInfo> GetPublicInstanceProperties(this Type type)
    {
        return type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
    }

    public static IEnumerable<FieldInfo> GetPublicInstanceFields(this Type type)
    {
        return type.GetFields(BindingFlags.Instance | BindingFlags.Public);
    }
}
