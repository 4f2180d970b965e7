/*
 * Lists pending guild join requests, one ListItemMemberCtrl row per request, with a pager footer.
 * Init shows a Pager passed in param or fetches page 1. Every page fetch rebuilds the whole table.
 * When a row reports back through ResetPage, that row is removed, and once no rows remain page 1
 * is fetched again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RequestsPage : GuildBasePage {
	[SerializeField]
	private UITable table;
	
	[SerializeField]
	private UIScrollView scrollView;
	
	[SerializeField]
	private GameObject listItemMemberCtrlPrefab;
	
	[SerializeField]
	private PagerFooterAnchor pagerFooterAnchor;
	
	public override IEnumerator Init (Hashtable param) {
		if (param["pager"] != null) {
			var pager = (Pager<GuildUserRequest>) param["pager"];
			UpdateTable(pager);
		} else {
			Request(1);
		}
		
		return base.Init(param);
	}
	
	private void UpdateTable (Pager<GuildUserRequest> pager) {
		// Only children carrying ListItemMemberCtrl are removed. Each row is deactivated first, so
		// it vanishes at once, because Unity destroys objects only at the end of the frame.
		foreach (var tform in table.GetChildList()) {
			var ctrl = tform.GetComponent<ListItemMemberCtrl>();
			if (ctrl != null) {
				tform.gameObject.SetActive(false);
				NGUITools.Destroy(tform.gameObject);
			}
		}
		var i = 0;
		foreach (var request in pager.List) {
			var obj = NGUITools.AddChild(table.gameObject, listItemMemberCtrlPrefab);
			// Rows are named request_000, request_001 and so on, in list order.
			obj.name = string.Format("request_{0:000}", i++);
			var ctrl = obj.GetComponent<ListItemMemberCtrl>();
			var isLock = User.Me.IsJoinLocked();
			ctrl.Init(request.User.GuildUser, isLock, ListItemMemberCtrl.DISPLAY_TYPE.Requests, ResetPage);
		}
		// Picking a page in the footer fetches that page, which rebuilds the table through
		// UpdateTable.
		UpdatePager(pager.CurrentPage, pager.TotalPages);
		table.Reposition();
		scrollView.ResetPosition();
	}
	
	private void UpdatePager (int currentPageNum, int totalPageNum) {
		pagerFooterAnchor.Show(currentPageNum, totalPageNum, page => {
			Request(page);
		});
	}
	
	private void Request (int page) {
		MyGuildsApi.Requests (page, data => {
			var pager = data["requests"].As<Pager<GuildUserRequest>>();
			UpdateTable(pager);
			return null;
		});
	}
	
	private void ResetPage (ListItemMemberCtrl ctrl) {
		int i = 0;
		foreach (var tform in table.GetChildList()) {
			var infomation = tform.GetComponent<ListItemMemberCtrl>();
			if (infomation != null) {
				if(ctrl == infomation) { 
					tform.gameObject.SetActive(false);
					NGUITools.Destroy(tform.gameObject);
				} else {
					i++;
				}
			}
		}
		// i counts the rows that remain; e.g. removing the only row leaves 0, which reloads page 1
		// and its updated pager.
		if (i > 0) {
			table.Reposition();
			scrollView.ResetPosition();
		} else {
			Request(1);
		}
	}
}
