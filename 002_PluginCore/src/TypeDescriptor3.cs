using System;

internal abstract class TypeDescriptor3
{
    private readonly Type targetType;

    public abstract ElementKind CreateHandler();
    public abstract string Name { get; }

    protected TypeDescriptor3( Type targetType )
    {
        this.targetType = targetType;
    }

    public Type GetTargetType()
    {
        return this.targetType;
    }

    public string GetTargetTypeName()
    {
        return this.GetTargetType().FullName;
    }
}
