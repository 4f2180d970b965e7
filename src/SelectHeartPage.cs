/*
 * Shows the beast hearts that can be set on a deck and replaces the deck's heart with the one the
 * player picks. Init reads the deck and both heart lists from its parameters, builds a face atlas
 * for the beasts and adds one row per selectable heart. SelectHeart first removes the currently
 * selected heart through the API, then adds the new one, then returns to the deck page with the
 * Heart tab shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SelectHeartPage : BasePage
{
	public UILabel heartNumLabel;
	public UITable table;
	public GameObject listItemHeartPrefab;

	private UserDeck userDeck;
	private UserDeckSkillCtrl.TAB tab;
	private List<UserBeastHeart> selectedHearts;
	private List<UserBeastHeart> selectableHearts;

	private UIAtlas heartAtlas;

	/// <summary>
	/// Kept from Init so that AddHeart can pass the same table back to the deck page.
	/// </summary>
	private Hashtable param;

	private void OnCreateSkillAtlas(UIAtlas atlas)
	{
		this.heartAtlas = atlas;
	}

	public override IEnumerator Init(Hashtable param)
	{
		yield return StartCoroutine(base.Init(param));

		this.param = param;

		this.userDeck = (UserDeck)param["userDeck"];
		this.selectedHearts = (List<UserBeastHeart>)param["selectedHearts"];
		this.selectableHearts = (List<UserBeastHeart>)param["selectableHearts"];

		// The atlas is built from the beasts that own the selectable hearts, using 128 by 128 face
		// images.
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.CreateAtlas(selectableHearts.Select(a => a.UserBeast.Beast).ToList(), BEAST_PING_TYPE.Face, 128, 128, new System.Action<UIAtlas>(this.OnCreateSkillAtlas)));

		InitTable();
	}

	private void InitTable()
	{
		foreach (UserBeastHeart userBeastHeart in this.selectableHearts)
		{
			GameObject obj = NGUITools.AddChild(this.table.gameObject, listItemHeartPrefab);
			// Pads the heart Id to three digits, so Id 7 gives "05_heart_007".
			obj.name = "05_heart_" + string.Format("{0:000}", userBeastHeart.Heart.Id);
			ListItemHeartCtrl listItemHeartCtrl = obj.GetComponent<ListItemHeartCtrl>();

            listItemHeartCtrl.Init(userBeastHeart, ListItemHeartCtrl.BUTTON_TYPE.Select, userDeck);
		}

		this.table.Reposition();
	}

	public void SelectHeart(UserBeastHeart userBeastHeart)
	{
		// Only the first selected heart is removed, and the add runs only after the server
		// confirms the removal.
		if (this.selectedHearts != null && this.selectedHearts.Count > 0)
		{
			DeckHeartsApi.Remove(this.userDeck.No, this.selectedHearts[0].HeartId, data =>
			{
                AddHeart(userBeastHeart);
				return null;
			});
		}
		else
		{
            AddHeart(userBeastHeart);
		}
	}

    private void AddHeart(UserBeastHeart userBeastHeart)
    {
        DeckHeartsApi.Add(this.userDeck.No, userBeastHeart.UserBeastId, data2 =>
        {
            // Writes into the table received in Init, so the deck page gets its original
            // parameters plus the tab to show.
            param["viewSkillTab"] = UserDeckSkillCtrl.TAB.Heart;
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.SlideRight, param, PageManager.REFRESH_TYPE.Force, false, false);
            return null;
        });
    }

	public void Hide()
	{
		WhSingletonMonoBehaviour<PageManager>.Instance.Back(PageManager.ANIME.Black);
	}
}
