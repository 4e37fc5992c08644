/*
 * A repeatable attribute for methods and parameters that holds a name, an index and a tag in plain
 * settable properties. The two string properties are marked as possibly null.
 */
using System;

[System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class ParamInfoAttribute : Attribute
{
    private string m_parameter;
    private int m_passConversion;
    private string m_methodOverride;

    [CanBeNullAttribute]
    public string ParamName
    {
        get { return m_parameter; }
        set { m_parameter = value; }
    }

    /// <summary>
    /// This is the only property without CanBeNullAttribute.
    /// </summary>
    public int ParamIndex
    {
        // Defaults to 0 when never set.
        get { return m_passConversion; }
        set { m_passConversion = value; }
    }

    [CanBeNullAttribute]
    public string ParamTag
    {
        get { return m_methodOverride; }
        set { m_methodOverride = value; }
    }
}
