/*
 * Attribute for any target kind, not inherited by derived types, carrying one module namespace
 * string that is fixed at construction and read back unchanged.
 */
using System;

namespace Calbedex.Framework.ModulePeProcessor.Common
{
  /// <summary>
  /// Reference from modules to documentation 
  /// </summary>
  [AttributeUsage(AttributeTargets.All, Inherited = false)]
  public sealed class DocModuleReferenceAttribute : Attribute
  {
    readonly string _moduleNamespace;

    public DocModuleReferenceAttribute(string moduleNamespace)
    {
      _moduleNamespace = moduleNamespace;
    }

    public string ModuleNamespace
    {
      get { return _moduleNamespace; }
    }
  }
}
