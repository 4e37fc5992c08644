/*
 * Fetches HTTP resources through one shared HttpClient and reports results through callbacks
 * rather than return values. DownloadAll starts every request at once, keeps each body as a
 * MemoryStream in the slot matching its URL's position, and when the last request ends calls
 * onComplete with the whole array unless an error was already reported, then signals the returned
 * handle. OpenStreamAsync gives one response stream to onComplete, disposes it afterwards, and on
 * failure waits a second and tries again with one fewer retry. After Dispose the client is null,
 * and CancelPending, DownloadAll and OpenStreamAsync throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class Downloader : IDisposable
{
	public Int32 TimeoutMilliseconds = 10000;
	/// <summary>
	/// Every request from this client carries a no-cache Cache-Control header.
	/// </summary>
	private HttpClient Client = new HttpClient
	{
		DefaultRequestHeaders =
		{
			CacheControl = new CacheControlHeaderValue {NoCache = true}
		}
	};

	#region 构造/析构

	public Downloader()
	{
		// Set once on the default headers, so it goes with every request from this instance.
		Client.DefaultRequestHeaders.TryAddWithoutValidation("referer", "http://fiveri.com/");
	}

	public void Dispose()
	{
		Client?.Dispose();
		Client = null;
	}

	#endregion

	#region 取消

	public void CancelPending()
	{
		if (Client == null) throw new Exception("未初始化装置");
		Client.CancelPendingRequests();
	}

	#endregion

	#region 原始获得

	private Exception UnwrapException(Exception ex)
	{
		// Flatten gathers nested aggregate exceptions into one; any other exception is replaced by
		// its inner exception when it has one.
		if (ex is AggregateException fx) return fx.Flatten();
		return ex.InnerException ?? ex;
	}

	/// <summary>
	///     获得多个目标
	/// </summary>
	/// <param name="urls">目标序列</param>
	/// <param name="disposeStreamOnFinish">完成后是否销毁所有流</param>
	/// <param name="onComplete"></param>
	/// <param name="onError"></param>
	/// <returns></returns>
	public WaitHandle DownloadAll(IEnumerable<string> urls, bool disposeStreamOnFinish,
		Action<MemoryStream[]> onComplete, Action<Exception> onError)
	{
		if (Client == null) throw new Exception("未初始化装置");

		// urls is enumerated again below, so it must yield the same sequence each time. With an
		// empty sequence no callback runs and the handle is set at once.
		var taskCount = urls.Count();
		var resultAry = new MemoryStream[taskCount];
		var sync = new object();
		var hasErrored = false;

		var index = 0;

		// Manual reset keeps the handle signalled, so any number of waiters are released once the
		// batch ends.
		var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
		if (taskCount == 0) waitHandle.Set();

		foreach (string itemUrl in urls)
		{
			// Each continuation captures its own copy of the index, so results land in input order
			// whatever order responses arrive in.
			var itemIndex = index++;
			var url = itemUrl;
			Client.GetByteArrayAsync(url).ContinueWith(task =>
			{
				try
				{
					if (task.Exception != null) throw UnwrapException(task.Exception);
					// Once a failure is recorded, later bodies are not stored.
					if (!hasErrored)
					{
						var result = task.Result;
						resultAry[itemIndex] = new MemoryStream(result);
					}
				}
				catch (Exception ex)
				{
					// The lock and flag let only the first failure reach onError.
					lock (sync)
					{
						if (!hasErrored)
						{
							hasErrored = true;
							try
							{
								onError?.Invoke(ex.InnerException ?? ex);
							}
							catch { /*ignore*/ }
						}
					}
				}
				finally
				{
					// Only the continuation that takes the count to zero gets here; with three
					// URLs the counts go 3, 2, 1, 0.
					if (Interlocked.Decrement(ref taskCount) == 0)
					{
						if (!hasErrored)
						{
							try
							{
								onComplete(resultAry);
							}
							catch (Exception ex)
							{
								onError?.Invoke(ex.InnerException ?? ex);
							}
						}
						waitHandle.Set();
						// Streams are disposed right after onComplete returns, so the callback
						// must copy any data it keeps.
						if (disposeStreamOnFinish)
						{
							foreach (var stream in resultAry)
								stream?.Dispose();
						}
					}
				}
			});
		}

		return waitHandle;
	}

	public WaitHandle DownloadAll(string url, bool disposeStreamOnFinish,
		Action<MemoryStream> onComplete, Action<Exception> onError)
	{
		// The one URL is wrapped in a one-element array, and onComplete receives element zero.
		return DownloadAll(new[] {url}, disposeStreamOnFinish,
			multiple => onComplete(multiple[0]), onError);
	}

	/// <summary>
	///     获得单流
	/// </summary>
	/// <param name="url"></param>
	/// <param name="onComplete">回调处理数据返回的那一个流，此链接会自动被销毁</param>
	/// <param name="onError">如果发生失败，回调这一运行点的错误</param>
	/// <param name="retryAlways">发生错误时重试次数</param>
	/// <returns></returns>
	public Task OpenStreamAsync(string url, Action<Stream> onComplete, Action<Exception> onError, int retryAlways)
	{
		if (Client == null) throw new Exception("未初始化装置");
		return Client.GetStreamAsync(url).ContinueWith(task =>
		{
			bool allowRetry = true;
			try
			{
				if (task.Exception != null) throw UnwrapException(task.Exception);
				var stream = task.Result;
				try
				{
					// Cleared before the callback so that a failure inside onComplete is reported
					// instead of retried, unless it is a TransientException.
					allowRetry = false;
					onComplete(stream);
				}
				catch (TransientException) //允许重试
				{
					allowRetry = true;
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
					if (retryAlways > 0 && allowRetry)
					{
						// With retryAlways of 2 there are at most three attempts, each retry one
						// second after the failure.
						Task.Delay(1000).Wait();
						OpenStreamAsync(url, onComplete, onError, retryAlways - 1);
					}
					else
						onError?.Invoke(ex);
				}
				catch
				{
					/*ignored*/
				}
			}
		});
	}

	#endregion
}
