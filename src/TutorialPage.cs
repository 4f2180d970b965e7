/*
 * Shared tutorial page that adds a bush effect under the home controller's Root and keeps the hero
 * in its sleep loop until Wake fires the "Wake" trigger.
 */
using UnityEngine;
using System.Collections;

/// <summary>　
/// チュートリアルページ（共通）　
/// </summary>
public class TutorialPage : BasePage {

	protected override BG_KIND GetBgKind() {
		return BG_KIND.None;
	}

	protected override AudioManager.BGM bgm {
		get { return AudioManager.BGM.None; }
	}

	GameObject hero;

	public override IEnumerator Init(Hashtable param) {
		//枯れ草画像ロード
		GameObject root = GameObject.Find("HomeCtrl2").transform.Find("Root").gameObject;
		GameObject prefab0 = ResourceUtil.LoadPrefab("HomeQuest/HomeCtrl_MapEffect/EfRoot1_Bush");
		WhCommon.AddChild(root, prefab0, prefab0.transform.localPosition);
		//勇者
		hero = GameObject.Find("Hero01").gameObject;
		hero.GetComponent<Animator>().Play("sleep_loop");
		yield return null;
	}

	public void Wake() {
		hero.GetComponent<Animator>().SetTrigger("Wake");
	}
}
