/*
 * Retreat popup over a ScoutPage. Init must run first with the page under the "page" key, because
 * every button handler uses it. Give-up calls GiveUpApi while the BlockManager is shown. On
 * success it closes, hides the blocker and goes home; on failure it only hides the blocker and
 * leaves the popup open. Close plays the exit animation and closes once it ends; put-off closes at
 * once and goes home with a fade-in.
 */
using UnityEngine;
using System.Collections;

// ptn：guild_raid_8_popup_13
/// <summary>
/// 撤退ポップアップ
/// </summary>
public class ScoutPopupCancel : BasePopup {

	// 親画面
	private ScoutPage m_ParentPage;

	[SerializeField] 	private UnityEngine.GameObject m_GiveUpBtn;
	[SerializeField] 	private UnityEngine.GameObject m_CloseBtn;
	[SerializeField] 	private UnityEngine.GameObject m_PutOffBtn;

	// アニメーション
	private readonly	string	ANIME_POPUPEXIT				= "PopupExit";
	private readonly	string	ANIME_POPUPENTER			= "PopupEnter";


	public override void Init (System.Collections.Hashtable param)
	{
		gameObject.SetActive (true);
		// Every button handler dereferences this, so param must hold a ScoutPage under "page".
		m_ParentPage = (ScoutPage)param ["page"];
	}

	/**
	 * 撤退ボタンタッチ
	 */
	public void OnTouchUpGiveUpBtn(){
		// The blocker is shown before the request, and both the success and error callbacks hide
		// it again.
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		m_ParentPage.ScDataBridge.GiveUpApi(()=>{
			OnClickClose();
			WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
			m_ParentPage.GoHome();
		},()=>{
			WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		});
	}

	/**
	 * 閉じるボタンタッチ
	 */
	public void OnTouchUpCloseBtn(){
		GetComponent<Animator>().Play(ANIME_POPUPEXIT); 
		StartCoroutine(CheckCloseAnimation());
	}

	/**
	 * あとにするボタンタッチ
	 */
	public void OnTouchUpPutOffBtn(){
		// バトル用画面から帰宅用画面へ
		OnClickClose();
		m_ParentPage.GoHomeWithFadeIn();
	}

	/**
	 * 閉じるポップアップアニメーション
	 */
	private IEnumerator CheckCloseAnimation() {
		// The first yield waits one frame so the state started by Play is the one being read. The
		// loop then waits until normalizedTime reaches 1.0, one full play of the exit clip, before
		// closing.
		var loop = true;
		yield return null;
		while(loop) {
			if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
				loop = false;	
			}
			yield return null;
		}
		OnClickClose();
	}
}
