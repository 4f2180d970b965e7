/*
 * Holds one page of unit entries for a paged grid: callers fill pffUnits, then Init or LoadCards
 * builds item objects from the prefab and loads their textures. Only pages 0 and 1 load on Init,
 * and later pages wait for an explicit LoadCards call. Deck entries become GridUnitItemCtrl items
 * that report clicks through OnClickItem and are numbered if already selected, while other entries
 * become DictionaryUnitItemCtrl items. Flags let each build step run only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PFF_DictionaryUnit
{
	public string unitTag;
	public bool isUnlocked;

	public bool isDeck;

	public IUnit unit;
	public IUserUnit userUnit;
	public GridUnitItemCtrl.DECK_ICON deckIcon;
}

public class GridUnitContainerCtrl : MonoBehaviour
{
	public bool isInitied;

	//レイアウトが計算済みか
	public bool isObjectInited;

	//ミニコンテナが何ページ目にあたるか
	public int page;

	public UIGrid grid;

	public GameObject gameObjectPrefab;

	//ミニコンテナに所属するカードアイテムリスト
	public List<GridUnitItemCtrl> unitItemCtrlList;

	public List<IUserUnit> selectedUserUnitList;

	public List<GridUnitItemCtrl> selectedItems;

	public int selectableCount;

	public readonly List<PFF_DictionaryUnit> pffUnits = new List<PFF_DictionaryUnit>(16);

	public UIAtlas atlas;

	public Action<GridUnitItemCtrl> OnClickItem;

	public GridUnitItemCtrl.INFO_TYPE type;

	//ミニコンテナの初期化を行う
	public void Init(int pageNum)
	{
		page = pageNum;

		// Pages 0 and 1 load right away; page 2, for example, keeps its data until LoadCards is
		// called.
		if (page >= 2)
			return;
		LoadCards();
	}

	//レイアウト計算を行う
	public void InitObjectContainers()
	{
		if (isObjectInited)
			return;

		isObjectInited = true;

		foreach (PFF_DictionaryUnit pffUnit in pffUnits)
		{
			GameObject unitObject;

			unitObject = (GameObject) Instantiate(gameObjectPrefab);
			unitObject.transform.parent = this.grid.transform;
			unitObject.transform.localScale = Vector3.one;
			unitObject.name = pffUnit.unitTag;

			if (pffUnit.isDeck)
			{
				GridUnitItemCtrl unitItemCtrl = unitObject.GetComponent<GridUnitItemCtrl>();
				unitItemCtrl.Init(pffUnit.userUnit, atlas, OnClickItem, type, pffUnit.deckIcon);

				// selectedUserUnitList must be non-null whenever deck entries exist; matches are
				// queued in entry order, which sets their numbers.
				if (selectedUserUnitList.Contains(pffUnit.userUnit))
				{
					selectedItems.Add(unitItemCtrl);
				}

				unitItemCtrlList.Add(unitItemCtrl);
			}
			else
			{
				DictionaryUnitItemCtrl unitItemCtrl = unitObject.GetComponent<DictionaryUnitItemCtrl>();
				unitItemCtrl.Init(pffUnit.unit, pffUnit.isUnlocked);
			}

			this.grid.Reposition();
		}

		if (selectedItems != null)
		{
			UpdateSelectedIndex();
		}
	}

	//選択中のアイテムに番号を振る
	private void UpdateSelectedIndex()
	{
		int count = 0;

		foreach(var item in selectedItems)
		{
			item.SetSelectedActive(true, ++count);
		}

	}

	//画像のロードを行う
	public void LoadCards()
	{
		// An empty page is not marked as inited, so filling pffUnits later and calling again still
		// builds it.
		if (isInitied || pffUnits.Count == 0)
			return;

		isInitied = true;

		InitObjectContainers();

		GridUnitItemCtrl[] cardItemCtrls = transform.GetComponentsInChildren<GridUnitItemCtrl>(true);

		for (int i = 0, max = cardItemCtrls.Length; i < max; i++)
		{
			cardItemCtrls[i].LoadUnitTexture();
		}
	}
}
