/// <summary>
/// Contract for committing items, testing whether an item can be committed, and creating an initial
/// TState.
/// </summary>
internal interface ICommitter<TItem, TState>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    TState Initialize();
}
