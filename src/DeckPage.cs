/*
 * Deck screen with three tabs, one per user deck, each shown by a lazily created UserDeckCtrl.
 * Init first builds a shared skill icon atlas. It then reads the starting tab and card/skill state
 * from param, records whether deck editing is locked, and opens the tab. The same param table,
 * including an "isEditLock" flag, is handed to every deck controller. After init a mini tutorial
 * starts, and a locked-edit alert follows once that tutorial can no longer start. Setting the main
 * deck or auto-editing goes through DecksApi callbacks that refresh badges or reload the page.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
public class DeckPage : BasePage
{
	public GameObject userDeckCtrlPrefab;
	public UIScrollView rootScrollView = null;
	private int selectDeckNo = 0;
	
	private bool initialized = false;

	private Hashtable param;

	public enum TAB_DECK_NO {
		Deck1 = 0,
		Deck2 = 1,
		Deck3 = 2
	}
	
	/// <summary>
	/// Cache of created deck controllers keyed by tab; a tab's controller is built on its first
	/// visit and reused afterwards.
	/// </summary>
	private Dictionary<TAB_DECK_NO, UserDeckCtrl> userDeckCtrls = new Dictionary<TAB_DECK_NO, UserDeckCtrl>();
	
	public TabCtrl tabCtrl;
	public UISprite[] deckTabUseBadges;
	
	public enum DECK_STATE {
		Card,
		Skill
	}
	
	private UIAtlas skillAtlas;
	
	private void OnCreateSkillAtlas(UIAtlas atlas) {
		this.skillAtlas = atlas;
	}

	private UIAtlas heartAtlas;

	private bool _isLockedDeckEdit = false;

	private TAB_DECK_NO tabDeckNo = TAB_DECK_NO.Deck1;
	public DECK_STATE deckState = DECK_STATE.Card;

	public GameObject[] mainSetOn;
	public GameObject[] mainSetOff;

	public GameObject deckRoot;

	public CostUpButtonCtrl costUpButtonCtrl;

	public override IEnumerator Init (Hashtable param = null)
	{
		if (param == null)
		{
			param = new Hashtable();
		}

		this.param = param;
		
		// Awaited before ChangeTab so that skillAtlas is set when the first controller is
		// initialized; only the current user's skills with IsNoMarker go into it.
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.CreateAtlas(UserDeckSkill.Where(a => a.UserId == User.Me.Id).Where(x => x.Skill.IsNoMarker).Select(a => a.Skill).ToList(), ICON_PING_TYPE.Small, -1, -1, OnCreateSkillAtlas));

		// Defaults to the deck currently in use, so the page opens on the main deck unless param
		// names a tab.
		this.tabDeckNo = param.GetValueOrDefault("tabDeckNo", (TAB_DECK_NO)User.Me.UsedDeck.No);
		this.deckState = param.GetValueOrDefault("deckState", DECK_STATE.Card);
		this._isLockedDeckEdit = User.Me.IsDeckLocked();

		if (this._isLockedDeckEdit) {
			param ["isEditLock"] = true;
		} else {
			// Drops a flag left in a reused table so the controllers see the current lock state.
			if (param.ContainsKey("isEditLock")) {
				param.Remove("isEditLock");
			}
		}

		ChangeTab(this.tabDeckNo);
		ChangeUseBadge();

		if(User.Me.UpCost > 0)
		{
			costUpButtonCtrl.Init (User.Me.UpCost);
		}
		else
		{
			costUpButtonCtrl.Hide();
		}
 
		rootScrollView.MoveRelative (new Vector3 (0f, 1f, 0f));
	}

	public override IEnumerator AfterInit (Hashtable param)
	{
		yield return StartCoroutine (base.AfterInit (param));

		WhSingletonMonoBehaviour<StoryManager>.Instance.StartMiniTutorial (Setting.User.MiniTutorialType.Deck);
		StartCoroutine (NotifyEditLock ());
	}

	private IEnumerator NotifyEditLock()
	{
		if (!this._isLockedDeckEdit) {
			yield break;
		}

		// Waits until the deck mini tutorial can no longer start, then shows the alert 0.3 s
		// later.
		while(WhSingletonMonoBehaviour<StoryManager>.Instance.IsStartableMiniTutorial(Setting.User.MiniTutorialType.Deck)) {
			yield return null;
		}

		this.StartWaitingCoroutine (() => {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("召喚バトル中は、\nデッキ編成できません。");
		}, 0.3f);
	}
	
	public void ChangeTabDeck1()
	{
		ChangeTab (TAB_DECK_NO.Deck1);
	}
    public void ChangeTabDeck2()
	{
		ChangeTab (TAB_DECK_NO.Deck2);
	}
	
	public void ChangeTabDeck3()
	{
		ChangeTab (TAB_DECK_NO.Deck3);
	}
	
	public void ChangeTab(TAB_DECK_NO no)
	{
		this.tabDeckNo = no;

		if(!userDeckCtrls.ContainsKey(no))
		{
			GameObject obj = NGUITools.AddChild(deckRoot, userDeckCtrlPrefab);
			obj.name = "UserDeck_" + (int)no;
			UserDeck userDeck = User.Me.UserDecks.Find(x => x.No == (int)no);
			UserDeckCtrl ctrl = obj.GetComponent<UserDeckCtrl>();
			ctrl.Init(userDeck, skillAtlas, param);
			userDeckCtrls.Add(no, ctrl);
		}

		foreach (var v in userDeckCtrls.Keys)
		{
			// Only the selected tab's controller stays active.
			userDeckCtrls[v].SetActive(v == no);
		}
		
		tabCtrl.setSelectTab((int)no);
	}

	public void Use(UserDeck userDeck)
	{
		DecksApi.Use(userDeck.No, delegate(Data data)
		{
			ChangeUseBadge();
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("メインデッキに設定しました。");
            return null;
		});
	}

	public void AutoEditCard(UserDeck userDeck)
	{
		DecksApi.AutoEdit(userDeck.No, delegate(Data data)
                          {
                                    var nextParam = new Hashtable();
                                    nextParam.Add("tabDeckNo", tabDeckNo);
                                    nextParam.Add("deckState", deckState);
                                    // Prefers the server's first message; the OK handler reloads
                                    // DeckPage on the same tab and card/skill state.
                                    WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(ApiCommon.Messages(data).FirstOrDefault() ?? "おすすめ編成に設定しました。",
                                                                                                       delegate {
                                                                                                          WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.Black, nextParam);
                                    });
                              return null;
                          },
		                  delegate(Data data, System.Exception arg2)
                          {
                                    return null;
                          });
	}
	
	private void ChangeUseBadge()
	{
		foreach (UserDeck ud in User.Me.UserDecks)
		{
			// Indexes badges by deck number, so each UserDeck.No must be a valid index into
			// deckTabUseBadges (0 to 2 for three tabs).
			UISprite usedBadge = deckTabUseBadges[ud.No];
			usedBadge.enabled = ud.Used;
			usedBadge.gameObject.SetActive(ud.Used);
		}
		
		foreach (var ctrl in userDeckCtrls.Values)
		{
			ctrl.UpdateUseButton();
		}
	}
	
	public void DispMainDeckBtn () {
		for (int i = 0; i < deckTabUseBadges.Length; i ++) {
			// ChangeUseBadge already updates every badge and controller, so each pass gives the
			// same result.
			ChangeUseBadge();
		}
	}
}
