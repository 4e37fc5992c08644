/*
 * Base for records identified by Guid: equality, ordering and hashing compare Guid alone, so
 * instances with different Names but the same Guid are equal.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models
{
  [ComVisible(false)]
  public abstract class PluginWeb_AbstractData : IComparable
  {
    public string Name { get; set; }
    public string Guid { get; set; }

    public override bool Equals(object obj)
    {
      // Any object that is not a PluginWeb_AbstractData yields a null otherId, so Equals is then
      // true only if this Guid is null too.
      var other = obj as PluginWeb_AbstractData;
      var otherId = other?.Guid;
      return Guid == otherId;
    }

    public int CompareTo(object obj)
    {
      var thisGuid = Guid;
      var otherGuid = (obj as PluginWeb_AbstractData)?.Guid;
      return thisGuid.CompareTo(otherGuid);
    }

    public override int GetHashCode()
    {
      var hashCode = -1407724873;
      // Hash uses Guid only, matching Equals; a null Guid hashes as zero.
      hashCode = hashCode * -1521134295 + (Guid?.GetHashCode() ?? 0);
      return hashCode;
    }

    public override string ToString()
    {
      return Name + " - " + Guid;
    }
  }
}
