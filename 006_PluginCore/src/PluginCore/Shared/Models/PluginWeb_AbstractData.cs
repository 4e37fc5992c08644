/*
 * Base for web data objects whose identity is their Guid string: equality, ordering and hashing
 * look only at Guid, while Name is carried along for ToString.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models;

[ComVisible(false)]
public abstract class PluginWeb_AbstractData : IComparable
{
    private string _name;

    private string _guid;

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public string Guid
    {
        get => _guid;
        set => _guid = value;
    }

    public override bool Equals(object obj)
    {
        // A null or non-matching obj counts as a null Guid, so it equals an instance whose Guid is
        // null.
        return Guid == (obj as PluginWeb_AbstractData)?.Guid;
    }

    public int CompareTo(object obj)
    {
        // Throws when this Guid is null; a null or foreign obj passes null, which sorts below any
        // string.
        return Guid.CompareTo((obj as PluginWeb_AbstractData)?.Guid);
    }

    public override int GetHashCode()
    {
        // Hash uses only Guid, matching Equals; a null Guid hashes as zero.
        unchecked
        {
            var hashCode = -1407724873;
            hashCode = hashCode * -1521134295 + (Guid?.GetHashCode() ?? 0);
            return hashCode;
        }
    }

    public override string ToString()
    {
        return Name + "<" + Guid;
    }
}
