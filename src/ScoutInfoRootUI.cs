/*
 * Holds the scout panel's widget references and turns the values that ScoutEventComponent pushes
 * into label text and visibility. The back-reference set in Init lets the button handlers call
 * back into that component.
 */
using UnityEngine;

public class ScoutInfoRootUI : MonoBehaviour
{
  private ScoutEventComponent m_component;

  public UILabel      m_ScoutP;
  public GameObject   m_ScoutPMaxBalloon;
  public GameObject   m_ScoutPCountBalloon;
  public UILabel      m_ScoutPCountTime;

  public GameObject   m_SlimeInfo;

  public UILabel      m_SlimeCount;
  public GameObject   m_SlimeCountFrame;
  public GameObject   m_ToGateButton;
  public UILabel      m_ToGateCloseTime;

  public GameObject   m_ShowInfoButton;
  public ScoutRewardInfoCtrl m_ScoutRewardInfoCtrl;

  void Start()
  {
  }

  void Update()
  {
  }

  public void Init(ScoutEventComponent component)
  {
    m_component = component;
  }

  public void GateP_delegate(int gateP)
  {
    // Re-shows the count and its frame on every push, so it has to be unsubscribed before
    // HideGateInfo for the hide to stick.
    m_SlimeCount.text = gateP.ToString();
    m_SlimeCount.gameObject.SetActive(true);
    m_SlimeCountFrame.SetActive(true);
  }

  public void ScoutP_Delegate(int scoutP, int scoutP_full)
  {
    m_ScoutP.text = scoutP.ToString() + "/" + scoutP_full.ToString();
    // With any points left the max balloon shows; at zero the recovery countdown balloon shows
    // instead, so 3/10 shows max and 0/10 shows the countdown.
    if(scoutP > 0)
    {
      m_ScoutPMaxBalloon.SetActive(true);
      m_ScoutPCountBalloon.SetActive(false);
    }else{
      m_ScoutPMaxBalloon.SetActive(false);
      m_ScoutPCountBalloon.SetActive(true);
    }
  }

  public void ScoutPCountTime_Delegate(System.DateTime countTime)
  {
    // Only minutes and seconds of the zero-based DateTime are shown, so 1 h 02 m 05 s displays as
    // 02:05.
    m_ScoutPCountTime.text = countTime.ToString("mm:ss");
  }

  public void HideGateInfo()
  {
    m_ToGateButton.SetActive(false);
    m_SlimeCount.gameObject.SetActive(false);
    m_SlimeCountFrame.SetActive(false);
  }

  public void ShowSlimeInfo()
  {
    m_SlimeInfo.SetActive(true);
    m_ToGateButton.SetActive(false);
  }

  public void ShowToGateButton()
  {
    m_SlimeInfo.SetActive(false);
    m_ToGateButton.SetActive(true);
  }

  public void OnClickToGateButton()
  {
    // Both button handlers rely on Init having stored the component.
    m_component.OnToGateButton();
  }

  public void OnClickEventInfoButton()
  {
    m_component.GoEventInfoPage();
  }
}
