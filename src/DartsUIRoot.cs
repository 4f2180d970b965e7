using UnityEngine;

/// <summary>
/// チャレンジセレクト用 矢ガチャUIのルートクラスです
/// </summary>
public class DartsUIRoot
	: MonoBehaviour
{
	/// <summary>
	/// チャレンジセレクト用 矢ガチャのユーザーインターフェイスの取得演出ルートを返します
	/// </summary>
	public GameObject DartsUIGet
	{
		// Returns the Inspector-assigned reference as is; it stays null if the field was never
		// wired in the prefab.
		get { return m_DartsUIGet; }
	}

	/// <summary>
	/// チャレンジセレクト用 矢ガチャのユーザーインターフェイスの逆転演出ルートを返します
	/// </summary>
	public GameObject DartsReversalCutin
	{
		get { return m_DartsReversalCutin; }
	}

	/// <summary>
	/// チャレンジセレクト用 矢ガチャのユーザーインターフェイスの取得アイコンルートを返します
	/// </summary>
	public GameObject GetItemIcon
	{
		get { return m_GetItemIcon; }
	}

	/// <summary>
	/// 矢ガチャカットインルートを返します
	/// </summary>
	public GameObject DartsCutin
	{
		get { return m_DartsCutin; }
	}

	/// <summary>
	/// 矢の結果オブジェクトを発生させるルートを返します
	/// </summary>
	public GameObject DartsItemRoot
	{
		get { return m_DartsItemRoot; }
	}

	/// <summary>
	/// マオうのルートを返します
	/// </summary>
	public GameObject DartsMaoh
	{
		get{ return m_DartsMaoh; }
	}

	/// <summary>
	/// Root of the area the player touches to throw the dart, the same object as
	/// m_DartsTouchScreen.
	/// </summary>
	public GameObject DartsTouchScreen
	{
		get{ return m_DartsTouchScreen; }
	}

	/// <summary>
	/// 矢ガチャカットインの背景配列を返します
	/// </summary>
	public GameObject[] DartsCutinBgs
	{
		// The array is handed out by reference, so a caller that writes into an element changes
		// what every other reader sees.
		get { return m_DartsCutinBgs; }
	}

	/// <summary>
	/// １回目の矢ガチャ結果のテキスト配列を返します
	/// </summary>
	public GameObject[] DartsMaho1StepTexts
	{
		get { return m_DartsMaho1StepTexts; }
	}

	/// <summary>
	/// ２回目の矢ガチャ結果のテキスト配列を返します
	/// </summary>
	public GameObject[] DartsMaho2StepTexts
	{
		get { return m_DartsMaho2StepTexts; }
	}

	/// <summary>
	/// ３回目の矢ガチャ結果のテキスト配列を返します
	/// </summary>
	public GameObject[] DartsMaho3StepTexts
	{
		get { return m_DartsMaho3StepTexts; }
	}

	/// <summary>
	/// マオうのフェーズごとの表情見出し配列を返します
	/// </summary>
	public GameObject[] DartsMahoBodys
	{
		// Each element is read by its phase index, so the Inspector order must follow the phase
		// order.
		get { return m_DartsMahoBodys; }
	}

	/// <summary>
	/// 矢の結果オブジェクトのパーティクルを返します
	/// </summary>
	public GameObject[] DartsGetParticles
	{
		get { return m_DartsGetParticles; }
	}

	/// <summary>
	/// Panel that shows what was got; its texture is exposed through GachaUIPanelGetCtrl.m_Texture.
	/// </summary>
	public GachaUIPanelGetCtrl UIPanelGetCtrl
	{
		get { return m_UIPanelGetCtrl; }
	}

	/// <summary>
	/// ４つステップユーザーインターフェイスを返します
	/// </summary>
	public DartsGetStockCtrl GetStockCtrl4Steps
	{
		// Which of the two stock controllers is used depends on how many steps the draw has: four
		// or five.
		get { return m_StockCtrlFor4Steps; }
	}

	/// <summary>
	/// ５つステップユーザーインターフェイスを返します
	/// </summary>
	public DartsGetStockCtrl GetStockCtrl5Steps
	{
		get { return m_StockCtrlFor5Steps; }
	}
	
	/// <summary>
	/// 取得アイコンのテクスチャを返します
	/// </summary>
	public UITexture GetItemIconTex
	{
		get { return m_GetItemIconTexture;}
	}
	
	/// <summary>
	/// チャレンジセレクト用(ガチャ用)のモンスター枠アイコン配列をかえします
	/// </summary>
	public UITexture[] DartsItemTexArray
	{
		// The texture slots are filled by array index, so the array length caps how many icons can
		// be shown.
		get {return m_DartsItemTexureArray;}
	}

	/// <summary>
	/// レアリティに対応させるためにガチャカットインのテキスト配列をかえします
	/// </summary>
	public UISprite[] DartsGetTextSprites
	{
		// Each sprite is indexed by rarity, so the Inspector order must follow the rarity order.
		get { return m_DartsGetTextSprites; }
	}
	
	#region serialize

	/// <summary>
	/// 矢ガチャのユーザーインターフェイスの取得演出ルート
	/// </summary>
	[SerializeField]
	GameObject m_DartsUIGet;

	/// <summary>
	/// 矢ガチャのユーザーインターフェイスの逆転演出ルート
	/// </summary>
	[SerializeField]
	GameObject m_DartsReversalCutin;

	/// <summary>
	/// 矢ガチャのユーザーインターフェイスの取得アイコンルート
	/// </summary>
	[SerializeField]
	GameObject m_GetItemIcon;

	/// <summary>
	/// 矢ガチャカットインルート
	/// </summary>
	[SerializeField]
	GameObject m_DartsCutin;

	/// <summary>
	/// 矢の結果オブジェクトを発生させるルート
	/// </summary>
	[SerializeField]
	GameObject m_DartsItemRoot;

	/// <summary>
	/// ダーツを押せるところ
	/// </summary>
	[SerializeField]
	GameObject m_DartsTouchScreen;

	/// <summary>
	/// マオうのルート
	/// </summary>
	[SerializeField]
	GameObject m_DartsMaoh;
	
	
	/// <summary>
	/// 矢ガチャカットインの背景配列
	/// </summary>
	[SerializeField]
	GameObject[] m_DartsCutinBgs;

	/// <summary>
	/// １回目の矢ガチャ結果のテキスト配列
	/// </summary>
	[SerializeField]
	GameObject[] m_DartsMaho1StepTexts;

	/// <summary>
	/// ２回目の矢ガチャ結果のテキスト配列
	/// </summary>
	[SerializeField]
	GameObject[] m_DartsMaho2StepTexts;

	/// <summary>
	/// ３回目の矢ガチャ結果のテキスト配列
	/// </summary>
	[SerializeField]
	GameObject[] m_DartsMaho3StepTexts;

	/// <summary>
	/// マオうのフェーズごとの表情見出し配列
	/// </summary>
	[SerializeField]
	GameObject[] m_DartsMahoBodys;

	/// <summary>
	/// 矢の結果オブジェクトのパーティクル
	/// </summary>
	[SerializeField]
	GameObject[] m_DartsGetParticles;

	/// <summary>
	/// Assigned in the Inspector and returned by UIPanelGetCtrl; it has no setter in code.
	/// </summary>
	[SerializeField]
	private GachaUIPanelGetCtrl m_UIPanelGetCtrl;

	/// <summary>
	/// ４つステップユーザーインターフェイス
	/// </summary>
	[SerializeField]
	private DartsGetStockCtrl m_StockCtrlFor4Steps;

	/// <summary>
	/// ５つステップユーザーインターフェイス
	/// </summary>
	[SerializeField]
	private DartsGetStockCtrl m_StockCtrlFor5Steps;

	/// <summary>
	/// 取得アイコンのテクスチャ
	/// </summary>
	[SerializeField]
	private UITexture m_GetItemIconTexture;
	
	/// <summary>
	/// チャレンジセレクト用(ガチャ用)のモンスター枠アイコン配列
	/// </summary>
	[SerializeField]
	private UITexture[] m_DartsItemTexureArray;

	/// <summary>
	/// レアリティに対応させるためにガチャカットインのテキスト
	/// </summary>
	[SerializeField]
	UISprite[] m_DartsGetTextSprites;

	#endregion
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
