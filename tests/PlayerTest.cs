// The tests drive the game as the player does: the same bootstrap, the stand-in server in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class PlayerTest : IDisposable
{
	public const string SampleUserKey = "sample-user-key-0001";

	protected static readonly string TempDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected PlayerTest() : this(StandInServer.DefaultDataDir) { }

	// Another data folder: the default documents with some replaced, e.g. ("init/reload.json", text).
	protected PlayerTest(params (string path, string json)[] documents) : this(DataWith(documents)) { }

	// One port for the whole run, as one game process keeps its server (WhConst builds its web page URLs once).
	static readonly int Port = StandInServer.FreePort();

	PlayerTest(string dataDir) { GamePlayer.Start(dataDir, Path.Combine(TempDir, Guid.NewGuid().ToString("N")), Port); }

	protected static string DataWith((string path, string json)[] documents)
	{
		string dir = Path.Combine(TempDir, Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(StandInServer.DefaultDataDir, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, Path.GetRelativePath(StandInServer.DefaultDataDir, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
		foreach (var d in documents) File.WriteAllText(Path.Combine(dir, d.path), d.json);
		return dir;
	}

	// A sample document with a change, for a data variant: With("home/init.json", d => d["banners"] = ...).
	protected static string With(string path, Action<JsonNode> change)
	{
		JsonNode d = JsonNode.Parse(File.ReadAllText(Path.Combine(StandInServer.DefaultDataDir, path)));
		change(d);
		return d.ToJsonString(new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
	}

	// Sets a cell of the first row of a model table in a document's _reloads.
	protected static void Set(JsonNode d, string table, string column, JsonNode value)
	{
		JsonArray t = d["_reloads"][table].AsArray();
		t[1][t[0].AsArray().Select(c => (string)c).ToList().IndexOf(column)] = value;
	}

	// The alert shown last, and a dialog panel by name (30_DialogPanel, 60_AlertPanel).
	protected static Alert Shown() { return UnityEngine.Object.FindObjectsOfType<Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy); }
	protected static Alert Panel(string name) { return UnityEngine.GameObject.Find("UIDialog2DCamera").transform.Find(name).GetComponent<Alert>(); }

	public void Dispose() { GamePlayer.Stop(); }

	// The app started again on the run's port, on the given data, with the stored state of the given folder (by default the same).
	protected static void Restart(string dataDir, string persistentDir = null)
	{
		persistentDir = persistentDir ?? UnityEngine.Application.persistentDataPath;
		GamePlayer.Stop();
		GamePlayer.Start(dataDir, persistentDir, Port);
	}

	protected static string Run(params string[] lines)
	{
		string output = string.Concat(lines.Select(GamePlayer.Run));
		Assert.DoesNotContain("error: ", output);
		return output;
	}

	// The requests the server saw since the given count, by path.
	protected static List<string> Requests(int from = 0) { return GamePlayer.Server.Log.Skip(from).ToList(); }
	protected static bool Requested(string path, int from = 0) { return Requests(from).Any(l => l.Contains(" /" + path)); }

	// A user who has played before: the key is stored, so the title logs in and goes home.
	protected static void LogIn()
	{
		Setting.User.UserKey = SampleUserKey;
		Run("tap TitlePage NormalStart");
	}
}
