internal interface IDraftCommitter<TInput, TOutput>
{
    void Commit(TInput draft);

    bool CanCommit(TInput draft);

    TOutput Initialize();
}
