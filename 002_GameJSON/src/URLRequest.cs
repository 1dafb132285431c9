using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;

/// <summary>
/// One HTTP request to the game server or the patch server. The query is built from getParam,
/// and postParam, when it has entries, goes as the JSON body given to WithParam. Send waits for
/// the reply, then calls onSuccess for a 2xx status and onFailed otherwise; onDone, when the
/// success handler sets it, runs right after that handler.
/// The waiting trigger passed to Send is the API.Mode value: below 0 the request is silent
/// (-2 also without handling), 0 and above shows the waiting callback and allows a retry.
/// </summary>
public class URLRequest
{
	static readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

	public string url;
	public string basePath = string.Empty;
	public Dictionary<string, object> getParam = new Dictionary<string, object>();
	public Dictionary<string, object> postParam = new Dictionary<string, object>();
	string _postJSON = string.Empty;

	public string hash = string.Empty;
	public int waitingTrigger = -1;
	public int attempt = 0;
	public int timeout = 20000;

	public int RespondCode = 0;
	public string RespondText = string.Empty;
	public byte[] RespondByteArray = new byte[0];
	public Dictionary<string, string> RespondHeader;
	public float DownloadTime = 0f;
	public long BytesDownloaded = 0;

	public Action onDone;

	Action<URLRequest> _onSuccess;
	Action<URLRequest> _onFailed;
	Action _onWaiting;

	public URLRequest(string url, Action<URLRequest> onSuccess, Action<URLRequest> onFailed, Action onWaiting)
	{
		this.url = url;
		_onSuccess = onSuccess;
		_onFailed = onFailed;
		_onWaiting = onWaiting;
	}

	public URLRequest WithParam(Dictionary<string, object> getParam, Dictionary<string, object> postParam, string postJSON)
	{
		this.getParam = getParam ?? new Dictionary<string, object>();
		this.postParam = postParam ?? new Dictionary<string, object>();
		_postJSON = postJSON ?? string.Empty;
		return this;
	}

	public string fullURL
	{
		get { return url + URLBuilder.BuildQuery(getParam, true); }
	}

	public string text { get { return RespondText; } }

	public string getResponse()
	{
		return RespondText;
	}

	public bool Slient { get { return waitingTrigger < 0; } }
	public bool WithoutHandle { get { return waitingTrigger == -2; } }
	public bool AllowRetry { get { return waitingTrigger >= 0; } }
	public bool RetryShowTips { get { return waitingTrigger == 2; } }	// API.Mode.RETRYWITHTIPS
	public bool RetryShowLoading { get { return waitingTrigger == 3; } }	// API.Mode.RETRYWITHLOADING

	public void Send(int waitingTrigger, int timeout)
	{
		this.waitingTrigger = waitingTrigger;
		this.timeout = timeout;
		Send();
	}

	public void Send<T>(int waitingTrigger, int timeout)
	{
		Send(waitingTrigger, timeout);
	}

	/// <summary>
	/// Sends again with the trigger and timeout of the last send.
	/// </summary>
	public void Send()
	{
		attempt += 1;
		if (waitingTrigger >= 0 && _onWaiting != null)
		{
			_onWaiting();
		}

		Stopwatch watch = Stopwatch.StartNew();
		bool ok = false;
		try
		{
			HttpRequestMessage message;
			if (postParam != null && postParam.Count > 0)
			{
				message = new HttpRequestMessage(HttpMethod.Post, fullURL);
				message.Content = new StringContent(_postJSON, Encoding.UTF8, "application/json");
			}
			else
			{
				message = new HttpRequestMessage(HttpMethod.Get, fullURL);
			}

			using (var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? timeout : System.Threading.Timeout.Infinite))
			using (HttpResponseMessage response = _client.Send(message, cts.Token))
			{
				RespondCode = (int)response.StatusCode;
				RespondByteArray = response.Content.ReadAsByteArrayAsync(cts.Token).GetAwaiter().GetResult();
				RespondText = Encoding.UTF8.GetString(RespondByteArray);
				RespondHeader = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var header in response.Headers.Concat(response.Content.Headers))
				{
					RespondHeader[header.Key.ToUpperInvariant()] = string.Join(",", header.Value);
				}
				ok = response.IsSuccessStatusCode;
			}
		}
		catch (Exception e)
		{
			RespondCode = 0;
			RespondText = e.Message;
			RespondByteArray = new byte[0];
		}
		watch.Stop();
		DownloadTime = (float)watch.Elapsed.TotalSeconds;
		BytesDownloaded = RespondByteArray.LongLength;

		if (ok)
		{
			onDone = null;
			if (_onSuccess != null) _onSuccess(this);
			if (onDone != null) onDone();
		}
		else if (_onFailed != null)
		{
			_onFailed(this);
		}
	}
}
