/*
 * Describes a type whose kind is always Class. Its name and nullability flag are computed once
 * from the runtime type at construction. The member columns and child keys stay public,
 * replaceable fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class TypeDescriptor : TypeDescriptorBase
{
	private readonly string name;

	private readonly bool isNullable;

	public ColumnDescriptor[] Members;

	public List<SymbolKey> Children;

	public override string Name
	{
		get
		{
			return name;
		}
	}

	public TypeDescriptor(Type type, ColumnDescriptor[] members, List<SymbolKey> children)
		: base(type)
	{
		name = TypeScriptNameHelper.ConvertType(type);
		Members = members;
		Children = children;
		// Set from the helper's generic-type check and fixed for the instance's lifetime.
		isNullable = TypeScriptNameHelper.IsGenericType(type);
	}

	public bool IsNullable()
	{
		return isNullable;
	}

	[SpecialName]
	public override TypeKind CreateDescriptor()
	{
		return TypeKind.Class;
	}
}
