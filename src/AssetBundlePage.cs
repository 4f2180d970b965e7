/*
 * Page that, after base initialization, lists every card model as a row built from the
 * AssetBundleListCtrl prefab under the grid, then lays out the grid and table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class AssetBundlePage : BasePage
{
	public UITable MainTable;
	public UIGrid grid;
	public GameObject AssetBundleListCtrl;


	public override IEnumerator Init(Hashtable param = null)
	{
		yield return StartCoroutine (base.Init (param));
		DisplayView();
	}
	
	void DisplayView()
	{
		var cardList = Card.Models.ToList();
		int index = 0;
		foreach (var card in cardList)
		{
			index++;

			var assetList	= NGUITools.AddChild(grid.gameObject, AssetBundleListCtrl);
			var listIcon = assetList.GetComponent<AssetBundleListCtrl>();
			listIcon.Init(card);
			// Names come from the 1-based index padded to three digits, e.g. the first row is
			// id_001.
			assetList.name = string.Format("id_{0:000}", index);
		}

		// The grid is laid out before the enclosing table, and only after every row exists.
		grid.Reposition();
		MainTable.Reposition();
	}
}
