// Stand-in for Neptune's NpWebViewController: a desktop host has no web view. It records the URL it
// was asked to show (Url) and its state; no page loads, so no page event reaches the callbacks.
using System;
using System.Collections.Generic;

public static class NpWebViewController
{
	public delegate void WebViewDelegate(string webEvent);

	static bool initialized;

	/// <summary>The last URL the game asked to show.</summary>
	public static string Url { get; private set; }

	public static void WebViewInit()
	{
		initialized = true;
	}

	public static bool IsInitialized()
	{
		return initialized;
	}

	public static void WebViewDestory()
	{
		initialized = false;
	}

	public static void OpenWebView(string url, Dictionary<string, string> header, string postData = null, WebViewDelegate callback = null)
	{
		Url = url;
	}

	public static void OpenWebViewActivity(string url, string successUrl, int marginY, Action<string> onComplete)
	{
		Url = url;
	}

	public static void CloseWebView()
	{
		Url = null;
	}

	public static void ReLoadWebView()
	{
		// No page is loaded, so there is nothing to load again.
	}

	public static void RemoveAllChache()
	{
		// No page is loaded, so nothing is cached.
	}

	public static void UpdateCheck()
	{
		// No page runs, so no event waits to be handed on.
	}

	public static void SetExternalBrowserUrl(List<string> urls)
	{
		// No page runs, so no link is followed.
	}

	public static void WebViewRectSize(float x, float y, float width, float height)
	{
		// Nothing is drawn.
	}

	public static void SetBackgroundColor(float r, float g, float b, float a)
	{
		// Nothing is drawn.
	}

	public static void IsBoundWebView(bool bounce)
	{
		// Nothing is drawn.
	}

	public static void IsScrollWebView(bool scroll)
	{
		// Nothing is drawn.
	}

	public static void IsHiddenWebView(bool hidden)
	{
		// Nothing is drawn.
	}
}
