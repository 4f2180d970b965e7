/*
 * Tabbed panel that shows a deck's selected front-line skills, back-line skills and dragon hearts,
 * each in its own table. Init stores the deck and atlas, then draws the current tab. Tab buttons
 * call SwitchTab, which toggles the tab sprites and redraws. Each list is built at most once,
 * recorded in _viewedPanelSet, so later switches only change which root is visible. Every build
 * removes old items by name prefix, adds new ones and repositions its own table, and DispList then
 * repositions the outer Table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OpenDeckSkillListCtrl : MonoBehaviour
{
	public UITable			Table;
	public ListItemSkillCtrl SkillPrefav;
	public ListItemHeartCtrl HeartPrefav;

	[Header("tabs")]
	public UISprite			TabFront;
	public UISprite			TabBack;
	public UISprite			TabDragon;

	[Header("lists/Front")]
	public UITable			FrontSkillRoot;
	public UILabel			FrontSkillNoneLabel;

	[Header("lists/Back")]
	public UITable			BackSkillRoot;
	public UILabel			BackSkillNoneLabel;

	[Header("lists/Dragon")]
	public UITable			HeartSkillRoot;
	public UILabel			HeartSkillNoneLabel;

	private TabState		_currentTabState;
	private UserDeck		_deck;
	private UIAtlas			_skillAtlas;

	public void Init(UserDeck deck, UIAtlas skillAtlas, Hashtable param = null)
	{
		_deck			= deck;
		_skillAtlas		= skillAtlas;

		DispCtrl();
	}

	private void DispCtrl()
	{
		DispList();
	}

	private void DispList()
	{
		// Only the current list's root is active; the others keep their built items but stay
		// hidden.
		FrontSkillRoot.gameObject.SetActive(_currentTabState == TabState.Front);
		BackSkillRoot.gameObject.SetActive(_currentTabState == TabState.Back);
		HeartSkillRoot.gameObject.SetActive(_currentTabState == TabState.Dragon);

		switch(_currentTabState)
		{
			case TabState.Back:
			ViewBackSkillList();
			break;
			case TabState.Dragon:
			ViewHeartList();
			break;
			default:
			ViewFrontSkillList();
			break;
		}
		Table.Reposition();
	}

	/// <summary>
	/// Records which tabs already have their items; a tab missing from the dictionary is read as
	/// not built.
	/// </summary>
	private Dictionary<TabState, bool> _viewedPanelSet = new Dictionary<TabState, bool>();

	private void ViewFrontSkillList()
	{
		if (_viewedPanelSet.GetValueOrDefault(TabState.Front, false))
		{
			return;
		}
		// Removes children whose names contain 02_Front_; other children, such as the none label,
		// are kept.
		foreach(var child in FrontSkillRoot.transform.GetChildren (true))
		{	
			if(child.name.IndexOf("02_Front_") >= 0)
			{

				child.gameObject.SetActive (false);
				NGUITools.Destroy(child);
			}
		}

		// Skills come grouped per skill and sorted by id; an empty result shows the none label
		// instead of items.
		var skills = CreateViewDeckSkillInfosByLine(_deck, UserDeckSkill.LINE.Front);
		if (skills.Count > 0)
		{
			var param = new Hashtable();
			// One Hashtable with hide_bottom set to true is shared by every item's Init.
			param.Add("hide_bottom", true);
			foreach (var viewDeckSkillInfo in skills)
			{
				var scobj	= NGUITools.AddChild(FrontSkillRoot.gameObject, SkillPrefav.gameObject);
				// Names carry the skill id, e.g. 02_Front_12, which matches the prefix the cleanup
				// looks for.
				scobj.name	= string.Format("02_Front_{0}", viewDeckSkillInfo.Skill.Id);
				var skillListCtrl = scobj.GetComponent<ListItemSkillCtrl>();
				skillListCtrl.Init(viewDeckSkillInfo.Skill, viewDeckSkillInfo.DeckSkillList, ListItemSkillCtrl.BUTTON_TYPE.Deck, null, _skillAtlas, null, param);
			}
		}
		else
		{
			FrontSkillNoneLabel.gameObject.SetActive(true);
		}
		FrontSkillRoot.Reposition();

		_viewedPanelSet[TabState.Front] = true;
	}

	/// <summary>
	/// Same steps as the front list, for the Back line and 02_Back_ names.
	/// </summary>
	private void ViewBackSkillList()
	{
		if (_viewedPanelSet.GetValueOrDefault(TabState.Back, false))
		{
			return;
		}
		foreach(var child in BackSkillRoot.transform.GetChildren (true))
		{	
			if(child.name.IndexOf("02_Back_") >= 0)
			{

				child.gameObject.SetActive (false);
				NGUITools.Destroy(child);
			}
		}

		var skills = CreateViewDeckSkillInfosByLine(_deck, UserDeckSkill.LINE.Back);
		if (skills.Count > 0)
		{
			var param = new Hashtable();
			param.Add("hide_bottom", true);
			foreach (var viewDeckSkillInfo in skills)
			{
				var scobj	= NGUITools.AddChild(BackSkillRoot.gameObject, SkillPrefav.gameObject);
				scobj.name	= string.Format("02_Back_{0}", viewDeckSkillInfo.Skill.Id);
				var skillListCtrl = scobj.GetComponent<ListItemSkillCtrl>();
				skillListCtrl.Init(viewDeckSkillInfo.Skill, viewDeckSkillInfo.DeckSkillList, ListItemSkillCtrl.BUTTON_TYPE.Deck, null, _skillAtlas, null, param);
			}
		}
		else
		{
			BackSkillNoneLabel.gameObject.SetActive(true);
		}
		BackSkillRoot.Reposition();

		_viewedPanelSet[TabState.Back] = true;
	}

	private void ViewHeartList()
	{
		if (_viewedPanelSet.GetValueOrDefault(TabState.Dragon, false))
		{
			return;
		}
		foreach(var child in HeartSkillRoot.transform.GetChildren (true))
		{	
			if(child.name.IndexOf("02_Heart_") >= 0)
			{

				child.gameObject.SetActive (false);
				NGUITools.Destroy(child);
			}
		}

		// A heart item is made for each deck beast whose heart id is among the deck's heart ids;
		// e.g. deck hearts {3, 7} and beasts with hearts 3, 5 and 7 give items for 3 and 7. Two
		// beasts with the same listed heart id each get an item.
		var deckHeartIds = _deck.UserDeckHearts.Select(x => x.HeartId).ToArray();
		var beastHearts = _deck.UserDeckBeasts.Select(x => x.UserBeast.UserBeastHeart).Where(x => deckHeartIds.Contains(x.HeartId)).ToArray();
		if (beastHearts.Length > 0)
		{
			var param = new Hashtable();
			param.Add("hide_bottom", true);
			foreach (var viewDeckHeartInfo in beastHearts)
			{
				var heartobj	= NGUITools.AddChild(HeartSkillRoot.gameObject, HeartPrefav.gameObject);
				heartobj.name	= string.Format("02_Heart_{0}", viewDeckHeartInfo.HeartId);
				var heartListCtrl = heartobj.GetComponent<ListItemHeartCtrl>();
				heartListCtrl.Init(viewDeckHeartInfo, ListItemHeartCtrl.BUTTON_TYPE.Deck, _deck, param);
			}
		}
		else
		{
			HeartSkillNoneLabel.gameObject.SetActive(true);
		}
		HeartSkillRoot.Reposition();

		_viewedPanelSet[TabState.Dragon] = true;
	}

	/// <summary>
	/// Turns each entry of SelectedSkillsByLine into one info that holds the Skill of the entry's
	/// first card skill plus all of that entry's card skills, then orders the infos by skill id.
	/// First() throws if an entry's value list is empty.
	/// </summary>
	private List<ViewDeckSkillInfo> CreateViewDeckSkillInfosByLine(UserDeck deck, UserDeckSkill.LINE line)
	{
		return deck.SelectedSkillsByLine(line).Select(x =>
		{
			var tmp = new ViewDeckSkillInfo(x.Value.First().Skill);
			tmp.AddRange(x.Value);
			return tmp;
		}).OrderBy(x => x.Skill.Id).ToList();
	}

	/// <summary>
	/// Pairs one Skill with the deck's card skills that share it.
	/// </summary>
	private class ViewDeckSkillInfo
	{
		public Skill Skill
		{
			get;
			private set;
		}

		public List<UserCardSkill> DeckSkillList
		{
			get;
			private set;
		}

		public ViewDeckSkillInfo(Skill skill)
		{
			this.Skill = skill;
			DeckSkillList = new List<UserCardSkill>();
		}

		public void Add(UserCardSkill cardSkill)
		{
			DeckSkillList.Add(cardSkill);
		}

		public void AddRange(IEnumerable<UserCardSkill> cardSkills)
		{
			DeckSkillList.AddRange(cardSkills);
		}
	}

	/// <summary>
	/// Front is the enum's zero value, so a new controller starts on the front tab.
	/// </summary>
	private enum TabState
	{
		Front,
		Back,
		Dragon,
	}

	/// <summary>
	/// Returns early when the tab is already current, so a repeated tap neither toggles sprites nor
	/// redraws.
	/// </summary>
	private void SwitchTab(TabState state)
	{
		if (_currentTabState == state)
		{
			return;
		}
		_currentTabState = state;

		TabFront.gameObject.SetActive(_currentTabState == TabState.Front);
		TabBack.gameObject.SetActive(_currentTabState == TabState.Back);
		TabDragon.gameObject.SetActive(_currentTabState == TabState.Dragon);
		DispCtrl();
	}

	public void OnFrontTab()
	{
		SwitchTab(TabState.Front);
	}

	public void OnBackTab()
	{
		SwitchTab(TabState.Back);
	}

	public void OnDragonTab()
	{
		SwitchTab(TabState.Dragon);
	}
}
