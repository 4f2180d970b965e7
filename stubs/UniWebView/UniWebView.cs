// Stand-in for UniWebView: loads its URL over HTTP (nothing is drawn); DeliverMessage raises OnReceivedMessage as a "uniwebview://" link in the page would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) { top = aTop; left = aLeft; bottom = aBottom; right = aRight; }
}

public class UniWebViewMessage
{
	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
	public string path { get; private set; }
	public Dictionary<string, string> args { get; private set; }

	// "scheme://path?k=v&k2=v2"; without "://" the scheme is "uniwebview".
	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
		int s = rawMessage.IndexOf("://", StringComparison.Ordinal);
		scheme = s < 0 ? "uniwebview" : rawMessage.Substring(0, s);
		var rest = s < 0 ? rawMessage : rawMessage.Substring(s + 3);
		int q = rest.IndexOf('?');
		path = Uri.UnescapeDataString((q < 0 ? rest : rest.Substring(0, q)).TrimEnd('/'));
		args = new Dictionary<string, string>();
		if (q < 0) return;
		foreach (var pair in rest.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
			int e = pair.IndexOf('=');
			var key = Uri.UnescapeDataString((e < 0 ? pair : pair.Substring(0, e)).Replace('+', ' '));
			args[key] = e < 0 ? "" : Uri.UnescapeDataString(pair.Substring(e + 1).Replace('+', ' '));
		}
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

	public event LoadBeginDelegate OnLoadBegin;
	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;

	static readonly HttpClient http = new HttpClient { DefaultRequestHeaders = { ConnectionClose = true } };
	readonly List<string> history = new List<string>();

	public string url { get; set; }
	public UniWebViewEdgeInsets insets { get; set; } = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool visible { get; private set; }
	// The last page loaded (HTML text).
	public string content { get; private set; }

	public void Load() { Load(url); }

	public void Load(string aUrl)
	{
		url = aUrl;
		history.Add(aUrl);
		StartCoroutine(Fetch(aUrl));
	}

	public void Reload() { StartCoroutine(Fetch(url)); }

	public bool CanGoBack() { return history.Count > 1; }

	public void GoBack()
	{
		if (!CanGoBack()) return;
		history.RemoveAt(history.Count - 1);
		url = history[history.Count - 1];
		StartCoroutine(Fetch(url));
	}

	/// <summary>
	/// Show and Hide only set visible here; the real UniWebView shows or hides a native web view.
	/// </summary>
	public void Show() { visible = true; }

	public void Hide() { visible = false; }

	// What a link to rawUrl (e.g. "uniwebview://gacha?gacha_id=1") in the page would send.
	public void DeliverMessage(string rawUrl)
	{
		if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(rawUrl));
	}

	IEnumerator Fetch(string aUrl)
	{
		if (OnLoadBegin != null) OnLoadBegin(this, aUrl);
		System.Threading.Tasks.Task<string> task;
		try { task = http.GetStringAsync(aUrl); }
		catch (Exception e) { task = System.Threading.Tasks.Task.FromException<string>(e); }
		while (!((IAsyncResult)task).AsyncWaitHandle.WaitOne(1)) yield return null;
		bool ok = task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion;
		if (ok) content = task.Result;
		if (OnLoadComplete != null) OnLoadComplete(this, ok, ok ? null : task.Exception.GetBaseException().Message);
	}
}
