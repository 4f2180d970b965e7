/*
 * Shows a popup for when no feed cards exist. Init copies two texts from the param table and shows
 * exactly one of two buttons, chosen by goGachaBtnOn. Each button opens its own destination with
 * an empty param table.
 */
using UnityEngine;
using System.Collections;

public class NoFeedPopup : BasePopup
{
	[SerializeField] GameObject gachaButton ;
	[SerializeField] GameObject goDragonButton ;	
	[SerializeField] UILabel	noFeedLabel ;		// 学習装置の中にオーブがありませんの文言
	[SerializeField] UILabel	goGachaLabel ;		// 「ガチャには、このオーブの素材となるオーブがあります」の文言

	public override void Init(Hashtable param=null)
	{
		// With a null param nothing changes, so the labels and buttons keep their prefab state.
		if(param != null)
		{
			this.noFeedLabel.text	= (string)param["noFeedLabel"];	// 学習装置の中にオーブがありませんの文言を設定
			this.goGachaLabel.text	= (string)param["goGachaLabel"];	// 「ガチャには、このオーブの素材となるオーブがあります」の文言を設定
			// When param is given, goGachaBtnOn must be a stored bool; unboxing a missing key
			// throws.
			if((bool)param["goGachaBtnOn"])
			{	// 「ガチャに進む」ボタンを表示するフラグ
				this.gachaButton.SetActive(true);				// 「ガチャに進む」ボタンを表示
				this.goDragonButton.SetActive(false);			// 「ドラゴンアビスに進む」ボタンを隠す
			}
			else
			{
				this.goDragonButton.SetActive(true);			// 「ドラゴンアビスに進む」ボタンを表示
				this.gachaButton.SetActive(false);				// 「ガチャに進む」ボタンを隠す
			}
		}
	}
	
	/// <summary>
	/// 「ガチャに進む」ボタンを押下時の処理
	/// </summary>
	public void OnClickGacha()
	{
		Hashtable param = new Hashtable();
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GachaPage", PageManager.ANIME.SlideLeft, param, PageManager.REFRESH_TYPE.Force, false, true);
	}
	
	/// <summary>
	/// 「ドラゴンアビスに進む」ボタンを押下時の処理
	/// </summary>
	public void OnClickBoss()
	{
		Hashtable param = new Hashtable();
		// Unlike the gacha button, this loads another scene rather than a page.
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("HomeBossSelect", "Prefab/Page/HomeBossSelectPage", param, PageManager.REFRESH_TYPE.Force, true, true);
	}
}
