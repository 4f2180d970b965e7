// Stands in for the game's HTTP API server, PubSub server and asset/web host (JSON documents → MessagePack).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;
using MessagePack.Resolvers;

namespace GameServer
{
    public class StandInServer
    {
        public static string DefaultDataDir => Path.Combine(AppContext.BaseDirectory, "data");
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        static readonly string[] Blobs = { ".mp3", ".ogg", ".wav", ".mp4", ".unity3d", ".assetbundle" };
        readonly string dataDir;
        readonly HttpListener listener = new HttpListener();
        readonly List<string> log = new List<string>();
        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";
        public IReadOnlyList<string> Log { get { lock (log) return log.ToArray(); } }

        public StandInServer(string dataDir, int port = 18080)
        {
            this.dataDir = dataDir ?? DefaultDataDir;
            Port = port == 0 ? FreePort() : port;
            listener.Prefixes.Add(BaseUrl);
        }

        public static int FreePort() { var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return port; }

        public void Start()
        {
            listener.Start();
            Task.Run(async () => {
                while (listener.IsListening) {
                    HttpListenerContext c;
                    try { c = await listener.GetContextAsync(); } catch { break; }
                    _ = Task.Run(() => Handle(c));
                }
            });
        }

        public void Stop() { if (listener.IsListening) listener.Stop(); listener.Close(); }

        void Handle(HttpListenerContext c)
        {
            var rq = c.Request;
            var path = Uri.UnescapeDataString(rq.Url.AbsolutePath.Trim('/'));
            var form = rq.HasEntityBody ? ReadForm(rq) : new List<KeyValuePair<string, string>>();
            var line = rq.HttpMethod + " /" + path + " " + string.Join("&", form.Select(f => f.Key + "=" + f.Value));
            lock (log) log.Add(line);
            Console.Error.WriteLine("[server] " + line);
            string type = "application/x-msgpack";
            byte[] body;
            try {
                var doc = Document(path);
                if (doc == null && path.StartsWith("api/")) doc = Document(path = path.Substring(4));
                var ext = Path.GetExtension(path).ToLowerInvariant();
                if (path.StartsWith("sub/")) { Thread.Sleep(500); body = Pack(Document("sub") ?? Errors(path)); }
                else if (doc != null) body = Pack(doc);
                else if (path.Length > 0 && File.Exists(Path.Combine(dataDir, path))) { body = File.ReadAllBytes(Path.Combine(dataDir, path)); type = "application/octet-stream"; }
                else if (ext == ".png" || ext == ".jpg") { body = Png; type = "image/png"; }
                else if (Blobs.Contains(ext) || path.StartsWith("asset_bundle/") || path.StartsWith("android")) { body = new byte[0]; type = "application/octet-stream"; }
                else if (rq.HttpMethod == "GET") { body = Encoding.UTF8.GetBytes("<html><body></body></html>"); type = "text/html"; }
                else body = Pack(Errors(path));
            } catch (Exception e) {
                Console.Error.WriteLine("[server] " + e);
                body = Pack(Errors(path + ": " + e.Message));
            }
            try {
                c.Response.ContentType = type;
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            } catch (Exception) { }
        }

        static Dictionary<string, object> Errors(string path) =>
            new Dictionary<string, object> { { "_errors", new object[] { "no document for " + path } } };

        Dictionary<string, object> Document(string path)
        {
            var file = Path.Combine(dataDir, path + ".json");
            if (path.Length == 0 || path.Contains("..") || !File.Exists(file)) return null;
            var text = File.ReadAllText(file).Replace("{base_url}", BaseUrl); // web page URLs in replies point here
            // {now+3600}, {now-60}: a time relative to now, as the client's Data.ToDateTime parses it
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\{now([+-]\d+)?\}", m => DateTime.Now.AddSeconds(m.Groups[1].Success ? long.Parse(m.Groups[1].Value) : 0).ToString("yyyy-MM-dd HH:mm:ss"));
            using var json = JsonDocument.Parse(text);
            return Plain(json.RootElement) as Dictionary<string, object>;
        }

        static object Plain(JsonElement e)
        {
            switch (e.ValueKind) {
            case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
            case JsonValueKind.Array: return e.EnumerateArray().Select(Plain).ToArray();
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
            }
        }

        static byte[] Pack(Dictionary<string, object> doc)
        {
            var o = ContractlessStandardResolver.Options;
            // user_slimes の改ざんチェック: ModelLoader.VerifyChecksum と同じ計算 (文書が値を持つときはそれを送る)
            if (doc.TryGetValue("_reloads", out var r) && r is Dictionary<string, object> reloads && reloads.TryGetValue("user_slimes", out var us) && !doc.ContainsKey("user_slimes_checksum")) {
                using var md5 = MD5.Create();
                var v = Hex(md5.ComputeHash(MessagePackSerializer.Serialize<object>(us, o)));
                doc["user_slimes_checksum"] = Hex(md5.ComputeHash(Encoding.UTF8.GetBytes("<CHECKSUM_SALT>" + v))).Substring(0, 5);
            }
            return MessagePackSerializer.Serialize<object>(doc, o);
        }

        static string Hex(byte[] b) => Convert.ToHexString(b).ToLowerInvariant();

        static List<KeyValuePair<string, string>> ReadForm(HttpListenerRequest rq)
        {
            string text;
            using (var sr = new StreamReader(rq.InputStream, Encoding.UTF8)) text = sr.ReadToEnd();
            var ct = rq.ContentType ?? "";
            var res = new List<KeyValuePair<string, string>>();
            var bi = ct.IndexOf("boundary=");
            if (bi >= 0) {
                var b = "--" + ct.Substring(bi + 9).Trim('"');
                foreach (var part in text.Split(b).Skip(1)) {
                    var sep = part.IndexOf("\r\n\r\n");
                    var m = System.Text.RegularExpressions.Regex.Match(part, "name=\"?([^\";\r\n]+)");
                    if (sep >= 0 && m.Success) res.Add(new KeyValuePair<string, string>(m.Groups[1].Value, part.Substring(sep + 4).TrimEnd('\r', '\n')));
                }
            } else foreach (var kv in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
                var i = kv.IndexOf('=');
                string D(string s) => WebUtility.UrlDecode(s);
                res.Add(new KeyValuePair<string, string>(D(i < 0 ? kv : kv.Substring(0, i)), i < 0 ? "" : D(kv.Substring(i + 1))));
            }
            return res;
        }
    }
}
