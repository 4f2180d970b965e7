/*
 * A purchase-done popup: it starts hidden in Awake; Enter fills the held amount, the resulting
 * amount and the orb name, then plays the enter animation; and the close button runs an action the
 * caller supplies.
 */
using UnityEngine;
using System;

// * 購入が終わったときに表示されるポップアップ
public class ScoutPopupBuyDone : MonoBehaviour
{
  public Action m_CloseBtnAction;
  [SerializeField]
  private UILabel m_HasGuillLabel;
  [SerializeField]
  private UILabel m_WillGuillLabel;
  [SerializeField]
  private UILabel m_OrbNameLabel;

  private readonly string ANIME_ENTER = "PopupPanelEnter";

  void Awake()
  {
    gameObject.SetActive(false);
  }

  public void Enter(int hasGill, int willGill, string orbName)
  {
    gameObject.SetActive(true);
    m_HasGuillLabel.text  = hasGill.ToString();
    m_WillGuillLabel.text = willGill.ToString();
    m_OrbNameLabel.text   = orbName.ToString();

    gameObject.GetComponent<Animator>().Play(ANIME_ENTER);
  }

  public void Exit()
  {
    gameObject.SetActive(false);
  }

  public void OnTouchUpCloseBtn()
  {
    // m_CloseBtnAction must be assigned before the close button is touched; Exit only hides the
    // popup.
    m_CloseBtnAction();
  }
}
