/*
 * Lists every member of the joined guild except the leader, using the master-change display type,
 * sorted by a chosen order. Init runs the base setup and then shows the members in
 * attack-plus-defence descending order. Each picker choice clears the table and rebuilds one row
 * per non-leader member.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ChangeGuildMasterPage : GuildBasePage
{
	private bool initialized = false;
	public UIScrollView scrollView;
	
	public GameObject ListItemMemberCtrlPrefab;
	
	public UITable MainTable;
	
	private int OrderIdx = 0;
	public UIButton UserOrderButton;
	public UILabel UserOrderLabel;

	public UITable ItemTable;
	
	public override IEnumerator Init (Hashtable param = null)
	{
		yield return StartCoroutine(base.Init (param));
		
		DispView(GuildUserSortOrder.ORDER.AtkDfnSumDesc);
	}
	
	private void DispView (GuildUserSortOrder.ORDER sortOrder)
	{
		// Clears the rows from the previous sort; the loop ends only when each destroy lowers the
		// child count.
		while (ItemTable.gameObject.transform.childCount > 0)
		{
			Debug.Log("ItemTable.children.Count:" + ItemTable.GetChildList().Count);
			NGUITools.Destroy (ItemTable.gameObject.transform.GetChild(0).gameObject);
		}
		
		//自分以外のリストを作成
		List<GuildUser> members = GuildUserSortOrder.SortGuildUsers(User.Me.JoinedGuild().GuildUsers.Where(a => !a.Leader).ToList(), sortOrder);
		
		int idx = 0;
		foreach (GuildUser guildUser in members) {
			GameObject obj = NGUITools.AddChild(ItemTable.gameObject, ListItemMemberCtrlPrefab);
			obj.GetComponent<ListItemMemberCtrl>().Init(guildUser, User.Me.IsJoinLocked(), ListItemMemberCtrl.DISPLAY_TYPE.MasterChangeList);
			// Zero-padded names such as member_item000 and member_item001 keep name order equal to
			// sort order.
			obj.name = string.Format("member_item{0:000}", idx);
			
			idx ++;
		}
		
		ItemTable.Reposition();
		MainTable.Reposition();
		
		scrollView.ResetPosition();
	}

	public void OnClickUserPicker()
	{
		var currInstance = this;

		var itemList = GuildUserSortOrder.SortOrders.Select(a => a.label).ToArray();
		Picker picker = new Picker();
		picker.show(itemList, delegate(long idx) {
			UserOrderLabel.text = itemList[idx];
			
			// Maps the picker position to ORDER by its place in Enum.GetValues, so SortOrders must
			// list its labels in the enum's declaration order.
			currInstance.DispView((GuildUserSortOrder.ORDER)System.Enum.GetValues(typeof(GuildUserSortOrder.ORDER)).GetValue(idx));
		});
	}

	public void OnClickGuildTopButton()
	{
		WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/GuildPage");
	}
}
