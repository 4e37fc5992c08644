using System;

/// <summary>
/// Class representing type with parametrs for process message
/// </summary>
internal abstract class TypeBinding
{
    private readonly Type _type;
    /// <summary>
    /// The type is stored as given; GetTypeFullName throws if it is null.
    /// </summary>
    protected TypeBinding(Type value)
    {
        _type = value;
    }
    public Type GetTargetType()
    {
        return _type;
    }
    public string GetTypeFullName()
    {
        return _type.FullName;
    }
    public abstract ElementKind CreateBinding();
    public abstract string Name { get; }
}
