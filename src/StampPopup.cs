/*
 * A stamp picker popup that builds a tab for each published stamp group, a fixed 16 stamp slots
 * split into pages of 8, and one indicator per page, then fills the slots from the first published
 * group. Choosing a tab refills the slots, hides empty pages and resizes the paged scroll view,
 * and the scroll view's centre callback keeps the indicators in step. Tapping a stamp opens a
 * preview, and tapping it again or deciding in the preview passes it to onPostStamp and closes the
 * popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class StampPopup : BasePopup
{
	/// <summary>
	/// No slots exist beyond this count, so a group with more than 16 stamps shows only its first
	/// 16.
	/// </summary>
	const int MAX_STAMPS = 16;
	const int STAMPS_PER_PAGE = 8;



	[SerializeField]
	[Header("プレビュー画面")]
	private GameObject previewView;

	[SerializeField]
	private UISprite previewImage;



	[SerializeField]
	[Header("スタンプ選択")]
	private UIScrollView stampScrollView;

	[SerializeField]
	private UICenterOnChild stampScrollCenterOnChild;

	[SerializeField]
	private UIGrid stampGrid;

	[SerializeField]
	private GameObject stampItemCtrlPrefab;

	[SerializeField]
	private GameObject stampItemsPrefab;



	[SerializeField]
	[Header("スタンプグループ選択")]
	private UIScrollView stampGroupScrollView;

	[SerializeField]
	private UIGrid stampGroupGrid;

	[SerializeField]
	private GameObject stampGroupCtrlPrefab;



	[SerializeField]
	[Header("ページ表示")]
	private UIGrid pageGrid;

	[SerializeField]
	private GameObject stampPageNumCtrlPrefab;



	private List<StampGroupCtrl> stampGroupCtrls;

	private List<StampItemCtrl> stampItemCtrls;

	private List<UIGrid> stampItemGrids;

	private List<StampPageNumCtrl> stampPageNumCtrls;



	private Stamp selectedStamp;

	private StampGroup selectedStampGroup;



	private Action<Stamp> onPostStamp;


	public override void Init(Hashtable param)
	{
		Resources.UnloadUnusedAssets();

		// The opener must supply this in param, because PostStamp calls it without a null check.
		onPostStamp = (Action<Stamp>)param["onPostStamp"];

		// プレビュー画面の初期化
		SetPreviewActive(false);

		// スタンプグループの初期化
		InitStampGroups();

		// スタンプの初期化
		InitStamps();

		// ページ数表示の初期化
		InitPageNums();


		// 公開状態のスタンプグループを選択する
		if (StampGroup.PublishedStampGroups.Count > 0)
		{
			selectedStampGroup = StampGroup.PublishedStampGroups[0];
			UpdateStamps(selectedStampGroup);
			UpdateStampGroups(selectedStampGroup);
		}

		stampScrollCenterOnChild.onCenter = OnPageChanged;
	}

	private void InitStampGroups()
	{
		stampGroupCtrls = new List<StampGroupCtrl>();

		foreach (StampGroup stampGroup in StampGroup.Models)
		{
			if (stampGroup.IsPublished())
			{
				// スタンプグループのコーラの生成
				GameObject stampGroupCtrlObj = NGUITools.AddChild(stampGroupGrid.gameObject, stampGroupCtrlPrefab);
				StampGroupCtrl stampGroupCtrl = stampGroupCtrlObj.GetComponent<StampGroupCtrl>();
				stampGroupCtrl.Init(stampGroup, () =>
					{
						// Tapping the tab that is already selected does nothing.
						if (stampGroup != selectedStampGroup)
						{
							UpdateStampGroups(stampGroup);
							UpdateStamps(stampGroup);
							selectedStampGroup = stampGroup;
						}
					});
				// The tab is named by its zero-padded Id, so Id 42 becomes "00042".
				stampGroupCtrl.name = string.Format("{0:00000}", stampGroup.Id);
				stampGroupCtrls.Add(stampGroupCtrl);
			}
		}

		stampGroupScrollView.ResetPosition();
	}

	private void InitStamps()
	{
		stampItemCtrls = new List<StampItemCtrl>();
		stampItemGrids = new List<UIGrid>();

		UIGrid itemsGrid = null;

		for (int i = 0; i < MAX_STAMPS; i++)
		{
			// ページの作成
			if (i % STAMPS_PER_PAGE == 0)
			{
				GameObject stampItemsObj = NGUITools.AddChild(stampGrid.gameObject, stampItemsPrefab);
				itemsGrid = stampItemsObj.GetComponent<UIGrid>();
				itemsGrid.name = string.Format("{0:000}", i);
				stampItemGrids.Add(itemsGrid);
			}

			// スタンプのアイテムコントローラーの作成
			GameObject stampItemObj = NGUITools.AddChild(itemsGrid.gameObject, stampItemCtrlPrefab);
			StampItemCtrl stampItemCtrl = stampItemObj.GetComponent<StampItemCtrl>();
			stampItemCtrl.Init();
			stampItemCtrl.name = string.Format("{0:00000}", i);
			stampItemCtrls.Add(stampItemCtrl);

			itemsGrid.Reposition();
		}
	}

	private void InitPageNums()
	{
		stampPageNumCtrls = new List<StampPageNumCtrl>();

		// 16 / 8 gives 2 indicators, indexed 0 and 1.
		int k = MAX_STAMPS / STAMPS_PER_PAGE;
		for (int j = 0; j < k; j++)
		{
			GameObject stampPageNumCtrlObj = NGUITools.AddChild(pageGrid.gameObject, stampPageNumCtrlPrefab);
			StampPageNumCtrl stampPageNumCtrl = stampPageNumCtrlObj.GetComponent<StampPageNumCtrl>();
			stampPageNumCtrl.Init(j);
			stampPageNumCtrl.name = string.Format("{0:000}", j);
			stampPageNumCtrls.Add(stampPageNumCtrl);
		}
	}

	public void OnClickDecideStamp()
	{
		SetPreviewActive(false);
		PostStamp();
	}

	public void OnClickColosePreview()
	{
		selectedStamp = null;
		SetPreviewActive(false);
	}

	private void UpdateStampGroups(StampGroup stampGroup)
	{
		foreach (StampGroupCtrl ctrl in stampGroupCtrls)
		{
			ctrl.SetSelected(stampGroup);
		}
	}

	private void UpdateStamps(StampGroup stampGroup)
	{
		for (int i = 0; i < MAX_STAMPS; i++)
		{
			Stamp stamp = null;
			// This is true only when index i exists in the group's list, so later slots get null
			// and are hidden.
			if (stampGroup != null && stampGroup.Stamps.Count >= i + 1)
			{
				stamp = stampGroup.Stamps[i];
			}

			// stamp is declared inside the loop, so each slot's closure keeps its own stamp.
			stampItemCtrls[i].UpdateStamp(stamp, () =>
				{
					OnSelectStamp(stamp);
				});
		}

		for (int j = 0; j < stampItemGrids.Count; j++)
		{
			// Page j is shown only when the group has more than 8*j stamps. With 5 stamps, page 0
			// stays and page 1 is hidden and removed from stampGrid's layout.
			bool flag = stampGroup.Stamps.Count > STAMPS_PER_PAGE * j;
			stampItemGrids[j].gameObject.SetActive(flag);
			if (!flag)
			{
				stampGrid.RemoveChild(stampItemGrids[j].transform);
			}
		}

		for (int k = 0; k < stampPageNumCtrls.Count; k++)
		{
			stampPageNumCtrls[k].gameObject.SetActive((stampGroup.Stamps.Count > STAMPS_PER_PAGE * k));
		}

		pageGrid.Reposition();

		// There is one column per page, so the pages sit side by side: 10 stamps give 9/8+1 = 2
		// and 8 stamps give 7/8+1 = 1.
		stampGrid.maxPerLine = (stampGroup.Stamps.Count - 1) / STAMPS_PER_PAGE + 1;
		stampGrid.Reposition();

		// Recalculates the scroll bounds, resets the position and recentres after the layout
		// change.
		stampScrollView.UpdatePosition();
		stampScrollView.ResetPosition();
		stampScrollCenterOnChild.Recenter();
	}

	private void OnPageChanged(GameObject obj)
	{
		// With 8 stamps or fewer there is only one page, and the indicators are left as they are.
		if (selectedStampGroup.Stamps.Count <= STAMPS_PER_PAGE)
		{
			return;
		}

		// If obj matches no page grid, page 0 is reported.
		int pageNum = 0;
		for (int i = 0; i < stampItemGrids.Count; i++)
		{
			if (obj == stampItemGrids[i].gameObject)
			{
				pageNum = i;
			}
		}

		foreach (StampPageNumCtrl ctrl in stampPageNumCtrls)
		{
			ctrl.UpdatePageNum(pageNum);
		}
	}

	private void OnSelectStamp(Stamp stamp)
	{
		// Only non-empty slots call this, so a second tap on the stamp already in preview posts it
		// at once.
		if (stamp == selectedStamp)
		{
			PostStamp();
		}
		else
		{
			this.selectedStamp = stamp;
			SetPreviewActive(true);
		}
	}

	private void SetPreviewActive(bool isActive)
	{
		previewView.SetActive(isActive);

		// selectedStamp must be set before this is called with true, because its group and sprite
		// name are read from it.
		if (isActive)
		{
			ImageDownloadManager.Instance.StartCoroutine(
				ImageDownloadManager.Instance.CreateAtlas(
					selectedStamp.StampGroup, (atlas) =>
					{
						previewImage.atlas = atlas;
						previewImage.spriteName = selectedStamp.SpriteName;
					}));
		}
		else
		{
			previewImage.spriteName = null;
		}
	}

	private void PostStamp()
	{
		onPostStamp(selectedStamp);

		PopupManager.Instance.DestroyPopup(gameObject);
	}
}
