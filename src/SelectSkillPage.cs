/*
 * Lists the skills that can be added to one line of a deck and adds the one the user picks. Init
 * reads the skills, deck, line, tab and return page from the page parameters, builds an icon atlas
 * for those skills, and creates one list item per skill. Tab clicks run changeTab, which shows or
 * hides the existing items rather than rebuilding them. Picking an item calls SelectSkill, which
 * checks the remaining cost, asks the server to add the skill and then returns to the previous
 * page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SelectSkillPage : BasePage {
	/// <summary>
	/// The tab whose filter is currently applied; OnClickTabButton compares against it so that
	/// clicking the active tab does nothing.
	/// </summary>
	private SkillKindTabCtrl.TAB_KIND tabKind;
	// 表示されているスキルタブ
	private UserDeckSkillCtrl.TAB tab;
	// 選択可能なスキルリスト
	// 選択可能なスキルが後ろについている全てのレアリティのスキルを取得しているため、その後ろにつけるのが選択可能ならUserCardSkill,不可能ならnull
	private Dictionary<Skill, List<UserCardSkill>> selectableSkills;

	public TabCtrl tabCtrl;
	public GameObject frontTabs;
	public GameObject backTabs;
	public UILabel noSkillLabel;
	public UISprite noSkillLabelbg;
	public UILabel SkillCostLabel;
	public CostUpButtonCtrl CostUpButtonCtrl;

	public UITable Table;
	public List<ListItemSkillCtrl> ListItemSkills;

	public UserDeck UserDeck;

	public Skill selectedSkill;

	[SerializeField]
	private List<SkillKindTabCtrl> skillCategoryTabCtrls = new List<SkillKindTabCtrl>();

	/// <summary>
	/// Computed once in Init as the maximum skill cost minus the cost already used on this line;
	/// SelectSkill checks each pick against it.
	/// </summary>
	private int RemainCost;
	/// <summary>
	/// Page path read from the parameters; SelectSkill navigates back to it after a skill is added.
	/// </summary>
	private string beforePage;
	
	// スキルのカテゴリー
	private UserDeckSkill.LINE line = UserDeckSkill.LINE.Front;

	private UIAtlas skillAtlas;
	/// <summary>
	/// Callback for CreateAtlas; Init waits for that coroutine to finish, so the list items created
	/// afterwards receive the filled atlas.
	/// </summary>
	void OnCreateSkillAtlas(UIAtlas atlas) {
		skillAtlas = atlas;
	}
	
	// ページ初期化メソッド、ページ遷移時に実行される
	public override IEnumerator Init(Hashtable param=null)
	{
		yield return StartCoroutine(base.Init(param));

		selectableSkills = (Dictionary<Skill, List<UserCardSkill>>)param["selectableSkills"];
		beforePage = (string)param["beforePage"];
		// 選択中のDeckがほしい
		this.UserDeck = (UserDeck)param["userDeck"];
		// どっちのスキルか
		line = (UserDeckSkill.LINE)(int)param["line"];
		// Both line and skill_tab are stored as boxed ints, so they are unboxed to int before the
		// enum conversion; each key must be present and hold an int.
		tab = (UserDeckSkillCtrl.TAB)(int)param["skill_tab"];
		// SelectSkillPageで使うスキルのアトラスを生成
		yield return StartCoroutine(ImageDownloadManager.Instance.CreateAtlas(selectableSkills.Keys.ToList(), ICON_PING_TYPE.Small, onCreateAtlas: OnCreateSkillAtlas));

		// 上のコストを表示する
		if (User.Me.UpCost > 0) {
			// The cost-up button shows the user's unallocated points and is hidden when there are
			// none.
			CostUpButtonCtrl.Init(User.Me.UpCost);
		} else {
			CostUpButtonCtrl.Hide();
		}
		// タブのクリック処理を設定
		foreach (SkillKindTabCtrl ctrl in this.skillCategoryTabCtrls) {
			ctrl.OnClickAction = OnClickTabButton;
		}

		// コスト表示
		SkillCostLabel.text = this.UserDeck.SkillCostSum(line).ToString() + "/" + User.Me.MaxSkillCost.ToString();
		// Each number is padded to three characters, so a sum of 5 with a maximum of 80 shows as "
		// 5/ 80".
		SkillCostLabel.text = string.Format("{0,3}", this.UserDeck.SkillCostSum(line).ToString()) + "/" + string.Format("{0,3}", User.Me.MaxSkillCost.ToString());

		// With a maximum of 100 and 70 already used, RemainCost is 30.
		RemainCost = User.Me.MaxSkillCost - this.UserDeck.SkillCostSum(line);

		// フロントスキルかバックスキルで表示モードを変える
		frontTabs.SetActive(line == UserDeckSkill.LINE.Front);
		backTabs.SetActive(line == UserDeckSkill.LINE.Back);
		// Each line starts on its own All tab, which shows every item.
		tabKind = (line == UserDeckSkill.LINE.Back) ? SkillKindTabCtrl.TAB_KIND.BackAll : SkillKindTabCtrl.TAB_KIND.FrontAll;

		int i = 0;
		foreach (Skill skill in selectableSkills.Keys) {
			GameObject listItemSkill = NGUITools.AddChild(this.Table.gameObject, ResourceUtil.LoadPrefab("Prefab/SelectSkill/ListItemSkillCtrl"));
			// The two-character names (" 1" … " 9", "10") also sort in numeric order when compared
			// as strings, up to 99 items.
			listItemSkill.name = string.Format("{0,2}", ++i);
			ListItemSkillCtrl listItemSkillCtrl = listItemSkill.GetComponent<ListItemSkillCtrl>();
			// SelectSkill is passed as the item's select callback, along with the list of that
			// skill's other rarities from the dictionary.
			listItemSkillCtrl.Init(skill, selectableSkills[skill], ListItemSkillCtrl.BUTTON_TYPE.Select, SelectSkill, skillAtlas, null, null);
			this.ListItemSkills.Add(listItemSkillCtrl);
		}
		this.Table.Reposition();
		// The table is built with every item active; changeTab then applies the first tab's
		// filter.
		changeTab(tabKind);
	}

	public void OnClickTabButton(SkillKindTabCtrl.TAB_KIND tabKind) {
		// タブを切替
		if (this.tabKind == tabKind)
			return;

		changeTab(tabKind);
	}

	/// <summary>
	/// The field is set first because toggleTableSkills reads this.tabKind. Reposition runs last so
	/// that hidden items leave no gaps.
	/// </summary>
	private void changeTab(SkillKindTabCtrl.TAB_KIND tabKind) {
		this.tabKind = tabKind;
		// tabの表示を切り替える
		tabCtrl.setSelectTab((int)tabKind);
		// skill表示を作り直す
		toggleTableSkills();
		// table の場所を再設定
		Table.Reposition();
	}

	/// <summary>
	/// An item is shown when the tab is an All tab or the skill's flag matches the tab. Each
	/// Reactive tab accepts both general reactive skills and skills reactive on that line. The
	/// visible items are counted so that the "no skills" label and its background appear only when
	/// the count is zero.
	/// </summary>
	private void toggleTableSkills() {
		int skillCount = 0;
		foreach (ListItemSkillCtrl listItemSkillCtrl in this.ListItemSkills) {
			if (tabKind == SkillKindTabCtrl.TAB_KIND.FrontAll ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.Assault && listItemSkillCtrl.Skill.IsAssault) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.Magic && listItemSkillCtrl.Skill.IsMagic) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.Heal && listItemSkillCtrl.Skill.IsHeal) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.FrontReactive && listItemSkillCtrl.Skill.IsReactive) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.FrontReactive && listItemSkillCtrl.Skill.IsFrontReactive) ||

					(tabKind == SkillKindTabCtrl.TAB_KIND.BackAll) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.Backup && listItemSkillCtrl.Skill.IsBackup) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.Shoot && listItemSkillCtrl.Skill.IsShoot) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.Yell && listItemSkillCtrl.Skill.IsYell) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.BackReactive && listItemSkillCtrl.Skill.IsReactive) ||
					(tabKind == SkillKindTabCtrl.TAB_KIND.BackReactive && listItemSkillCtrl.Skill.IsBackReactive)
					) {
				listItemSkillCtrl.gameObject.SetActive(true);
				skillCount++;
			} else {
				listItemSkillCtrl.gameObject.SetActive(false);
			}
		}
		// スキルがないときはラベルをつける
		this.noSkillLabel.enabled = skillCount == 0;
		this.noSkillLabelbg.enabled = this.noSkillLabel.enabled;
	}

	public void SelectSkill(Skill skill) {
		// A skill costing exactly the remaining amount is accepted; with RemainCost 30, a cost of
		// 35 shows the alert and nothing is sent.
		if (skill.Cost > RemainCost) {
			WhDialogManager.Instance.ShowAlertDialog("コストが足りません。", null);
			return;
		}
		// The navigation runs only in the server's success callback, so the deck page reloads
		// (forced refresh) after the skill is stored. viewSkillTab opens the front or back skill
		// tab that matches the line just edited.
		DeckSkillsApi.Add(this.UserDeck.No, skill.Id, (int)line, delegate(Data data) {
			Hashtable param = new Hashtable();
			param.Add("tabDeckNo", UserDeck.No);
			param.Add("deckState", DeckPage.DECK_STATE.Skill);
			param.Add("tab", this.tab);
			param["viewSkillTab"] = (line == UserDeckSkill.LINE.Back) ? UserDeckSkillCtrl.TAB.SkillBack : UserDeckSkillCtrl.TAB.SkillFront;
			PageManager.Instance.Go(beforePage, PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, false);
			return null;
		});
	}

	/// <summary>
	/// Leaves without adding anything, by going back through the page stack.
	/// </summary>
	public void Hide() {
		PageManager.Instance.Back(PageManager.ANIME.Black);
	}
}
