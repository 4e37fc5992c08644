/// <summary>
/// Attach, resolve and persist-by-reference operations for classes that implement IRepository of
/// themselves and have parameterless constructors.
/// </summary>
internal abstract class SerializerBase
{
    public abstract void Attach<T>(IValueHolder holder) where T : class, IRepository<T>, new();
    public abstract T Resolve<T>() where T : class, IRepository<T>, new();
    public abstract void Persist<T>(ref T value) where T : class, IRepository<T>, new();
}
