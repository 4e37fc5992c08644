/// <summary>
/// Receiver contract with one method for document info and one for text messages.
/// </summary>
internal interface IEventSink
{
    void HandleDocument(DocumentInfo document);
    void HandleMessage(string message);
}
