/*
 * Shows one card on the powerup screen. InitParams snaps the object to local x and y zero, then,
 * given a card, sets the name label and adds a CardStatus child initialised with the card and this
 * object's layer.
 */
using UnityEngine;

/// <summary>
/// カード表示コントローラ
/// </summary>
public class PowerupCardCtrl : MonoBehaviour
{
	// カードの色情報 
	public string			L_ATTACK;
	public string			L_MAGIC;


	private UserCard		userCard;

	public UISprite			_SpriteKindColor = null;			// カード属性情報
	public UILabel			_LabelKind       = null;
	public UILabel			_LabelName       = null;			// ユーザカード名
	public GameObject		_PrefabCardStatus = null;			// カードステータスプレハブ

	
	/// <summary>
	/// 初期化処理
	/// </summary>
	void Awake()
	{
	
	}

	/// <summary>
	/// 初期化開始時全般処理
	/// </summary>
	void Start()
	{

	}
	/// <summary>
	/// 継続処理
	/// </summary>
	void Update()
	{

	}

	public void InitParams( UserCard userCard = null )
	{
		// カードの座標位置を修正する
		Vector3 pos = this.transform.localPosition;																							// カードの座標位置を取得
		// Only x and y are zeroed; z keeps its value.
		pos.x = 0;																															// カードの座標位置[x]を修正する
		pos.y = 0;																															// カードの座標位置[y]を修正する
		this.transform.localPosition = pos;																									// カードの座標位置の更新
		
		// A null card still recentres the object but leaves the label and children unchanged.
		if(userCard == null)
		{
			return ; 
		}
		this.userCard = userCard;

		this._LabelName.text = userCard.Card.Label;															// カード名称を更新する
		
		// Each call with a card adds another CardStatus child; earlier ones are not removed here.
		GameObject cardStatus	= NGUITools.AddChild(this.gameObject, this._PrefabCardStatus);
		cardStatus.name	= "CardStatus";
		cardStatus.GetComponent<CardStatusCtrl>().Init(userCard, this.gameObject.layer);
	}
}
