using System;
using System.IO;
using UnityEngine;

public class PowerupTests : PlayerTest
{
	[Fact]
	public void Scratch()
	{
		var err = new StreamWriter("/tmp/run-powerup/scratch-err.txt") { AutoFlush = true };
		Console.SetError(err);
		LogIn();
		PageManager.Instance.GoScene("01_Home", "Prefab/Page/PowerupTopPage");
		GamePlayer.Settle();
		var o = new System.Text.StringBuilder();
		foreach (var l in (Environment.GetEnvironmentVariable("SCRATCH") ?? "").Split('|', System.StringSplitOptions.RemoveEmptyEntries)) o.Append("> " + l + "\n" + Run(l));
		File.WriteAllText("/tmp/run-powerup/scratch.txt", o + "\n" + GamePlayer.Show() + "\n" + string.Join("\n", Requests()));
	}
}
