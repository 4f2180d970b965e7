using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
public class Tmp_profile2Debug : PlayerTest
{
	public Tmp_profile2Debug() : base(("home/init.json", File.ReadAllText("/tmp/run-profile2/data/home/init.json"))) { }
	[Fact]
	public void Seq()
	{
		LogIn();
		var c = Object.FindObjectOfType<HomeBannerCtrl>();
		var f = typeof(HomeBannerCtrl).GetField("currentBanner", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(c);
		var a = typeof(HomeBannerCtrl).GetField("isAnimating", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(c);
		var g = typeof(PageLinkUtil).GetField("_guardPageLinqDuplication", BindingFlags.NonPublic|BindingFlags.Static).GetValue(null);
		var w = new StringWriter(); var old = System.Console.Error; System.Console.SetError(w); Run("tap HomeBannerCtrl OnClickHomeBanner"); System.Console.SetError(old); File.WriteAllText("/tmp/profile2-dbg2.txt", w.ToString());
		File.WriteAllText("/tmp/profile2-dbg.txt", string.Join("\n", Requests().Skip(Requests().Count-3)) + GamePlayer.Show());
		Assert.Equal("x", (f == null) + " " + a + " " + g + " " + HomeBanner.SamplePublished());
	}
}
