using System;
using System.Collections.Concurrent;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal sealed class LogQueueWorker
{
    private CancellationToken quitSignal;
    private BlockingCollection<ServiceWebView.PendingCall> consumerBag;

    private Action<string> writer;
    private Action<string, Exception> exceptionWriter;
    public LogQueueWorker(
        CancellationToken quitSignal,
        BlockingCollection<ServiceWebView.PendingCall> consumerBag,
        Action<string> write,
        Action<string, Exception> exceptionWriter )
    {
        this.quitSignal = quitSignal;
        this.consumerBag = consumerBag;
        this.writer = write;
        this.exceptionWriter = exceptionWriter;
    }

    /// <summary>
    /// Runs until cancelled and is meant to own its thread. The thread name is set once at the
    /// start.
    /// </summary>
    public void ProcessQueue()
    {
        Thread.CurrentThread.Name = StringResolver.Decode( 344126125 );
        while( true )
        {
            try
            {
                // Take blocks until an item arrives or quitSignal is cancelled. Cancellation
                // throws OperationCanceledException, which ends the loop below.
                var message = consumerBag.Take( quitSignal );
                // Covers cancellation that arrives after an item was already taken, so that item
                // is dropped instead of being written.
                if ( this.quitSignal.IsCancellationRequested )
                {
                    break;
                }
                // MaxDepth limits how deeply arguments are read during serialization. Any
                // serializer failure is caught below and the loop moves on to the next call.
                var logMessageAsJson = JsonConvert.SerializeObject( message.Arguments, new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    MaxDepth = 128
                } );

                var methodName = TypeNames.ToJsonPropertyName( message.Method.Name, true );

                var v = StringResolver.Decode( 344126159 ) + message.ServiceNamespace + StringResolver.Decode( 344125712 ) + message.CommandName + StringResolver.Decode( 344071662 ) + methodName + StringResolver.Decode( 344125701 ) + logMessageAsJson + StringResolver.Decode( 344125756 ) + ( message.IsSynchronous ? StringResolver.Decode( 344075166 ) : StringResolver.Decode( 344075147 ) ) + StringResolver.Decode( 344073336 );

                writer.Invoke( v );
            }
            catch ( OperationCanceledException )
            {
                break;
            }
            catch ( Exception e )
            {
                exceptionWriter.Invoke( StringResolver.Decode( 344125738 ), e );
            }
        }
    }
}
