/*
 * Performs blocking HTTP requests over one HttpClient shared by all instances. Each instance holds
 * its own timeout, default 100 seconds, and text encoding, default UTF-8. Every download and post
 * goes through EnsureSuccess, which calls SendRequest, rejects non-success status codes, and
 * leaves the body stream to be read synchronously. Transport failures and timeouts come out as
 * WebException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

sealed class WebFetcher
{
    /// <summary>
    /// Created by the first constructor call with an infinite timeout, so the only time limit is
    /// the per-request cancellation in SendRequest.
    /// </summary>
    static HttpClient httpClient;

    System.TimeSpan timeout = TimeSpan.FromSeconds(100);
    Encoding encoding = Encoding.UTF8;

    public WebFetcher()
    {
        if (httpClient == null) // Is the client already initiated?
        {
            httpClient = new HttpClient();
            httpClient.Timeout = Timeout.InfiniteTimeSpan;
        }
    }

    public TimeSpan GetTimeout()
    {
        return timeout;
    }

    public void SetTimeout(TimeSpan value)
    {
        timeout = value;
    }

    public Encoding GetEncoding()
    {
        return encoding;
    }

    public void SetEncoding(Encoding value)
    {
        encoding = value;
    }

    public HttpResponseMessage SendRequest(HttpRequestMessage request)
    {
        ConfiguredTaskAwaitable<HttpResponseMessage> sendTask = default;
        ConfiguredTaskAwaitable<HttpResponseMessage>.ConfiguredTaskAwaiter sendAwaiter = default;

        // The token cancels after the instance timeout; a timeout surfaces as
        // TaskCanceledException and is rethrown as WebException with the inner exception kept.
        var cancellationTokenSource = new CancellationTokenSource(GetTimeout());
        try
        {
            // ResponseHeadersRead returns once the headers arrive; the caller reads the body later
            // from the content stream.
            sendTask = httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token).ConfigureAwait(false);

            sendAwaiter = sendTask.GetAwaiter();

            // Blocks the calling thread until the response headers are in.
            return sendAwaiter.GetResult();
        }
        catch (HttpRequestException e)
        {
            throw new WebException(StringResolver.Decode(344126908), e);
        }
        catch (TaskCanceledException e)
        {
            throw new WebException(StringResolver.Decode(344126914), e);
        }
    }

    public HttpResponseMessage EnsureSuccess(HttpRequestMessage request)
    {
        var response = SendRequest(request);

        // Any status outside 2xx throws a WebException whose message ends with the status code
        // name.
        if (!response.IsSuccessStatusCode)
        {
            throw new WebException(StringResolver.Decode(344126974) + response.StatusCode.ToString());
        }

        return response;
    }

    public void DownloadFile(string url, string path)
    {
        DownloadFile(new Uri(url), path);
    }

    public void DownloadFile(Uri url, string path)
    {
        HttpResponseMessage response = default;

        ConfiguredTaskAwaitable<Stream> streamTask = default;

        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);

        // The file at path is created or overwritten only after a success status, and the body is
        // then copied into it.
        response = EnsureSuccess(request);

        using Stream stream = File.Create(path);
        streamTask = response.Content.ReadAsStreamAsync().ConfigureAwait(false);

        var responseStream = streamTask.GetAwaiter();

        responseStream.GetResult().CopyTo(stream);

    }

    public string DownloadString(string url)
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        HttpResponseMessage response = EnsureSuccess(request);

        // The body is decoded with the instance encoding, not with a charset from the response
        // headers.
        string content = new StreamReader(response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), GetEncoding()).ReadToEnd();

        return content;
    }

    public byte[] DownloadBytes(string url)
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        HttpResponseMessage response = EnsureSuccess(request);

        using (MemoryStream ms = new MemoryStream())
        {
            // The whole body is buffered in memory before the array is returned.
            response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(ms);
            return ms.ToArray();
        }
    }

    public string PostString(string url, string arguments)
    {
        var request = new HttpRequestMessage();
        request.Method = HttpMethod.Post;
        request.RequestUri = new Uri(url);
        // The same instance encoding is used for the posted body and for decoding the reply.
        request.Content = new StringContent(arguments, GetEncoding());

        var response = EnsureSuccess(request);

        var streamTask = response.Content.ReadAsStreamAsync().ConfigureAwait(false);

        var streamAwaiter = streamTask.GetAwaiter();

        string content = new StreamReader(streamAwaiter.GetResult(), GetEncoding()).ReadToEnd();
        return content;
    }

}
