// Stands in for UnityEngine.WWW and WWWForm: real HTTP (and file://) requests in the background through one shared HttpClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<(string name, byte[] data, string file, string mime)> fields = new List<(string, byte[], string, string)>();
		readonly string boundary = "----form" + Guid.NewGuid().ToString("N");
		bool binary;
		public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			binary = true;
			fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", binary ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" } }; }
		}
		public byte[] data
		{
			get
			{
				if (!binary) return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.data)))));
				var m = new MemoryStream();
				Action<string> w = s => { byte[] b = Encoding.UTF8.GetBytes(s); m.Write(b, 0, b.Length); };
				foreach (var f in fields)
				{
					w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime : "") + "\r\n\r\n");
					m.Write(f.data, 0, f.data.Length);
					w("\r\n");
				}
				w("--" + boundary + "--\r\n");
				return m.ToArray();
			}
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60), DefaultRequestHeaders = { ConnectionClose = true } };
		static readonly System.Collections.Concurrent.ConcurrentDictionary<WWW, string> outstanding = new System.Collections.Concurrent.ConcurrentDictionary<WWW, string>();
		public static int pending { get { return outstanding.Count; } }
		public static ICollection<string> pendingUrls { get { return outstanding.Values; } } // the requests still out, by URL
		public static Action<string> requestStarted; // the player's hook: each request's URL as it starts
		volatile bool done;
		readonly int frame = Time.frameCount; // as in Unity, a request is never done in the frame that starts it
		byte[] m_bytes;
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();
		AssetBundle bundle;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, headers?.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value?.ToString())) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			outstanding[this] = url;
			requestStarted?.Invoke(url);
			Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://"))
					{
						string path = new Uri(url).LocalPath;
						if (File.Exists(path)) m_bytes = File.ReadAllBytes(path); else m_error = "Couldn't open file " + path;
						return;
					}
					var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null) req.Content = new ByteArrayContent(postData);
					string type = "application/x-www-form-urlencoded";
					foreach (var h in headers ?? new Dictionary<string, string>())
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) type = h.Value;
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", type);
					using (HttpResponseMessage res = await http.SendAsync(req))
					{
						m_bytes = await res.Content.ReadAsByteArrayAsync();
						var hs = new Dictionary<string, string> { { "STATUS", "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase } };
						foreach (var h in res.Headers.Concat(res.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						m_headers = hs;
						if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				catch (Exception e) { m_error = e is TaskCanceledException ? "Request timeout" : e.Message; }
				finally { done = true; outstanding.TryRemove(this, out _); }
			});
		}

		public string url { get; private set; }
		public bool isDone { get { return done && Time.frameCount > frame; } }
		/// <summary>
		/// progress and uploadProgress jump straight from 0 to 1 when the request is done, while
		/// Unity also reports fractions in between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone && m_bytes != null ? m_bytes : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? m_headers : new Dictionary<string, string>(); } }
		/// <summary>
		/// The downloaded bytes are not decoded: texture and the audio clips are always new, empty
		/// objects, unlike Unity, which builds them from the data.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public AudioClip audioClip { get { return GetAudioClip(false); } }
		public AudioClip GetAudioClip(bool threeD) { return new AudioClip(); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return new AudioClip(); }
		/// <summary>
		/// The bundle only carries a name, taken from the URL's file name, and holds no assets,
		/// unlike Unity, which loads the bundle from the downloaded data.
		/// </summary>
		public AssetBundle assetBundle { get { return bundle ?? (bundle = isDone && m_error == null ? new AssetBundle { name = Path.GetFileNameWithoutExtension(url) } : null); } }
		/// <summary>
		/// Dispose does nothing here, so the background request keeps running, whereas Unity's
		/// Dispose releases the request.
		/// </summary>
		public void Dispose() { }

		/// <summary>
		/// version is ignored and an ordinary request is made each time, where Unity would serve a
		/// copy of that version it has already cached.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
