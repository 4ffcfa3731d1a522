// Stand-in for Neptune's NpWWWPlus: one HTTP request to the settings' server (see NpSettings),
// sent for real with HttpClient. send() is a coroutine for the engine's frame loop; it ends when the
// answer or the failure is in, and then isDone, error and text hold it (error null on success; isTimeOut
// when the time that SetTimeouts gives ran out).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class NpWWWPlus
{
	static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

	readonly string url;
	readonly HttpContent content;
	readonly Dictionary<string, string> headers = new Dictionary<string, string>();
	TimeSpan timeout = TimeSpan.FromSeconds(60);

	public bool isDone { get; private set; }
	public string error { get; private set; }
	public string text { get; private set; }
	/// <summary>True when the request ran out of its time (error then says so).</summary>
	public bool isTimeOut { get; private set; }

	public NpWWWPlus(string url, WWWForm form)
	{
		this.url = NpSettings.Url(url);
		if (form != null)
		{
			content = new ByteArrayContent(form.data ?? new byte[0]);
			foreach (KeyValuePair<string, string> header in form.headers)
			{
				if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
				else headers[header.Key] = header.Value;
			}
		}
	}

	/// <summary>A form post of the fields (values as invariant text), or a GET when fields is null.</summary>
	internal NpWWWPlus(string url, Dictionary<string, object> fields, Dictionary<string, string> headers)
	{
		this.url = NpSettings.Url(url);
		if (fields != null)
		{
			List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
			foreach (KeyValuePair<string, object> field in fields)
			{
				pairs.Add(new KeyValuePair<string, string>(field.Key, Convert.ToString(field.Value, CultureInfo.InvariantCulture)));
			}
			content = new FormUrlEncodedContent(pairs);
		}
		foreach (KeyValuePair<string, string> header in headers) this.headers[header.Key] = header.Value;
	}

	/// <summary>Seconds allowed to connect, send and receive; the request as a whole gets their sum.</summary>
	public void SetTimeouts(float connectTimeout, float sendTimeout, float receiveTimeout)
	{
		float total = connectTimeout + sendTimeout + receiveTimeout;
		if (total > 0) timeout = TimeSpan.FromSeconds(total);
	}

	public void SetUseRequestVersion(int requestVersion)
	{
		// The device's old and new request paths are one HttpClient here: nothing to switch.
	}

	// As on a device, the answer is taken in on a later frame, never within the call that sends it (a reply
	// quick enough to be in at once would otherwise reach the callbacks before the caller has set its state).
	public IEnumerator send()
	{
		Task task = Run();
		do
		{
			yield return null;
		}
		while (!task.IsCompleted);
	}

	async Task Run()
	{
		try
		{
			using (CancellationTokenSource cancel = new CancellationTokenSource(timeout))
			using (HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url))
			{
				request.Content = content;
				foreach (KeyValuePair<string, string> header in headers) request.Headers.TryAddWithoutValidation(header.Key, header.Value);
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
				{
					text = await response.Content.ReadAsStringAsync(cancel.Token).ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
		}
		catch (OperationCanceledException)
		{
			error = "Request timeout";
			isTimeOut = true;
		}
		catch (HttpRequestException e)
		{
			error = e.Message;
		}
		finally
		{
			if (text == null) text = string.Empty;
			isDone = true;
		}
	}
}
