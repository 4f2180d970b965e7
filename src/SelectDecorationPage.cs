/*
 * Lets the player pick a personal title or a guild trophy from a paged list and apply it through
 * the server. Init reads the decoration type, and every later switch branches on it: the title,
 * the total count, which collection is paged and which API call runs when a row is chosen. The
 * pager footer calls UpdatePage, which destroys the current rows and builds the rows for the
 * requested page. After a successful update, every row on the page refreshes its represented mark
 * and a dialog is shown; closing the dialog opens the profile page or the guild page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SelectDecorationPage : GuildBasePage
{
	public enum DECORATION_TYPE
	{
		UserTitle,
		GuildTrophy
	}

	/// <summary>
	/// Set once in Init from the page parameters and read by every switch below.
	/// </summary>
	private SelectDecorationPage.DECORATION_TYPE type;

	private static readonly int PAGE_MAX_ITEM = 10;

	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel countLabel;
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private UITable table;
	[SerializeField]
	private GameObject listItemDecorationCtrlPrefab;
	[SerializeField]
	private PagerFooterAnchor pagerFooterAnchor;

	private int totalCount;
	/// <summary>
	/// Holds only the rows of the page now shown, so that UpdatePage can destroy them and
	/// UpdateRepresents can refresh them.
	/// </summary>
	private List<ListItemDecorationCtrl> decorationCtrls = new List<ListItemDecorationCtrl>();

	public override IEnumerator Init(Hashtable param)
	{
		// The type must be set before the calls below, since each of them branches on it. A
		// missing key unboxes null and throws NullReferenceException.
		this.type = (SelectDecorationPage.DECORATION_TYPE)((int)param["decorationType"]);

		this.InitPageTitle();
		this.InitTotalCount();
		this.UpdatePage(0);

		yield return StartCoroutine(base.Init(param));
	}

	protected override BG_KIND GetBgKind()
	{
		switch (this.type)
		{
		case SelectDecorationPage.DECORATION_TYPE.UserTitle:
			return BG_KIND.Profile_Blur;
		case SelectDecorationPage.DECORATION_TYPE.GuildTrophy:
			return BG_KIND.Guild;
		default:
			return base.GetBgKind();
		}
	}

	private void InitPageTitle()
	{
		switch (this.type)
		{
		case SelectDecorationPage.DECORATION_TYPE.UserTitle:
			this.titleLabel.text = "個人勲章";
			break;
		case SelectDecorationPage.DECORATION_TYPE.GuildTrophy:
			this.titleLabel.text = "ギルド勲章";
			break;
		}
	}

	private void InitTotalCount()
	{
		switch (this.type)
		{
		case SelectDecorationPage.DECORATION_TYPE.UserTitle:
			this.totalCount = User.Me.UserTitles.Count;
			break;
		case SelectDecorationPage.DECORATION_TYPE.GuildTrophy:
			this.totalCount = User.Me.Guild.GuildTrophies.Count;
			break;
		}

		this.countLabel.text = this.totalCount.ToString();

		// Rounds up to whole pages: 25 items give 24 / 10 + 1 = 3 pages and 10 items give 1 page.
		// With 0 items, -1 / 10 truncates to 0, giving 1 page.
		int totalPage = (this.totalCount - 1) / SelectDecorationPage.PAGE_MAX_ITEM + 1;
		this.pagerFooterAnchor.Show(1, Math.Max(totalPage, 1), UpdatePage);
	}

	private void UpdatePage(int page)
	{
		// Old rows are destroyed before new ones are added; otherwise rows from earlier pages
		// would stay in the table.
		foreach (ListItemDecorationCtrl decorationCtrl in this.decorationCtrls)
		{
			NGUITools.Destroy(decorationCtrl.gameObject);
		}

		this.decorationCtrls.Clear();

		switch (this.type)
		{
		case SelectDecorationPage.DECORATION_TYPE.UserTitle:
			AddUserTitleItems(page);
			break;
		case SelectDecorationPage.DECORATION_TYPE.GuildTrophy:
			AddGuildTrophyItems(page);
			break;
		}

		// The table is repositioned after rows are added so they are laid out, and the scroll view
		// is reset so the new page starts at its top.
		this.table.Reposition();
		this.scrollView.ResetPosition();
	}

	private void AddUserTitleItems(int page)
	{
		// The index restarts on each page, so row names always run from decoration_000 upward.
		int index = 0;
		foreach (UserTitle ut in User.Me.UserTitles.Pagenation(page, SelectDecorationPage.PAGE_MAX_ITEM))
		{
			ListItemDecorationCtrl decoration = CreateItem(index++);
			decoration.Init(ut, () =>
			{
				this.UpdateUserTitle(ut);
			});
		}
	}

	private void AddGuildTrophyItems(int page)
	{
		int index = 0;
		foreach (GuildTrophy gt in User.Me.Guild.GuildTrophies.Pagenation(page, SelectDecorationPage.PAGE_MAX_ITEM))
		{
			ListItemDecorationCtrl decoration = CreateItem(index++);
			decoration.Init(gt, () =>
			{
				this.UpdateGuildTrophy(gt);
			});
		}
	}

	private ListItemDecorationCtrl CreateItem(int index)
	{
		GameObject obj = NGUITools.AddChild(this.table.gameObject, this.listItemDecorationCtrlPrefab);
		// The three-digit format pads the index, so index 7 gives "decoration_007".
		obj.name = string.Format("decoration_{0:000}", index);
		ListItemDecorationCtrl decorationCtrl = obj.GetComponent<ListItemDecorationCtrl>();
		decorationCtrls.Add(decorationCtrl);

		return decorationCtrl;
	}

	private void UpdateUserTitle(UserTitle userTitle)
	{
		MyApi.UpdateUserTitle(userTitle.Id, data =>
		{
			// Refreshes the represented mark on every row of the current page once the server
			// accepts the new title.
			this.UpdateRepresents();

			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("個人勲章を変更しました。", () =>
			{
				Hashtable ht = new Hashtable();
				ht["user_id"] = User.Me.Id;
				// Reopens the profile page for the player's own id with a forced refresh, so the
				// new title shows there.
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ProfilePage", ht, PageManager.REFRESH_TYPE.Force, false, true);
			});
			return null;
		}, null);
	}
	private void UpdateGuildTrophy(GuildTrophy guildTrophy)
	{
		MyGuildsApi.UpdateGuildTrophy(guildTrophy.Id, data =>
		{
			this.UpdateRepresents();

			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("ギルド勲章を変更しました。", () =>
			{
				// Reopens the guild page with a forced refresh and no parameters.
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GuildPage", null, PageManager.REFRESH_TYPE.Force, false, true);
			});
			return null;
		});
	}

	private void UpdateRepresents()
	{
		foreach (ListItemDecorationCtrl decorationCtrl in this.decorationCtrls)
		{
			decorationCtrl.UpdateRepresented();
		}
	}
}
