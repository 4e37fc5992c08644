internal interface IIterationSource
{
    IIterator GetIterator();
}
