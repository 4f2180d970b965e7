using System;
using UnityEngine;
using Xunit.Abstractions;

public class GachaScratchTests : PlayerTest
{
	readonly ITestOutputHelper o;
	public GachaScratchTests(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Scratch()
	{
		var err = new System.IO.StringWriter(); Console.SetError(err);
		Setting.User.UserKey = SampleUserKey;
		Run("tap TitlePage NormalStart");
		PageManager.Instance.GoScene("01_Home", "Prefab/Page/GachaPage");
		GamePlayer.Settle();
		o.WriteLine(string.Join("\n", Requests()));
		o.WriteLine(Run("web gacha?gacha_id=1"));
		o.WriteLine(string.Join("\n", Requests()));
		o.WriteLine(Run("show"));
		o.WriteLine(Run("wait 100", "touch", "wait 400", "show", "touch", "wait 100"));
		o.WriteLine(Run("show"));
		o.WriteLine(string.Join("\n", Requests()));
		o.WriteLine(err.ToString());
	}
}
