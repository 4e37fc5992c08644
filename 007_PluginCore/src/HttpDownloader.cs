using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class HttpDownloader : IDisposable
{
    public int TimeoutMs = 10000;

    private HttpClient client = new HttpClient
    {
        DefaultRequestHeaders = 
        {
            CacheControl = new CacheControlHeaderValue
            {
                NoCache = true
            }
        }
    };

    public HttpDownloader()
    {
        client.DefaultRequestHeaders.TryAddWithoutValidation(ResourceDecoder.GetString(1125815527), ResourceDecoder.GetString(1125815446));
    }

    public void Dispose()
    {
        client?.Dispose();
        // Setting the client to null makes every later call fail the null check instead of using a
        // disposed client.
        client = null;
    }

    public void CancelPending()
    {
        if (client == null)
        {
            throw new Exception(ResourceDecoder.GetString(1125815430));
        }

        client.CancelPendingRequests();
    }

    private Exception UnwrapException(Exception exception)
    {
        AggregateException ex = exception as AggregateException;
        if (ex != null)
        {
            // A flattened AggregateException is still an aggregate. The handlers below then report
            // its first inner exception.
            return ex.Flatten();
        }

        return exception.InnerException ?? exception;
    }

    public WaitHandle DownloadAll(IEnumerable<string> urls, bool disposeStreams, Action<MemoryStream[]> onCompleted, Action<Exception> onError)
    {
        if (client == null)
        {
            throw new Exception(ResourceDecoder.GetString(1125815430));
        }

        // urls is enumerated twice, so it must yield the same sequence both times. With no urls,
        // no continuation runs, so the completion step runs at once with the empty array.
        int count = System.Linq.Enumerable.Count(urls);
        MemoryStream[] streams = new MemoryStream[count];
        object syncRoot = new object();
        bool failed = false;
        int remaining = count;
        int nextIndex = 0;
        EventWaitHandle doneEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        // The completion step runs once, after the last download has finished: onCompleted gets
        // the streams unless a download failed, and the handle is set.
        void Complete()
        {
            if (!failed)
            {
                try
                {
                    onCompleted(streams);
                }
                catch (Exception ex)
                {
                    onError?.Invoke(ex.InnerException ?? ex);
                }
            }

            doneEvent.Set();
            // The streams are disposed right after onCompleted returns, so the callback must copy
            // any data it keeps.
            if (disposeStreams)
            {
                foreach (MemoryStream stream in streams)
                {
                    stream?.Dispose();
                }
            }
        }

        if (count == 0)
        {
            Complete();
        }

        foreach (string url in urls)
        {
            // The index is copied per URL, so each continuation fills its own slot in streams.
            int index = nextIndex++;
            client.GetByteArrayAsync(url).ContinueWith(task =>
            {
                try
                {
                    if (task.Exception != null)
                    {
                        throw UnwrapException(task.Exception);
                    }

                    if (!failed)
                    {
                        streams[index] = new MemoryStream(task.Result);
                    }
                }
                catch (Exception ex)
                {
                    // Only the first failure is reported. Later failures and their data are
                    // dropped, and onCompleted is then never called.
                    lock (syncRoot)
                    {
                        if (!failed)
                        {
                            failed = true;
                            try
                            {
                                onError?.Invoke(ex.InnerException ?? ex);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    // Exactly one continuation, the last one to finish, sees zero and runs the
                    // completion step. Errors are caught above, so a failing URL still counts
                    // down.
                    if (Interlocked.Decrement(ref remaining) == 0)
                    {
                        Complete();
                    }
                }
            });
        }

        return doneEvent;
    }

    public WaitHandle DownloadAll(string url, bool disposeStreams, Action<MemoryStream> onCompleted, Action<Exception> onError)
    {
        return DownloadAll(new string[1] { url }, disposeStreams, streams => onCompleted(streams[0]), onError);
    }

    public Task OpenStreamWithRetry(string url, Action<Stream> streamCallback, Action<Exception> errorCallback, int retries)
    {
        if (client == null)
        {
            throw new Exception(ResourceDecoder.GetString(1125815430));
        }

        return client.GetStreamAsync(url).ContinueWith(task =>
        {
            Stream stream = null;
            bool canRetry = true;
            try
            {
                if (task.Exception != null)
                {
                    throw UnwrapException(task.Exception);
                }

                stream = task.Result;
                try
                {
                    // The flag is cleared before the callback runs, so an exception thrown by the
                    // callback is not retried unless it is a TransientException.
                    canRetry = false;
                    streamCallback(stream);
                }
                catch (TransientException)
                {
                    canRetry = true;
                    throw;
                }
                finally
                {
                    stream.Dispose();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // retries counts extra attempts, so retries=2 allows up to three requests,
                    // each spaced one second apart. The delay blocks this continuation's thread.
                    // The returned task ends only after the retry it starts.
                    if (retries > 0 & canRetry)
                    {
                        Task.Delay(1000).Wait();
                        OpenStreamWithRetry(url, streamCallback, errorCallback, retries - 1).Wait();
                    }
                    else if (errorCallback != null)
                    {
                        errorCallback(ex);
                    }
                }
                catch
                {
                }
            }
        });
    }
}
