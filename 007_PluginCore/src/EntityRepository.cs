internal abstract class EntityRepository
{
    /// <summary>
    /// The holder supplies the value to store, so SaveEntity reads it through GetValue rather than
    /// taking the entity directly.
    /// </summary>
    public abstract void SaveEntity<T>(IEntityHolder holder) where T : class, IRepositoryBacked<T>, new();

    public abstract T LoadEntity<T>() where T : class, IRepositoryBacked<T>, new();

    /// <summary>
    /// Takes the entity by ref, so the caller's variable may be replaced by a different instance.
    /// </summary>
    public abstract void RefreshEntity<T>(ref T entity) where T : class, IRepositoryBacked<T>, new();
}

internal interface IEntityHolder
{
    object GetValue();

    void SetValue(object? value);
}

/// <summary>
/// The self-referencing constraint ties each implementation to its own type, which lets
/// EntityRepository create and refresh it through new() without casts.
/// </summary>
internal interface IRepositoryBacked<T> where T : class, IRepositoryBacked<T>, new()
{
    void ApplyRepository(EntityRepository repository);

    void ReleaseRepository(EntityRepository repository);
}
