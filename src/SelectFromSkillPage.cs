/*
 * Lists the skills of the deck's cards that are not yet assigned, so the player can pick one and
 * then choose a unit that has it. Init reads the deck and context from its parameters, builds an
 * icon atlas, adds one row per skill and applies the current filter and order. Choosing a skill,
 * or a heart through OnSelectHeart, narrows the remaining cards or beasts and opens the matching
 * grid page. The search popup receives the current criteria and the deck's distinct skill costs,
 * and OnSearchSkill stores new criteria and sorts and filters the rows again.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

public class SelectFromSkillPage : BasePage, SearchHeartPopup.ISearchHeartPopup, SearchSkillPopup.ISearchSkillPopup
{
	private SelectFromSkillData _PageData;
    /// <summary>
    /// Looks up the component on first use and caches it for later calls.
    /// </summary>
    public SelectFromSkillData PageData
    {
        get
        {
            if (_PageData == null)
            {
                _PageData = base.GetComponent<SelectFromSkillData>();
            }
            return _PageData;
        }
    }
    private bool isBeast;
	private string beforePage;

	private UserDeck userDeck;
	/// <summary>
	/// Maps each unassigned skill to the user card skills that carry it. Each key becomes one row.
	/// </summary>
	private Dictionary<Skill, List<UserCardSkill>> selectableSkills;
	private int remainCost;
	/// <summary>
	/// A null category shows every kind. A cost of 0 shows every cost.
	/// </summary>
	private Skill.KIND? selectedSkillCategory;
	private int selectedSkillCost;
	private SearchSkillPopup.SKILL_ORDER selectedSkillOrder;

	private UIAtlas skillAtlas;

	private void OnCreateSkillAtlas(UIAtlas atlas)
	{
		this.skillAtlas = atlas;
	}

	public override IEnumerator Init(Hashtable param = null)
	{
		// Without parameters the coroutine ends before base.Init, and no rows are built.
		if (param == null)
		{
			yield break;
		}

		yield return StartCoroutine(base.Init(param));

		this.beforePage = (string)param["beforePage"];
		this.userDeck = (UserDeck)param["userDeck"];
		this.remainCost = (int)param["remainCost"];
		this.isBeast = (bool)param["isBeast"];

		// Emptied so that the list holds only the rows created in this run.
		this.PageData.ListItemSkills.Clear();

		selectableSkills = this.userDeck.NotAsignCardSkills();

		// Waited on so that the callback has set skillAtlas before the rows below receive it.
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.CreateAtlas(selectableSkills.Keys.ToList(), ICON_PING_TYPE.Small, -1, -1, new Action<UIAtlas>(this.OnCreateSkillAtlas)));
		foreach (Skill skill in selectableSkills.Keys)
		{
			GameObject listItemSkill = NGUITools.AddChild(PageData.table.gameObject, PageData.ListItemSkillPrefab);
			ListItemSkillCtrl listItemSkillCtrl = listItemSkill.GetComponent<ListItemSkillCtrl>();
			// Each row gets its skill, the card skills behind it and OnSelectSkill as its
			// selection handler.
			listItemSkillCtrl.Init(skill, selectableSkills[skill], ListItemSkillCtrl.BUTTON_TYPE.SelectFromSkill, OnSelectSkill, skillAtlas);
			this.PageData.ListItemSkills.Add(listItemSkillCtrl);
		}
		
		UpdateTable();

	}

	public void OnCancelButtonClicked()
	{
		Debug.Log("canceled");
		// Returns to the page named by the caller in Init.
		WhSingletonMonoBehaviour<PageManager>.Instance.Go(this.beforePage, PageManager.ANIME.SlideRight, null, PageManager.REFRESH_TYPE.None);
	}

	public void OnGoSelectCardButtonClicked()
	{
		Debug.Log("selectCard");
		GoSelectCard();
	}

	public void OnSearchSkillButtonClicked()
	{
		this.ShowSearchSkillPopup();
		Debug.Log("searchSkill");
	}

	public void OnCloseSearchSkillPopup()
	{
	}

	private void GoSelectCard(Skill seletedSkill = null, Heart selectedHeart = null)
	{
		Skill skill = seletedSkill;
		Heart selectedHeart2 = selectedHeart;

		Hashtable ht = new Hashtable();
		// Names this page as the target for the next page's cancel action. The deck and the beast
		// flag are passed on unchanged.
		ht.Add("beforePage", "Prefab/Page/SelectFromSkillPage");
		ht.Add("userDeck", this.userDeck);
		ht.Add("isBeast", this.isBeast);
		List<IUserUnit> selectUserCards = new List<IUserUnit>();
		ht.Add("selectUserCards", selectUserCards);
		List<UserCard> selectableUserCards = this.userDeck.RemainUserCards();

		if (skill != null)
		{
			List<UserCard> buf1 = new List<UserCard>();
			// Keeps each card that has at least one skill with the chosen skill's Id. The break
			// adds a card once even when several of its skills match.
			foreach (UserCard userCard in selectableUserCards)
			{
				List<UserCardSkill> skills = userCard.UserCardSkills;
				foreach (UserCardSkill cardSkill in skills)
				{
					if (cardSkill.Skill.Id == skill.Id)
					{
						buf1.Add(userCard);
						break;
					}
				}
			}
			selectableUserCards = buf1;
		}

		List<UserBeast> selectableUserBeasts = this.userDeck.RemainUserBeasts();

		if (selectedHeart2 != null)
		{
			List<UserBeast> buf2 = new List<UserBeast>();
			// Keeps beasts whose heart matches the chosen heart. Beasts without a heart are
			// skipped.
			foreach (UserBeast beast in selectableUserBeasts)
			{
				if (beast.UserBeastHeart != null && beast.UserBeastHeart.HeartId == selectedHeart2.Id)
				{
					buf2.Add(beast);
				}
			}
			selectableUserBeasts = buf2;
		}

		// If no card remains, after the skill filter when one is given, an alert is shown and no
		// page opens.
		if (selectableUserCards.Count == 0)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるユニットがありません。", null);
			return;
		}

		// The grid reads the units under one key: the beasts when a heart is chosen, else the cards.
		ht.Add("selectableUserCards", null != selectedHeart2 ? (object)selectableUserBeasts : selectableUserCards);
		ht.Add("remainCost", remainCost);

		// A chosen heart leads to the beast grid, otherwise to the card grid.
		string page = null != selectedHeart2 ? "Prefab/Page/GridDeckBeastPage" : "Prefab/Page/GridDeckCardPage";
		WhSingletonMonoBehaviour<PageManager>.Instance.Go(page, PageManager.ANIME.SlideLeft, ht, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnSelectSkill(Skill skill)
	{
		GoSelectCard(skill);
	}

	public void OnSelectHeart(Heart heart)
	{
		GoSelectCard(null, heart);
	}

	private void UpdateTable()
	{
		// The default order leaves the list as built.
		switch (this.selectedSkillOrder)
		{
		case SearchSkillPopup.SKILL_ORDER.HIGH_SKILL_COST:
            this.PageData.ListItemSkills = this.PageData.ListItemSkills.SortByDesc<ListItemSkillCtrl, int>((ListItemSkillCtrl a) => a.Skill.Cost).ToList<ListItemSkillCtrl>();
			break;

		case SearchSkillPopup.SKILL_ORDER.LOW_SKILL_COST:
            this.PageData.ListItemSkills = this.PageData.ListItemSkills.SortBy<ListItemSkillCtrl, int>((ListItemSkillCtrl a) => a.Skill.Cost).ToList<ListItemSkillCtrl>();
			break;

		case SearchSkillPopup.SKILL_ORDER.HIGH_AP:
            this.PageData.ListItemSkills = this.PageData.ListItemSkills.SortByDesc<ListItemSkillCtrl, int>((ListItemSkillCtrl a) => a.Skill.Ap).ToList<ListItemSkillCtrl>();
			break;

		case SearchSkillPopup.SKILL_ORDER.LOW_AP:
            this.PageData.ListItemSkills = this.PageData.ListItemSkills.SortBy<ListItemSkillCtrl, int>((ListItemSkillCtrl a) => a.Skill.Ap).ToList<ListItemSkillCtrl>();
			break;

		case SearchSkillPopup.SKILL_ORDER.HIGH_USE_COUNT:
            this.PageData.ListItemSkills = this.PageData.ListItemSkills.SortByDesc<ListItemSkillCtrl, int>((ListItemSkillCtrl a) => a.Skill.AvailableNum).ToList<ListItemSkillCtrl>();
			break;

		case SearchSkillPopup.SKILL_ORDER.LOW_USE_COUNT:
            this.PageData.ListItemSkills = this.PageData.ListItemSkills.SortBy<ListItemSkillCtrl, int>((ListItemSkillCtrl a) => a.Skill.AvailableNum).ToList<ListItemSkillCtrl>();
			break;

		case SearchSkillPopup.SKILL_ORDER.HIGH_MAX_USE_COUNT:
            this.PageData.ListItemSkills = this.PageData.ListItemSkills.SortByDesc<ListItemSkillCtrl, int>((ListItemSkillCtrl a) => a.Skill.MaxAvailableNum).ToList<ListItemSkillCtrl>();
			break;

		case SearchSkillPopup.SKILL_ORDER.LOW_MAX_USE_COUNT:
            this.PageData.ListItemSkills = this.PageData.ListItemSkills.SortBy<ListItemSkillCtrl, int>((ListItemSkillCtrl a) => a.Skill.MaxAvailableNum).ToList<ListItemSkillCtrl>();
			break;
		}

		// Names start at 1, so the first row in the new order is named "1".
		int num = 1;
		foreach (ListItemSkillCtrl skill in this.PageData.ListItemSkills)
		{
			// Rows are renamed 1, 2, 3 in sorted order so the table lays them out by the new
			// order; only those of the chosen category and cost (cost 0: any) are shown.
			skill.gameObject.name = num + string.Empty;
			num++;
			skill.gameObject.SetActive((!this.selectedSkillCategory.HasValue || skill.Skill.KindEnum == this.selectedSkillCategory.Value) && (this.selectedSkillCost == 0 || skill.Skill.Cost == this.selectedSkillCost));
		}

		// Repositioning comes after renaming and activation, so hidden rows leave no gaps and the
		// order follows the names.
		this.PageData.table.Reposition();
		this.PageData.scrollView.ResetPosition();
	}

	private void ShowSearchSkillPopup()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("iSearchSkillPopup", this);
		// The current criteria are passed so the popup opens with the choices already made.
		hashtable.Add("selectedSkillCategory", this.selectedSkillCategory);
		hashtable.Add("selectedSkillCost", this.selectedSkillCost);
		hashtable.Add("selectedSkillOrder", this.selectedSkillOrder);

		List<int> list = new List<int>();
		if (this.userDeck != null)
		{
			// Collects each distinct cost once and sorts them ascending: costs 3, 1, 3, 2 give [1,
			// 2, 3]. Without a deck the popup gets an empty array.
			IEnumerator<Skill> enumerator = this.userDeck.NotAsignCardSkills(this.isBeast).Keys.GetEnumerator();
			using (enumerator)
			{
				while (enumerator.MoveNext())
				{
					Skill current = enumerator.Current;
					if (!list.Contains(current.Cost))
					{
						list.Add(current.Cost);
					}
				}
			}
			list.Sort();
		}

		hashtable.Add("skillCosts", list.ToArray());
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/SelectFromSkill/SearchSkillPopup", hashtable);
	}

	public void OnSearchSkill(Skill.KIND? selectedSkillCategory, int selectedSkillCost, SearchSkillPopup.SKILL_ORDER selectedSkillOrder)
	{
		// Stores the criteria, so a later popup opens with them, and applies them to the rows at
		// once.
		this.selectedSkillCategory = selectedSkillCategory;
		this.selectedSkillCost = selectedSkillCost;
		this.selectedSkillOrder = selectedSkillOrder;
		this.UpdateTable();
	}

	public void OnSearchHeart(SearchHeartPopup.HEART_ORDER selectedHeartOrder)
	{
	}
}
