using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class HttpFetcher
{
		/// <summary>
		/// One HttpClient is shared by every instance; the first constructor call creates it.
		/// Creation is not synchronised.
		/// </summary>
		private static System.Net.Http.HttpClient client;

		private TimeSpan _timeout = TimeSpan.FromSeconds(100);
		private Encoding _encoding = Encoding.UTF8;

		public HttpFetcher()
		{
			if (client == null)
			{
				client = new System.Net.Http.HttpClient();
				// The client itself never times out; each request gets its own timeout through a
				// cancellation token instead.
				client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
			}
		}

		public TimeSpan GetTimeout() => _timeout;

		public void SetTimeout(TimeSpan value)
		{
			_timeout = value;
		}

		public Encoding GetEncoding() => _encoding;

		public void SetEncoding(Encoding value)
		{
			_encoding = value;
		}

		public System.Net.Http.HttpResponseMessage SendRequest(System.Net.Http.HttpRequestMessage request)
		{
            // The timeout is read when the request starts; changing it later has no effect on
            // requests already running. The default is 100 seconds.
            System.Threading.CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource(GetTimeout());
			try
			{
                // Blocks until the headers arrive. ConfigureAwait(false) stops the wait from
                // needing the calling context, which avoids deadlocks on a UI thread.
                return client.SendAsync(request, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token).ConfigureAwait(false).GetAwaiter().GetResult();
			}
			catch (System.Net.Http.HttpRequestException exception)
			{
				throw new System.Net.WebException("A problem occurred with the request - perhaps the server name is incorrect.", exception);
			}
			catch (System.Threading.Tasks.TaskCanceledException exception)
			{
				// A timeout from the token shows up as TaskCanceledException and is rethrown as
				// WebException.
				throw new System.Net.WebException("A problem occurred with the request - it timed out.", exception);
			}
		}

		public System.Net.Http.HttpResponseMessage SendChecked(System.Net.Http.HttpRequestMessage request)
		{
			System.Net.Http.HttpResponseMessage response = SendRequest(request);
			if (!response.IsSuccessStatusCode)
			{
				// The response is not disposed before this exception is thrown.
				throw new System.Net.WebException("The request resulted in an unsuccessful status code response:" + response.StatusCode);
			}
			return response;
		}

		public void DownloadFile(string url, string path)
		{
			DownloadFile(new Uri(url), path);
		}

		public void DownloadFile(Uri uri, string path)
		{
			// The file is created only once the response has succeeded, so a failed request leaves
			// an existing file as it was; a body that breaks off can still leave it partly written.
			System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, uri);
			System.Net.Http.HttpResponseMessage response = SendChecked(request);
			using (System.IO.Stream file = File.Create(path))
			{
                response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(file);
			}
		}

		public string DownloadString(string url)
		{
			System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
			String responseString;
            // The body is decoded with the configured encoding, UTF-8 by default, whatever charset
            // the response declares.
            using (StreamReader reader = new StreamReader(SendChecked(request).Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), this.GetEncoding()))
            {
	            responseString = reader.ReadToEnd();
            }
			return responseString;
		}

		public byte[] DownloadBytes(string url)
		{
			System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
			System.Net.Http.HttpResponseMessage response = SendChecked(request);
			using (MemoryStream stream = new MemoryStream())
			{
				response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(stream);
				return stream.ToArray();
			}
		}

		public string PostString(string url, string data)
		{
            System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage
			{
				Method = System.Net.Http.HttpMethod.Post,
				RequestUri = new Uri(url),
				Content = new System.Net.Http.StringContent(data, this.GetEncoding())
			};
			var response = SendChecked(request);
			string result;
			using (StreamReader reader = new StreamReader(response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), this.GetEncoding()))
            {
	            result = reader.ReadToEnd();
            }
			return result;
        }
}
