/// <summary>
/// Curiously recurring constraint ties each entity type to itself so factory methods return the
/// concrete type.
/// </summary>
internal interface IEntity<T> where T : class, IEntity<T>, new()
{
    void Attach(EntityFactory factory);
    void Detach(EntityFactory factory);
}
