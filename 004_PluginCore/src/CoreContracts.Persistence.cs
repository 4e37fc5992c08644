using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

/// <summary>
/// The self-referencing constraint ties T to its own persistable type, and new() lets ObjectFactory
/// create instances of it.
/// </summary>
internal interface IPersistable<T> where T : class, IPersistable<T>, new()
{
    void Save(ObjectFactory factory);
    void Load(ObjectFactory factory);
}

internal abstract class ObjectFactory
{
    public abstract void Register<T>(IValueHolder holder) where T : class, IPersistable<T>, new();
    public abstract T Create<T>() where T : class, IPersistable<T>, new();
    public abstract void Update<T>(ref T item) where T : class, IPersistable<T>, new();
}

