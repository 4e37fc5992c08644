// Moved out of Calbedex_ApiRef.cs.

internal interface IDraftCommitter<TInput, TOutput>
{
    void Commit(TInput draft);

    bool CanCommit(TInput draft);

    TOutput Initialize();
}
