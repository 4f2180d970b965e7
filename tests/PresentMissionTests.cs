using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class PresentMissionTests : PlayerTest
{
	[Fact]
	public void Probe()
	{
		var err = new System.IO.StreamWriter("/tmp/run-scout/probe-err.txt") { AutoFlush = true };
		Console.SetError(err);
		LogIn();
		var o = "";
		o += Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickPresent", "tap PresentPage ChangeTabNormalSphere", "tap PresentPage OnClickAcceptAllPresentButton", "show");
		var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "empty-data");
		System.IO.Directory.CreateDirectory(dir);
		int port = GamePlayer.Server.Port; GamePlayer.Server.Stop(); GamePlayer.Server = new GameServer.StandInServer(dir, port); GamePlayer.Server.Start();
		o += Run("tap PresentPage OnClickAcceptAllPresentButton", "show");
		System.IO.File.WriteAllText("/tmp/run-scout/probe.txt", o + "\n" + string.Join("\n", Requests()));
	}
}
