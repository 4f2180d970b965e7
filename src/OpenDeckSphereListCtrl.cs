/*
 * Shows the deck's card count against the limit and rebuilds the sphere list. The leader comes
 * first, followed by the other deck cards sorted by rarity and then by attack and defense sum,
 * both descending. Old items are removed by name prefix before new ones are added.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

public class OpenDeckSphereListCtrl : MonoBehaviour
{
	public UITable	Table;
	public OpenDeckSphereListItemCtrl ItemPrefav;
	public UILabel SphereNumLabel;

	private UserDeck	_deck;
	private UIAtlas		_sphereAtlas;

	private int			_maxSphereNum;

	/// <summary>
	/// Does all its work immediately and returns null instead of an iterator.
	/// </summary>
	public IEnumerator Init(UserDeck deck, int maxSphereNum, UIAtlas atlas)
	{
		_deck				= deck;
		_sphereAtlas		= atlas;
		_maxSphereNum		= maxSphereNum;

		DispCtrl();

		return null;
	}

	private void DispCtrl()
	{
		SphereNumLabel.text = string.Format("{0} / {1}", _deck.UserCards.Count, _maxSphereNum);

		//====
		// 作り直すものを削除
		{
			// アイテム + 余分なもの
			foreach(var child in Table.GetChildList().Where(x => x.name.IndexOf("02_SphereList_") >= 0))
		    {	
		        child.gameObject.SetActive (false);
		        NGUITools.Destroy(child);
			}
		}

		//===
		// スフィアの並び作成
		{
			var nameNum = 0;
			var leader = _deck.LeaderCard;
			// Other cards are filtered by Id against the leader, so the leader appears once.
			foreach (var deckSphere in new UserDeckCard[] { leader }.Concat(_deck.UserDeckCards.Where(x => x.Id != leader.Id)
				.OrderByDescending(x => x.UserCard.Rarity).ThenByDescending(x => x.AtkDfnSum)).ToArray())
			{
				GameObject newobj	= NGUITools.AddChild(Table.gameObject, ItemPrefav.gameObject);
				// Names use a 10-digit zero-padded counter, e.g. 02_SphereList_0000000001, so
				// their string order equals insertion order and they match the cleanup prefix.
				newobj.name	= string.Format("02_SphereList_{0}", (++nameNum).ToString("D10"));
				var spherelistCtrl = newobj.GetComponent<OpenDeckSphereListItemCtrl>();
				spherelistCtrl.Init(deckSphere, _sphereAtlas);
			}
			Table.Reposition();
		}
	}
}
