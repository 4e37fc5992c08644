internal interface IMessageSink
{
    void Report(ElementBase element);
    void Notify(string message);
}
