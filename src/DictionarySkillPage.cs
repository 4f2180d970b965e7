/*
 * Shows a dictionary of published skills and beast hearts under three tabs, ten rows per page.
 * Init builds the heart list and the skill list, hooks the kind sub-tabs to ShowSkillTab, then
 * builds a skill icon atlas and shows the starting tab only in the atlas callback. ShowTab
 * switches the tab visuals, and ShowSkillTab or ShowHeartTab then sets the list, works out the
 * page count, resets the matching pager footer and draws page 0. Later page changes come back
 * through the pager into UpdateTableSkills or UpdateTableHearts. The loading overlay is shown in
 * BeforeInit and hidden in AfterInit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UniLinq;
using UnityEngine;

public class DictionarySkillPage : BasePage
{
	public enum TAB
	{
		FrontSkills,
		BackSkills,
		Hearts
	}

	public const string PARAM_INITIAL_TAB = "initialTab";

	/// <summary>
	/// Rows per page, used for the page count, the Pagenation slice size and the numbering of row
	/// names.
	/// </summary>
	private const int PAGE_MAX_ITEM = 10;

	private TAB _tab;
	/// <summary>
	/// The last kind sub-tab picked under each main tab; ShowSkillTab writes the one for the
	/// current main tab.
	/// </summary>
	private SkillKindTabCtrl.TAB_KIND _frontSkillTab = SkillKindTabCtrl.TAB_KIND.FrontAll;
	private SkillKindTabCtrl.TAB_KIND _backSkillTab = SkillKindTabCtrl.TAB_KIND.BackAll;

	[SerializeField]
	private UISprite frontSkillsTabSprite;
	[SerializeField]
	private UISprite backSkillsTabSprite;
	[SerializeField]
	private UISprite heartsTabSprite;

	[SerializeField]
	private Collider frontSkillsTabCollider;
	[SerializeField]
	private Collider backSkillsTabCollider;
	[SerializeField]
	private Collider heartsTabCollider;

	[SerializeField]
	private UIDragScrollView skillDragScrollView;
	[SerializeField]
	private UIDragScrollView heartDragScrollView;

	[SerializeField]
	private GameObject frontSkillTabObj;
	[SerializeField]
	private GameObject backSkillTabObj;

	[SerializeField]
	private GameObject ListItemSkillCtrlPrefab;
	[SerializeField]
	private GameObject ListItemHeartCtrlPrefab;

	[SerializeField]
	private UITable skillTable;
	[SerializeField]
	private UIScrollView skillScrollView;
	[SerializeField]
	private UITable heartTable;
	[SerializeField]
	private UIScrollView heartScrollView;

	[SerializeField]
	private List<SkillKindTabCtrl> skillKindTabCtrls;

	[SerializeField]
	private PagerFooterAnchor SkillPagerFooterAnchor;
	[SerializeField]
	private PagerFooterAnchor HeartPagerFooterAnchor;

	/// <summary>
	/// _allSkills holds every listed skill; _skills is the view for the current kind and is rebuilt
	/// from _allSkills on each ShowSkillTab.
	/// </summary>
	private List<Skill> _allSkills = new List<Skill>();
	private List<Skill> _skills = new List<Skill>();
	private List<BeastHeart> _beastHearts = new List<BeastHeart>();

	private int _skillTotalPageNum;
	private int _heartTotalPageNum;

	private UIAtlas _skillAtlas;

	public override IEnumerator BeforeInit(Hashtable param)
	{
		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show();

		return base.BeforeInit(param);
	}

	public override IEnumerator Init(Hashtable param = null)
	{
		// With no initialTab entry the page opens on front skills.
		_tab = param.GetValueOrDefault(PARAM_INITIAL_TAB, TAB.FrontSkills);

		// Only beasts whose EvolOrigin equals their own Id are kept, and each gives the first of
		// its hearts that is publishing, so a beast adds at most one heart row.
		_beastHearts = Beast.Models
			.Where(a => a.EvolOrigin == a.Id && a.BeastHearts.Count > 0)
			.Select(a => a.BeastHearts.Where(x => x.Heart.IsPublishing).FirstOrDefault())
			.Compact()
			.OrderBy(a => a.Id)
			.ToList();

		_allSkills = Skill.Models
			.Where(a => a.IsNoMarker)
			.Where(x => x.IsPublishing)
			.OrderBy(a => a.Id)
			.ToList();

		foreach (var ctrl in skillKindTabCtrls) {
			ctrl.OnClickAction = ShowSkillTab;
		}

		// Skill rows are given _skillAtlas, so the first tab is drawn inside the callback, once
		// the atlas has been set.
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.CreateAtlas(_allSkills, ICON_PING_TYPE.Small, onCreateAtlas: atlas => {
			_skillAtlas = atlas;

			ShowTab(_tab);
		}));
		
		yield return StartCoroutine(base.Init(param));
	}

	public override IEnumerator AfterInit(Hashtable param)
	{
		yield return StartCoroutine(base.AfterInit(param));

		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
	}

	private void UpdateTableSkills(int page)
	{
		RemoveItems();

		// Row names carry on across pages: on page 2 the rows are named skill_020 to skill_029.
		var index = page * PAGE_MAX_ITEM;
		
		foreach (var skill in _skills.Pagenation(page, PAGE_MAX_ITEM)) {
			var obj = NGUITools.AddChild(skillTable.gameObject, ListItemSkillCtrlPrefab);
			obj.name = string.Format("skill_{0:000}", index++);

			var ctrl = obj.GetComponent<ListItemSkillCtrl>();
			ctrl.Init(skill, null, ListItemSkillCtrl.BUTTON_TYPE.SkillDictionary, atlas: _skillAtlas);
		}
		
		skillTable.Reposition();
		skillScrollView.ResetPosition();
	}

	private void UpdateTableHearts(int page)
	{
		RemoveItems();
		
		var index = page * PAGE_MAX_ITEM;
		
		foreach (var beastHeart in _beastHearts.Pagenation(page, PAGE_MAX_ITEM)) {
			var obj = NGUITools.AddChild(heartTable.gameObject, ListItemHeartCtrlPrefab);
			obj.name = string.Format("skill_{0:000}", index++);
			
			var ctrl = obj.GetComponent<ListItemHeartCtrl>();
			ctrl.Init(beastHeart, ListItemHeartCtrl.BUTTON_TYPE.HeartDictionary);
		}
		
		heartTable.Reposition();
		heartScrollView.ResetPosition();
	}

	private void ResetPager(int totalPageNum)
	{
		WhLogManager.Instance.Log("SkillDictionary", "totalPageNum" + totalPageNum);

		// Exactly one footer is active: the skill pager for either skill tab, the heart pager for
		// Hearts.
		SkillPagerFooterAnchor.gameObject.SetActive(_tab == TAB.FrontSkills || _tab == TAB.BackSkills);
		HeartPagerFooterAnchor.gameObject.SetActive(_tab == TAB.Hearts);
		
		if (_tab == TAB.Hearts) {
			HeartPagerFooterAnchor.Show(1, totalPageNum, UpdateTableHearts);
		} else {
			SkillPagerFooterAnchor.Show(1, totalPageNum, UpdateTableSkills);
		}
	}

	/// <summary>
	/// Clears both tables whatever the tab, destroying only children that have a row controller so
	/// other children stay. Each row is deactivated first because Unity destroys objects only at
	/// the end of the frame.
	/// </summary>
	private void RemoveItems()
	{
		foreach (var child in skillTable.GetChildList()) {
			if (child.GetComponent<ListItemSkillCtrl>() != null) {
				child.gameObject.SetActive(false);
				NGUITools.Destroy(child.gameObject);
			}
		}

		foreach (var child in heartTable.GetChildList()) {
			if (child.GetComponent<ListItemHeartCtrl>() != null) {
				child.gameObject.SetActive(false);
				NGUITools.Destroy(child.gameObject);
			}
		}
	}

	public void ShowFrontSkills()
	{
		ShowTab(TAB.FrontSkills);
	}

	public void ShowBackSkills()
	{
		ShowTab(TAB.BackSkills);
	}

	public void ShowHearts()
	{
		ShowTab(TAB.Hearts);
	}

	private void ShowTab(TAB tab)
	{
		_tab = tab;

		// In each block the selected tab shows its highlight sprite and turns off its own
		// collider, so the tab already showing can't be clicked again.
		var selected = tab == TAB.FrontSkills;
		frontSkillsTabSprite.gameObject.SetActive(selected);
		frontSkillsTabCollider.enabled = !selected;
		frontSkillTabObj.SetActive(selected);

		selected = tab == TAB.BackSkills;
		backSkillsTabSprite.gameObject.SetActive(selected);
		backSkillsTabCollider.enabled = !selected;
		backSkillTabObj.SetActive(selected);

		selected = tab == TAB.Hearts;
		heartsTabSprite.gameObject.SetActive(selected);
		heartsTabCollider.enabled = !selected;
		heartDragScrollView.gameObject.SetActive(selected);

		// Both skill tabs share one skill scroll view; the hearts tab has its own.
		skillDragScrollView.gameObject.SetActive(tab == TAB.FrontSkills || tab == TAB.BackSkills);

		// Changing the main tab always opens its All kind (FrontAll or BackAll).
		switch (tab) {
		case TAB.FrontSkills: ShowSkillTab(SkillKindTabCtrl.TAB_KIND.FrontAll); break;
		case TAB.BackSkills: ShowSkillTab(SkillKindTabCtrl.TAB_KIND.BackAll); break;
		case TAB.Hearts: ShowHeartTab(); break;
		}
	}

	private void ShowSkillTab(SkillKindTabCtrl.TAB_KIND kindTab)
	{
		// On the Hearts tab neither remembered kind changes.
		switch (_tab) {
		case TAB.FrontSkills: _frontSkillTab = kindTab; break;
		case TAB.BackSkills: _backSkillTab = kindTab; break;
		}

		// Filtering starts from the full list each time, so kinds never narrow each other.
		_skills = FilterViewingSkill(_allSkills, kindTab);

		foreach (SkillKindTabCtrl ctrl in skillKindTabCtrls) {
			ctrl.UpdateSelected(kindTab);
		}

		UpdateSkillTotalPageNum();
		ResetPager(_skillTotalPageNum);
		UpdateTableSkills(0);
	}

	private void ShowHeartTab()
	{
		UpdateHeartTotalPageNum();
		ResetPager(_heartTotalPageNum);
		UpdateTableHearts(0);
	}

	private List<Skill> FilterViewingSkill(List<Skill> targetSkills, SkillKindTabCtrl.TAB_KIND kind)
	{
		switch (kind) {
		case SkillKindTabCtrl.TAB_KIND.FrontAll:
			// Each kind keeps its own flag and sorts by Id; both reactive kinds also take skills
			// with the shared IsReactive flag. An unknown kind returns the given list itself, not
			// a copy.
			return targetSkills.Where(a => a.IsFront()).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.Assault:
			return targetSkills.Where(a => a.IsAssault).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.Magic:
			return targetSkills.Where(a => a.IsMagic).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.Heal:
			return targetSkills.Where(a => a.IsHeal).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.FrontReactive:
			return targetSkills.Where(a => a.IsFrontReactive || a.IsReactive).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.BackAll:
			return targetSkills.Where(a => a.IsBack()).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.Backup:
			return targetSkills.Where(a => a.IsBackup).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.Shoot:
			return targetSkills.Where(a => a.IsShoot).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.Yell:
			return targetSkills.Where(a => a.IsYell).OrderBy(x => x.Id).ToList();
		case SkillKindTabCtrl.TAB_KIND.BackReactive:
			return targetSkills.Where(a => a.IsBackReactive || a.IsReactive).OrderBy(x => x.Id).ToList();
		default:
			return targetSkills;
		}
	}

	private void UpdateSkillTotalPageNum()
	{
		// Rounds up so a partial page counts: 25 skills give 25 / 10.0 = 2.5, so 3 pages; an empty
		// list gives 0 pages.
		_skillTotalPageNum = (int)Math.Ceiling(_skills.Count / (double)PAGE_MAX_ITEM);
	}

	private void UpdateHeartTotalPageNum()
	{
		// Same rounding for hearts: 10 hearts give exactly 1 page and 11 give 2.
		_heartTotalPageNum = (int)Math.Ceiling(_beastHearts.Count / (double)PAGE_MAX_ITEM);
	}
}
