/*
 * Shows the texture passed under "texture" in Init. Closing plays PopupExit, waits until the
 * clip's normalizedTime reaches 1.0, then calls OnClickClose.
 */
using UnityEngine;
using System.Collections;

public class ScoutPopupTutorial : BasePopup {

	private readonly	string	ANIME_POPUPEXIT				= "PopupExit";
	private readonly	string	ANIME_POPUPENTER			= "PopupEnter";

	[SerializeField] 	private UnityEngine.GameObject	m_CloseBtn;

	[SerializeField] private UITexture	m_Texture;

	public override void Init (System.Collections.Hashtable param)
	{
		// param must hold a Texture under "texture"; it is cast directly.
		Texture texture = (Texture)param["texture"];

		m_Texture.mainTexture = texture;

		gameObject.SetActive (true);
	}

	/**
	 * 閉じるボタン
	 */
	public void OnCloseBtnAction() {
		GetComponent<Animator>().Play(ANIME_POPUPEXIT); 
		StartCoroutine(CheckCloseAnimation());
	}

	private IEnumerator CheckCloseAnimation() {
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
