/*
 * Attaches a read-only text string to an assembly, property or field; several may be applied to
 * the same target.
 */
using System;

// ReSharper disable ArrangeThisQualifier

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class MetadataAttribute : Attribute {
  private readonly string text;

  public MetadataAttribute([NotNull] string text) {
    this.text = text;
  }

  [NotNull]
  public string Text {
    get { return this.text; }
  }
}
