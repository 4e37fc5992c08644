/// <summary>
/// Self-referencing repository contract: T must be a class that implements IRepository&lt;T&gt; and
/// has a parameterless constructor.
/// </summary>
internal interface IRepository<T> where T : class, IRepository<T>, new()
{
    void Save(SerializerBase item);
    void Delete(SerializerBase item);
}
