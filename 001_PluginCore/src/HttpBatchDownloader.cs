using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class HttpBatchDownloader : IDisposable
{
    public int TimeoutMs = 10000;

    private HttpClient client = new HttpClient { DefaultRequestHeaders = { CacheControl = new CacheControlHeaderValue { NoCache = true } } };

    public HttpBatchDownloader()
    {
        client.DefaultRequestHeaders.TryAddWithoutValidation("Accept", @"*/*");
    }

    public void Dispose()
    {
        client?.Dispose();
        client = null;
    }

    public void CancelPending()
    {
        if (client == null)
            throw new Exception("This instance has been disposed");
        client.CancelPendingRequests();
    }

    /// <summary>
    /// An AggregateException is flattened, and any other exception is replaced by its inner
    /// exception when it has one. Callers then take InnerException again. For example, an aggregate
    /// that wraps an HttpRequestException ends up reported as the HttpRequestException.
    /// </summary>
    private Exception Unpack(Exception ex)
    {
        if (ex is AggregateException aggEx)
            return aggEx.Flatten();
        return ex.InnerException ?? ex;
    }

    public WaitHandle DownloadMany(IEnumerable<string> urls, 
        bool detachStreenFromMemory,
        Action<MemoryStream[]> end, 
        Action<Exception> error)
    {
        if (client == null)
            throw new Exception("This instance has been disposed");
        bool hasEnded = false;
        // Count() enumerates urls here and the foreach enumerates it again, so the sequence must
        // yield the same items both times.
        var list = new MemoryStream[urls.Count()];
        object lockObj = new object();
        // Each continuation decrements this counter, and the one that brings it to zero finishes
        // the batch.
        int urlsToEnd = list.Length;
        int index = 0;
        var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        if (list.Length == 0)
        {
            try
            {
                end(list);
            }
            catch (Exception e)
            {
                error?.Invoke(e.InnerException ?? e);
            }
            waitHandle.Set();
        }
        // With an empty sequence no continuation runs, so end is called and the handle is set
        // above.
        foreach (var url in urls)
        {
            // Each closure gets its own copy of the slot number. Three URLs fill slots 0, 1 and 2
            // in input order, whatever order they complete in.
            int i = index++;
            var request = client.GetByteArrayAsync(url);
            request.ContinueWith(task =>
            {
                try
                {
                    if(task.Exception != null)
                    {
                        throw Unpack(task.Exception);
                    }
                    // After an error has been reported, results that arrive later are dropped.
                    if (!hasEnded)
                    {
                        var buffer = task.Result;
                        list[i] = new MemoryStream(buffer);
                    }
                }
                catch (Exception e)
                {
                    // The lock lets only the first failure reach the error callback. Any exception
                    // thrown by that callback is swallowed.
                    lock (lockObj)
                    {
                        if (!hasEnded)
                        {
                            hasEnded = true;
                            try
                            {
                                error?.Invoke(e.InnerException ?? e);
                            }
                            catch { }
                        }
                    }
                }
                finally

                {
                    // This runs in finally, so failed requests are counted too. Interlocked makes
                    // sure exactly one continuation sees zero.
                    if (Interlocked.Decrement(ref urlsToEnd) == 0)
                    {
                        // If any request failed, end is skipped, but the handle below is still
                        // set.
                        if (!hasEnded)
                        {
                            try
                            {
                                end(list);
                            }
                            catch(Exception e)
                            {
                                error?.Invoke(e.InnerException ?? e);
                            }
                        }

                        // end has already returned at this point, so with detach set the streams
                        // can only be used inside end.
                        waitHandle.Set();
                        if (detachStreenFromMemory)
                        {
                            foreach (var stream in list)
                            {
                                stream?.Dispose();
                            }
                        }
                    }
                }

            });
        }
        return waitHandle;
    }

    public WaitHandle DownloadOne(string url, bool detachFromMemory, Action<MemoryStream> end, Action<Exception> error)
    {
        return DownloadMany(new[] { url }, detachFromMemory, items =>
        {
            end(items[0]);
        }, error);
    }
    

    public Task DownloadStreamWithRetry(string url, Action<Stream> write, Action<Exception> error, int retry)
    {
        if (client == null)
            throw new Exception("This instance has been disposed");
        var t = client.GetStreamAsync(url);
        return t.ContinueWith(task =>
        {
            Stream stream = null;
            // The flag starts true so request failures are retried. It is cleared just before
            // write, so exceptions from write go straight to error. The exception is
            // RetryNoLessException, which sets the flag back and is retried.
            bool isFatal = true;
            try
            {
                if (task.Exception != null)
                {
                    throw Unpack(task.Exception);
                }
                var s = task.Result;
                stream = s;
                try
                {
                    isFatal = false;
                    write(stream);
                }
                catch (RetryNoLessException)
                {
                    isFatal = true;
                    throw;
                }
                finally
                {
                    // The stream is disposed whether write succeeds or throws.
                    stream.Dispose();
                }
            }
            catch(Exception e)
            {
                try
                {
                    // For example, with retry 2 and a request that keeps failing, attempts run
                    // with 2, 1 and 0, and the third failure calls error. That is three attempts
                    // in all.
                    if (retry > 0 && isFatal)
                    {
                        // The wait blocks the continuation's thread for one second.
                        Task.Delay(1000).Wait();
                        // The retry's task is waited on, so the task from this call finishes
                        // only after the retry does.
                        DownloadStreamWithRetry(url, write, error, retry - 1).Wait();
                    }
                    else
                    {
                        // e is passed as caught, without the extra InnerException step that
                        // DownloadMany uses. Exceptions from error are swallowed.
                        error?.Invoke(e);
                    }
                }
                catch {

                }
            }
        });
    }
}
