// J04, J05, J19, J29: home field, boss battle, login bonus, event panels.
using System.Collections;
using System.Linq;
using UnityEngine;

public class HomeTests : PlayerTest
{
	static void Log(string s) { System.IO.File.AppendAllText("/tmp/home-work/log.txt", s + "\n"); }
	[Fact]
	public void Scratch_Boss()
	{
		LogIn();
		PageManager.Instance.GoScene("HomeBossSelect", "Prefab/Page/HomeBossSelectPage", new Hashtable());
		GamePlayer.Settle();
		Log(GamePlayer.Show());
		Run("tap HomeBossSelectPage OnClickSearchBoss");
		Run("wait 300", "tap HomeBossPage OnTap", "wait 200", "tap HomeBossPage OnAttackEffectHit 0", "tap HomeBossPage OnAttackEffectHit 4", "wait 200", "tap HomeBeastCtrl OnDefeatEnd", "wait 300");
		Log(GamePlayer.Show());
		Log(Run("tap HomeBossPage OnTap"));
		Log(GamePlayer.Show());
		Log(string.Join("\n", Requests()));
	}
}
