/*
 * Abstract base for named items whose identity is their Guid string alone. Equals, GetHashCode and
 * CompareTo all use only Guid, so two instances with different Names but the same Guid are equal
 * and sort together. Subclasses inherit this identity.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models
{
  [ComVisible(false)]
  public abstract class PluginWeb_AbstractData : IComparable
  {
    private string _name;
    private string _guid;

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    public string Guid
    {
      get
      {
        return this._guid;
      }
      set
      {
        this._guid = value;
      }
    }

    /// <summary>
    /// An obj of another type becomes null through "as", so it counts as equal to an instance whose
    /// Guid is null.
    /// </summary>
    public override bool Equals(object obj)
    {
      return (obj as PluginWeb_AbstractData)?.Guid == this.Guid;
    }

    /// <summary>
    /// This throws if this.Guid is null. A non-matching obj passes null, and string.CompareTo(null)
    /// returns a positive value, so such objects sort first.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.Guid.CompareTo((obj as PluginWeb_AbstractData)?.Guid);
    }

    public override int GetHashCode()
    {
      // A null Guid hashes as zero; the constant only offsets the string's hash.
      return unchecked(-1407724873 * -1521134295) + (this.Guid?.GetHashCode() ?? 0);
    }

    /// <summary>
    /// A null Name or Guid concatenates as empty. For example, Name "A" with Guid null gives "A ".
    /// </summary>
    public override string ToString()
    {
      return this.Name + " " + this.Guid;
    }
  }
}
