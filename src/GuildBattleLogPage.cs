/*
 * Shows one page of a guild battle's logs in a scrolling table and lets the footer pager fetch
 * other pages. BeforeInit fetches page 1 and caches it in param["pager"], and makes no request
 * when a pager is already there; Init then draws from that cached pager. Each page change goes
 * through Request, whose callback rebuilds the table, so UpdateTable is the one path that clears
 * old rows, adds new ones and refreshes the footer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleLogPage : GuildBasePage
{

	public const int MAX_ITEM = 10;

	[SerializeField] private UITable table;
	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private GameObject battleLogItemCtrl;
	[SerializeField] private PagerFooterAnchor pagerFooterAnchor;

	private int guildBattleId;

	public override IEnumerator BeforeInit(Hashtable param)
	{
		// A pager already in param means the data came with the page, so no request is made and
		// guildBattleId is left for Init to set.
		if (param["pager"] != null)
		{
			yield return true;
			yield break;
		}

		this.guildBattleId = (int)param["guildBattleId"];

		var coroutine = GuildBattlesApi.Logs(this.guildBattleId, 1, MAX_ITEM);
		yield return coroutine.Wait;
		var returnData = coroutine.Value as Data;

		if (ApiCommon.HasError(returnData))
		{
			yield return false;
			yield break;
		}
		param["pager"] = returnData["logs"].As<Pager<GuildBattleLog>>();
		yield return true;
	}


	public override IEnumerator Init(Hashtable param)
	{
		yield return StartCoroutine(base.Init(param));


		// Set here as well because BeforeInit returns early without it when a pager was supplied,
		// and Request needs it for later pages.
		this.guildBattleId = (int)param["guildBattleId"];
		var pager = (Pager<GuildBattleLog>)param["pager"];

		UpdateTable(pager);

	}

	private void UpdateTable(Pager<GuildBattleLog> pager)
	{
		// テーブルの一つ一つをループして表示されてるボタン(子オブジェクト)を削除する
		foreach (var child in table.GetChildList())
		{
			if (child.GetComponent<BattleLogItemCtrl>() != null)
			{
				// Only children carrying a BattleLogItemCtrl are removed; they are hidden as well
				// as destroyed so they stop showing at once.
				child.gameObject.SetActive(false);
				NGUITools.Destroy(child.gameObject);
			}
		}

		var index = 0;
		foreach (var log in pager.List)
		{
			var childGo = NGUITools.AddChild(table.gameObject, this.battleLogItemCtrl);
			childGo.name = string.Format("log_{0:000}", index++);
			var ctrl = childGo.GetComponent<BattleLogItemCtrl>();
			ctrl.Init(log, this.table, BattleLogItemCtrl.TYPE.PastLogs);
		}

		UpdatePager(pager.CurrentPage, pager.TotalPages);

		// ログを表示させるテーブルの更新と配置
		table.Reposition();
		scrollView.ResetPosition();
	}

	private void UpdatePager(int currentPageNum, int totalPageNum)
	{
		// The footer calls back with the chosen page number, which goes straight into Request.
		this.pagerFooterAnchor.Show(currentPageNum, totalPageNum, (page) =>
		{
			Request(page);
		});
	}

	private void Request(int page)
	{
		GuildBattlesApi.Logs(guildBattleId, page, MAX_ITEM, (data) =>
		{
			var pager = data["logs"].As<Pager<GuildBattleLog>>();
			UpdateTable(pager);
			return null;
		});
	}

}
