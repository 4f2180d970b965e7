/*
 * Footer of the scout preparation screen. It switches between scout buttons and stamina-recover
 * buttons. Each mode uses a centered button on its own, or a smaller button beside the full-power
 * scout button when withFullPower is true. It also shows current and max stamina, the recovery
 * timer balloon and the forecast scout power. Button taps forward to public Action fields that the
 * owner must assign. Init supplies the ScoutPage whose ScDataBridge SetStamina and Update read.
 */
using UnityEngine;
using System;


public class ScoutPrepareFooter : MonoBehaviour
{
	[SerializeField]private GameObject	m_BtnScoutMin;// 30％スカウトボタン
	[SerializeField]private GameObject	m_BtnScoutCenter;// 中央スカウトボタン
	[SerializeField]private GameObject	m_BtnStaminaRecoverMin;// 30％回復ボタン
	[SerializeField]private GameObject	m_BtnStaminaRecoverCenter;// 中央回復ボタン
	[SerializeField]private GameObject	m_BtnFullScout;// 本気スカウトボタン
	[SerializeField]private GameObject	m_BtnGiveUp;// 撤退ボタン
	[SerializeField]private UILabel		m_StaminaCurrentValLabel;// 現在体力
	[SerializeField]private UILabel		m_StaminaMaxValLabel;// 体力最大値
	[SerializeField]private GameObject	m_StaminaRecoverTimeBallon;// 回復時間ラベル背景ビューオン・オフ
	[SerializeField]private UILabel		m_StaminaRecoverTimeLabel;// 30％回復必要時間
	[SerializeField]private UILabel		m_ForcastSPowerValLabel;// 予報用スカウト力表示ラベル
	// action / delegate
	public Action m_ScoutBtnAction;// スカウトボタン
	public Action m_ScoutFullForceBtnAction;// 本気でスカウトするボタン
	public Action m_ScoutStaminaRecoverBtnAction;// 30％回復するボタン
	public Action m_ScoutGiveUpBtnAction;// 撤退ボタン

	// member
	private ScoutPage m_Page;
	private int	m_NowSp;// 現在体力値

	// method

	void Start(){

	}

	/// <summary>
	/// Does nothing until Init sets the page; after that it copies the bridge's current stamina
	/// into m_NowSp each frame the value changes.
	/// </summary>
	void Update(){
		if (m_Page != null) {
			if (m_NowSp == m_Page.ScDataBridge.GetUserSpNow ()) {
				return;
			}
			m_NowSp = m_Page.ScDataBridge.GetUserSpNow ();
		}
	}

	public void Init(ScoutPage page){
		m_Page = page;
	}

	/** Methods **/

	/**
	 *　30％回復させるViewに切り替える
	 */
	public void SetViewRecoverStamina(bool withFullPower){
		// Both scout buttons are hidden. With full power: small recover button plus full-power
		// scout button. Without: only the centered recover button.
		Debug.Log (" ScoutPrepareFooter - SetViewRecoverStamina - with FullPoewer:" + withFullPower);
		m_BtnScoutCenter.SetActive (false);
		m_BtnScoutMin.SetActive (false);

		if (withFullPower) {
			m_BtnStaminaRecoverMin.SetActive (true);
			m_BtnStaminaRecoverCenter.SetActive (false);
			m_BtnFullScout.SetActive (true);
			
		} else {
			m_BtnFullScout.SetActive (false);
			m_BtnStaminaRecoverMin.SetActive (false);
			m_BtnStaminaRecoverCenter.SetActive (true);
		}
	}
	/**
	 * 通常のスカウトフッターにビューを切り替える
	 */
	public void SetViewNormal(bool withFullPower){
		// Mirror of SetViewRecoverStamina: both recover buttons are hidden, and the scout button
		// takes the small or centered layout.
		Debug.Log (" ScoutPrepareFooter - SetViewNormal - with FullPoewer:" + withFullPower);
		m_BtnStaminaRecoverCenter.SetActive (false);
		m_BtnStaminaRecoverMin.SetActive (false);
		if (withFullPower) {
			m_BtnScoutMin.SetActive (true);
			m_BtnScoutCenter.SetActive (false);
			m_BtnFullScout.SetActive (true);
		} else {
			m_BtnFullScout.SetActive (false);
			m_BtnScoutCenter.SetActive (true);
			m_BtnScoutMin.SetActive (false);
		}
	}

	/** stamina **/

	public void SetStamina(int stamina){
		// With max 100: stamina 100 gives the normal view and hides the timer balloon; 40 gives
		// the normal view and leaves the balloon as it is; 0 leaves the view unchanged, so a
		// recover view set elsewhere stays. Init must have run first.
		if (stamina == m_Page.ScDataBridge.GetUserSpMax()){
			SetViewNormal(m_Page.ScDataBridge.IsDoBest);
			if (m_StaminaRecoverTimeBallon.activeSelf){
				m_StaminaRecoverTimeBallon.SetActive(false);
			}
		}
		else if (stamina >= 1) {
			SetViewNormal(m_Page.ScDataBridge.IsDoBest);
		}
		m_StaminaCurrentValLabel.text	= stamina.ToString();
	}
	
	public void SetStaminaMax(int maxstamina){
		m_StaminaMaxValLabel.text		= maxstamina.ToString();
	}
	
	public void SetStaminaRecoverRemainTime(System.DateTime time){
		// This method only ever shows the balloon. The label updates only while the balloon is
		// active, so a zero time with the balloon hidden leaves the text unchanged.
		if (time.Ticks > 0 && !m_StaminaRecoverTimeBallon.activeSelf) {
			m_StaminaRecoverTimeBallon.SetActive(true);
		}
		if (m_StaminaRecoverTimeBallon.activeSelf) {
			m_StaminaRecoverTimeLabel.text = time.ToString("mm:ss");

		}
	}
	

	/**	Forcast	**/
	public void SetForcastScoutPower(int power){
		m_ForcastSPowerValLabel.text	= power.ToString();
	}


	/** OnTotuhes **/
	
	public void OnTouchScoutBtn(){
		// Each handler invokes its Action directly, so the owner must assign it before the button
		// can be tapped.
		m_ScoutBtnAction.Invoke();
	}
	public void OnTouchScoutFullBtn(){
		m_ScoutFullForceBtnAction.Invoke();
	}
	
	public void OnTouchStaminaRecoverBtn(){
		m_ScoutStaminaRecoverBtnAction.Invoke ();
	}
	public void OnTouchGiveUpBtn(){
		m_ScoutGiveUpBtnAction.Invoke ();
	}
}
