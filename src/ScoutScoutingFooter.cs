/*
 * Footer shown during scouting. Its two buttons forward taps to m_LeftBtnAction and
 * m_RightBtnAction, which the owner must assign. Getters expose the cut-in view, the button
 * objects, their animation roots and their icon textures to other code. Init passes the card's
 * thumbnail and name, plus the scout power, to the ScoutStatusComponent.
 */
using UnityEngine;
using System;

public class ScoutScoutingFooter : MonoBehaviour
{
	// action / delegate
	public Action	m_LeftBtnAction;
	public Action	m_RightBtnAction;

	[SerializeField]private UnityEngine.GameObject		m_CutIn;				// カットイン、ダメージ表示ビュー
	[SerializeField]private UnityEngine.GameObject		m_RightBtn;				// スカウトボタン
	[SerializeField]private UnityEngine.GameObject		m_RightBtnTransRoot;	// スカウト時アニメーション用
	[SerializeField]private UnityEngine.GameObject		m_LeftBtn;				// 足踏みボタン
	[SerializeField]private UnityEngine.GameObject		m_LeftBtnTransRoot;		// 足踏み時アニメーション用
	[SerializeField]private ScoutStatusComponent	m_StatusContainer;		// 対象モンスターのステータスコンテナー

	[SerializeField]private UITexture				m_RightBtnTexture;		// スカウトボタンアイテムアイコン
	[SerializeField]private UITexture				m_LeftBtnTexture;		// 足踏みボタンアイテムアイコン

	public UnityEngine.GameObject CutIn { get { return m_CutIn; } }

	public UnityEngine.GameObject RightBtn { get { return m_RightBtn; } }
	
	public UnityEngine.GameObject RightBtnTransRoot{ get { return m_RightBtnTransRoot; } }

	public UnityEngine.GameObject LeftBtn	{ get { return m_LeftBtn; } }

	public UnityEngine.GameObject LeftBtnTransRoot { get { return m_LeftBtnTransRoot; } }

	public ScoutStatusComponent StatusContainer	{ get { return m_StatusContainer; } }

	public UITexture RightBtnTexture { get { return m_RightBtnTexture; } }

	public UITexture LeftBtnTexture { get { return m_LeftBtnTexture; } }

	public void Init(Card card,int scoutPow ){
		DataSet(card,scoutPow);
	}

	/* データセット */
	public void DataSet(Card card,int scoutPower)
	{
		// サムネイルカードセット
		m_StatusContainer.SetThumbNail(card);
		m_StatusContainer.SetName(card.Name);

		// The scout power value is shown as the forecast count on the status container.
		m_StatusContainer.SetForecastScoutNum(scoutPower);
	}

	/// <summary>
	/// Both touch handlers invoke their Action without a check, so both actions need to be set
	/// first.
	/// </summary>
	public void OnTouchUpLeftBtn()
	{
		m_LeftBtnAction.Invoke();
	}
	
	public void OnTouchUpRightBtn()
	{
		m_RightBtnAction.Invoke();
	}
}
