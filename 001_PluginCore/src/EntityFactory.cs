/// <summary>
/// Declares abstract operations that populate an IObjectSetting, create a T, and refresh a T passed
/// by reference.
/// </summary>
internal abstract class EntityFactory
{
    public abstract void Populate<T>(IObjectSetting setting) where T : class, IEntity<T>, new();
    public abstract T Create<T>() where T : class, IEntity<T>, new();
    public abstract void Refresh<T>(ref T item) where T : class, IEntity<T>, new();
}
