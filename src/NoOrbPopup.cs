/*
 * A popup that shows a fixed hint about orbs and offers jumps to the gacha page or the boss-select
 * scene.
 */
using System.Collections;
using UnityEngine;

public class NoOrbPopup : BasePopup {

	[SerializeField]
	private UILabel Label;

	public override void Init(Hashtable param = null) {
		// The message is set only when a parameter table is passed; the table's contents are never
		// read.
		if (param == null) {
			return;
		}
		this.Label.text = string.Format(
			"討伐メンバーのオーブが増えると\nドラゴンに与えるダメージが上昇します。\nガチャでオーブを手に入れよう！"
		);
	}

	public void OnClickGacha() {
		Hashtable magiList = new Hashtable();
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GachaPage", PageManager.ANIME.SlideLeft, magiList, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnClickBoss() {
		Hashtable param = new Hashtable();
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("HomeBossSelect", "Prefab/Page/HomeBossSelectPage", param, PageManager.REFRESH_TYPE.Force, true, true);
	}
}
