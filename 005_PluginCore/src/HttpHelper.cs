/*
 * Makes blocking HTTP calls through one HttpClient that all instances share. The client has no
 * timeout of its own, so each call gets a deadline from the instance's timeout instead.
 * SendRequest turns network failures and timeouts into WebException. EnsureSuccessfulResponse also
 * rejects non-success statuses, and the download, get and post helpers build on it and read the
 * body synchronously. The instance encoding decodes string responses and encodes POST bodies.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class HttpHelper
{
	/// <summary>
	/// Created by the first constructor call and reused by every later instance.
	/// </summary>
	private static HttpClient client;

	/// <summary>
	/// Read again on each SendRequest, so a change applies only to requests sent afterwards.
	/// </summary>
	private TimeSpan timeout = TimeSpan.FromSeconds(100.0);

	private Encoding encoding = Encoding.UTF8;

	public HttpHelper()
	{
		if (client == null)
		{
			client = new HttpClient();
			// Infinite, so the per-request token is the only limit; otherwise the client's own
			// 100-second default would also cut requests short.
			client.Timeout = Timeout.InfiniteTimeSpan;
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
		// With ResponseHeadersRead, SendAsync finishes once headers arrive, so this deadline
		// covers the wait for headers but not the later body read.
		CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(GetTimeout());
		try
		{
			return client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token).ConfigureAwait(continueOnCapturedContext: false).GetAwaiter()
				.GetResult();
		}
		catch (HttpRequestException inner)
		{
			throw new WebException("An error happened accessing the network", inner);
		}
		catch (TaskCanceledException inner2)
		{
			// A cancelled token surfaces as TaskCanceledException, so a deadline that runs out is
			// reported here.
			throw new WebException("Request to the network timed out", inner2);
		}
	}

	public HttpResponseMessage EnsureSuccessfulResponse(HttpRequestMessage request)
	{
		HttpResponseMessage httpResponseMessage = SendRequest(request);
		if (!httpResponseMessage.IsSuccessStatusCode)
		{
			// A 404 response, for example, gives a message ending in "NotFound".
			throw new WebException("Response from the remote resource has an error: " + httpResponseMessage.StatusCode);
		}
		return httpResponseMessage;
	}

	public void DownloadFile(string address, string fileName)
	{
		DownloadFile(new Uri(address), fileName);
	}

	public void DownloadFile(Uri uri, string fileName)
	{
		HttpResponseMessage response = EnsureSuccessfulResponse(new HttpRequestMessage(HttpMethod.Get, uri));
		using Stream stream = File.Create(fileName);
		response.Content.ReadAsStreamAsync().ConfigureAwait(continueOnCapturedContext: false)
			.GetAwaiter()
			.GetResult()
			.CopyTo(stream);
	}

	public string GetString(string address)
	{
		// Decodes with the instance encoding, whatever charset the response declares.
		return new StreamReader(EnsureSuccessfulResponse(new HttpRequestMessage(HttpMethod.Get, address)).Content.ReadAsStreamAsync().ConfigureAwait(continueOnCapturedContext: false).GetAwaiter()
			.GetResult(), GetEncoding()).ReadToEnd();
	}

	public byte[] GetBytes(string address)
	{
		HttpResponseMessage httpResponseMessage = EnsureSuccessfulResponse(new HttpRequestMessage(HttpMethod.Get, address));
		using MemoryStream memoryStream = new MemoryStream();
		httpResponseMessage.Content.ReadAsStreamAsync().ConfigureAwait(continueOnCapturedContext: false).GetAwaiter()
			.GetResult()
			.CopyTo(memoryStream);
		// Returns a copy of the buffered bytes, sized to the body length.
		return memoryStream.ToArray();
	}

	public string PostString(string address, string body)
	{
		// The same encoding is used for the request body and for decoding the reply.
		return new StreamReader(EnsureSuccessfulResponse(new HttpRequestMessage
		{
			Method = HttpMethod.Post,
			RequestUri = new Uri(address),
			Content = new StringContent(body, GetEncoding())
		}).Content.ReadAsStreamAsync().ConfigureAwait(continueOnCapturedContext: false).GetAwaiter()
			.GetResult(), GetEncoding()).ReadToEnd();
	}
}
