internal interface IStepHandler<TItem, TResult>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    /// <summary>
    /// Initialize returns the result object that the Commit calls then fill, so it is expected to
    /// run before any Commit.
    /// </summary>
    TResult Initialize();
}
