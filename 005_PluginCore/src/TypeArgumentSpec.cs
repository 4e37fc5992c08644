/*
 * Describes a type with argument values for TypeScript output. It caches its converted name at
 * construction and always reports its kind as Enum.
 */
using System;

internal sealed class TypeArgumentSpec : TypeDescriptorBase
{
    private readonly string _name;

    public ArgumentValue[] Arguments;

    public TypeArgumentSpec(Type type, ArgumentValue[] arguments) : base(type)
    {
        _name = TypeScriptNameHelper.ConvertType(type);
        Arguments = arguments;
    }

    public override string Name
    {
        get { return _name; }
    }

    public override TypeKind CreateDescriptor()
    {
        return TypeKind.Enum;
    }
}
