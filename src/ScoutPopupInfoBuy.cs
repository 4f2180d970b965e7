/**
 * 情報更新するかどうかのポップアップ.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Prompt asking whether to pay for the info. It reports the user's choice only through the two
/// actions its owner assigns.
/// </summary>
public class ScoutPopupInfoBuy : MonoBehaviour {

	public System.Action m_BuyBtnAction;
	public System.Action m_BuyCancelBtnAction;

    [SerializeField]
    private UILabel m_HasGuillLabel = null;
    [SerializeField]
    private UILabel m_WillGuillLabel = null;
    [SerializeField]
    private UILabel m_OrbNameLabel = null;

    private readonly string ANIME_ENTER = "PopupPanelEnter";
    private readonly string ANIME_EXIT = "PopupPanelExit";

	/// <summary>
	/// Set back to true by each Enter and cleared by cancel, so a buy tap during the exit animation
	/// is ignored.
	/// </summary>
	private bool m_IsBuyBtn = true;

    /// <summary>
    /// Starts hidden so a freshly instantiated copy stays invisible until Enter.
    /// </summary>
    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Enter(int hasGill, int willGill, string orbName)
    {
        m_HasGuillLabel.text = hasGill.ToString();
        m_WillGuillLabel.text = willGill.ToString();
        m_OrbNameLabel.text = orbName;

        m_IsBuyBtn = true;
        gameObject.SetActive(true);
        gameObject.GetComponent<Animator>().Play(ANIME_ENTER);
    }

    public void Exit()
    {
        gameObject.SetActive(false);
    }

    public void OnTouchUpBuyBtn()
    {
        // アニメーションの途中で2度目のタッチ事象が起き場合、クリックの重複判定をする.
		if (m_IsBuyBtn) {
			// Invoked without a null check, so the owner must assign it before the button can be
			// pressed.
			m_BuyBtnAction();
		}
    }

    public void OnTouchUpCancelBtn()
    {
		m_IsBuyBtn = false;
		// Started by its name as a string, so renaming the method breaks this call.
		StartCoroutine ("AnimationExitImpl");
    }

	private IEnumerator AnimationExitImpl() {

        gameObject.GetComponent<Animator>().Play(ANIME_EXIT);

		// 戻るボタンアニメーションが終了したら、ポップアップを閉じる.
		yield return new WaitForSeconds(0.2f);

		// Nothing here hides the prompt afterwards; the owner's cancel callback deactivates it.
		m_BuyCancelBtnAction();
	}
}
