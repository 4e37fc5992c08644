/*
 * Wraps a TypeBinding as a key whose equality and hash use only its Name and the ElementKind
 * returned by CreateBinding. Both are captured once at construction; the source binding is kept
 * but plays no part in comparisons.
 */
using System;

sealed class SymbolKey : IEquatable<SymbolKey>
{
  private readonly string name;
  private readonly ElementKind kind;
  private readonly TypeBinding source;

  public SymbolKey( TypeBinding descriptor )
  {
    source = descriptor;
    name = descriptor.Name;
    kind = descriptor.CreateBinding();
  }

  public string Name
  {
    get { return name; }
  }

  public ElementKind GetKind()
  {
    return kind;
  }

  public TypeBinding GetSource()
  {
    return source;
  }

  /// <summary>
  /// Unlike the object overload, a null other throws NullReferenceException here.
  /// </summary>
  public bool Equals( SymbolKey other )
  {
    if ( !Name.Equals( other.Name ) )
      return false;
    return GetKind() == other.GetKind();
  }

  public override bool Equals( object obj )
  {
    SymbolKey other = obj as SymbolKey;
    if ( other == null )
      return false;
    return Name.Equals( other.Name ) && GetKind() == other.GetKind();
  }

  public override int GetHashCode()
  {
    // Equal names and kinds produce equal strings, so equal keys always hash alike.
    return ( Name + GetKind().ToString() ).GetHashCode();
  }
}
