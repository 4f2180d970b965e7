/*
 * Shows a popup listing pending notices. The first Init starts a present query, and its callback
 * builds a list of entries. There is a presents entry if any present exists, and a
 * potential-points entry if User.Me.UpCost is positive. Each entry becomes a NewInfoItem child of
 * the table. Each item's action moves to the relevant page and destroys this popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public class NewInfoPopup : BasePopup
{
	/// <summary>
	/// idx is stored per entry but is not read anywhere.
	/// </summary>
	private class KariNewInfo
	{
		public int idx
		{
			get;set;
		}

		public string ItemText
		{
			get;set;
		}

		public Action onClick
		{
			get;set;
		}

		public KariNewInfo(int idx, string ItemText, Action onClick)
		{
			this.idx = idx;
			this.ItemText = ItemText;
			this.onClick = onClick;
		}
	}

	// 仮処理で作ったNewInfoクラス
	[NonSerialized]
	private List<KariNewInfo> KariNewInfoS;

	[NonSerialized]
	private bool initialized;

	public UITable Table;

	public GameObject Item;

	public override void Init(Hashtable param = null)
	{
		// base.Init runs on every call. Only the list building is guarded to happen once.
		base.Init();
		if (this.initialized)
		{
			return;
		}
		this.initialized = true;

		this.KariNewInfoS = new List<KariNewInfo>();
		MyApi.Presents(0, null, data =>
		{
			var present = data["presents"].As<Pager<Present>>();
			if (present.List.Count > 0)
			{
				this.KariNewInfoS.Add(new KariNewInfo(1, "プレセントがあります", () =>
					{
						WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/PresentPage", null, PageManager.REFRESH_TYPE.Force, false, true);
						WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
					}));
			}
			if (User.Me.UpCost > 0)
			{
				KariNewInfoS.Add(new KariNewInfo(0, string.Format("ポテンシャルが{0}振り分け可能です", User.Me.UpCost), () =>
				{
					WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/StatusAllocatePage", null, PageManager.REFRESH_TYPE.Force, false, true);
					WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
				}));
			}
			

			// Children are named with zero-padded indices in insertion order, for example item000
			// then item001, so their names follow the order entries were added.
			int i = 0;
			foreach (var kariItem in KariNewInfoS)
			{
				GameObject obj = NGUITools.AddChild(this.Table.gameObject, Item);
				obj.GetComponent<NewInfoItem>().Init(kariItem.ItemText, kariItem.onClick);
				obj.name = string.Format("item{0:000}", i);
				i++;
			}
			
			// Reposition lays out the children only after all items have been added in the
			// asynchronous callback.
			this.Table.Reposition();
			
			return null;
		});

		
	}

	public void OnClickCloseButton()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}
}
