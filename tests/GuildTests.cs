using System.Linq;
using UnityEngine;

public class GuildTests : PlayerTest
{
	static Alert Dialog() { return GameObject.Find("UIDialog2DCamera").transform.Find("30_DialogPanel").GetComponent<Alert>(); }
	static void Press(UIButton b) { EventDelegate.Execute(b.onClick); GamePlayer.Settle(); }
	static T Live<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	static string[] MemberRows() { return Object.FindObjectsOfType<ListItemMemberCtrl>().OrderBy(m => m.name).Select(m => m.name + ":" + m.GuildUser.Label).ToArray(); }

	[Fact]
	public void J21_GuildPageShowsMembers()
	{
		var w = new System.IO.StreamWriter("/tmp/run-guild/terr.txt") { AutoFlush = true }; System.Console.SetError(w);
		LogIn();
		int from = GamePlayer.Server.Log.Count;
		var o = Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage ChangeTabMember");
		o += string.Join(",", MemberRows()) + "\n";
		for (int i = 0; i < 5; i++) { Run("tap GuildPage OnClickUserSearchOrder", "tap PickerPopup ButtonPush " + i); o += string.Join(",", MemberRows()) + "\n"; }
		System.IO.File.WriteAllText("/tmp/run-guild/t.txt", o + string.Join("\n", Requests(from)) + "\n" + GamePlayer.Show());
		Assert.True(Requested("guilds/show", from));
	}
}
