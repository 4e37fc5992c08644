internal interface IIterator
{
    bool MoveNext();
    object Current();
    void Reset();
}
