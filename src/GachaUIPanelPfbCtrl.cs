using UnityEngine;

/// <summary>
/// チャレンジセレクト用モンスター枠プレハブ
/// </summary>
public class GachaUIPanelPfbCtrl
	: MonoBehaviour
{
	/// <summary>
	/// 取得ユーザーインターフェイスのパネル
	/// </summary>
	public GameObject[] panels;

	/// <summary>
	/// テクスチャを持つオブジェクト一覧
	/// </summary>
	public GameObject[] m_HasTextureGos;

	/// <summary>
	/// 背景のテクスチャを持つオブジェクト一覧
	/// </summary>
	public GameObject[] m_BackHasTextureGos;

	/// <summary>
	/// カーソル
	/// </summary>
	public GameObject m_Cursol;

	/// <summary>
	/// マオウの表情一覧
	/// </summary>
	public GameObject[] m_MaohFacialExpression;

	/// <summary>
	/// プレハブの枠
	/// </summary>
	public GameObject m_FrameBack;

	/// <summary>
	/// レアリティテキスト一覧
	/// </summary>
	public GameObject[] m_MaohTexts_Rarerity;

	/// <summary>
	/// スロット前のテキスト
	/// </summary>
	public GameObject m_MaohText_BeforeSlot;

	/// <summary>
	/// スロット中のテキスト
	/// </summary>
	public GameObject m_MaohText_Sloting;

	/// <summary>
	/// ライミナ
	/// </summary>
	public GameObject m_Limina;

	/// <summary>
	/// 吹き出しのルート
	/// </summary>
	public GameObject m_BalloonRoot;
	
	/// <summary>
	/// Text shown for the last gift.
	/// </summary>
	public GameObject m_MaohText_LastGift;

	/// <summary>
	/// Text that leads into the next step.
	/// </summary>
	public GameObject m_MaohText_NextStep;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}
}
