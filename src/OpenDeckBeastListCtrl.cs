/*
 * Redraws a deck's beast list: Init stores the deck, cap and atlas, and DispCtrl refreshes the
 * count, clears old rows and spawns one row per beast.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class OpenDeckBeastListCtrl : MonoBehaviour {

	public UITable Table;
	public OpenDeckBeastListItemCtrl ItemPrefav;
	public UILabel BeastsNumLabel;
	
	// Member
	private UserDeck _deck;
	private UIAtlas _beastAtlas;
	private int _maxBeastsNum;
	
	/*
	 *  Method
	 */ 
	public IEnumerator Init( UserDeck deck, int maxBeastsNum, UIAtlas atlas )
	{
		_deck = deck;
		_beastAtlas = atlas;
		_maxBeastsNum = maxBeastsNum;
		
		DispCtrl();
		
		return null;
	}
	
	private void DispCtrl()
	{
		BeastsNumLabel.text = string.Format("{0} / {1}", _deck.UserBeasts.Count, _maxBeastsNum);
		
		// Removes only rows with the 02_BeastList_ name prefix; deactivating them first hides them
		// at once.
		foreach( Transform T in Table.GetChildList().Where( x=> x.name.IndexOf("02_BeastList_") >= 0 ))
		{
			T.gameObject.SetActive(false);
			NGUITools.Destroy(T);
		}

		int i = 0;
		var leaderBeast = _deck.LeaderBeast;
		// Leader first, then the rest by Rarity with ties broken by AtkDfnSum, both descending;
		// the Id filter keeps the leader from showing twice.
		foreach ( UserDeckBeast udBeast in new UserDeckBeast[] { leaderBeast }.Concat( _deck.UserDeckBeasts.Where( x => x.Id != leaderBeast.Id ).OrderByDescending( x => x.UserBeast.Rarity ).ThenByDescending( x => x.AtkDfnSum ) ) )
		{
			GameObject prefav = NGUITools.AddChild(	Table.gameObject, ItemPrefav.gameObject );
			
			// Zero-padded names such as 02_BeastList_0000000001 keep string order equal to spawn
			// order.
			prefav.name = string.Format("02_BeastList_{0}", (++i).ToString("D10"));

			OpenDeckBeastListItemCtrl Ctrl = prefav.GetComponent<OpenDeckBeastListItemCtrl>();
			Ctrl.Init( udBeast, _beastAtlas );			
			
		}
		
		Table.Reposition();
	}
	
	
}
