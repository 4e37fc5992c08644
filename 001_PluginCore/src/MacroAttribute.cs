using System;

/// <summary>
/// It can appear several times on one method or parameter.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class MacroAttribute : Attribute
{
    private string category;

    private int priority;

    private string label;

    [CanBeNull]
    public string Category
    {
        get
        {
            return this.category;
        }
        set
        {
            this.category = value;
        }
    }

    public int Priority
    {
        get
        {
            return this.priority;
        }
        set
        {
            this.priority = value;
        }
    }

    [CanBeNull]
    public string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.label = value;
        }
    }
}
