/*
 * Attaches one auv value to a constructor, method or property, and GetValue hands that value back
 * unchanged.
 */
using System;

[AttributeUsage( AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property )]
public sealed class ConverterAttribute : Attribute
{
  private readonly auv value;

  public ConverterAttribute( auv value )
  {
    this.value = value;
  }

  public auv GetValue()
  {
    return value;
  }
}
