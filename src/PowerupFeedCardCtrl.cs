using UnityEngine;

/// <summary>
/// 進化と継承画面において素材にするカードを選ぶ画面で使われるサムネイルのコントローラ
/// </summary>
public class PowerupFeedCardCtrl : MonoBehaviour
{
	/// <summary>
	/// Thumbnail for a card or beast feed. isBeast decides which empty placeholder is shown.
	/// </summary>
	protected		System.Action	OnDecide			;
	private			bool			isBeast				;		// 素材がビーストかどうかのフラグ
	[SerializeField]	GameObject		cardThumbRoot		;		// ユーザカードの親オブジェクト
	[SerializeField]	GameObject		beastThumbRoot		;		// ビーストの親オブジェクト
	[SerializeField]	GameObject		unSelecetedCard		;		// 未選択カードプレハブ
	[SerializeField]	GameObject		unSelecetedBeast	;		// 未選択ビーストプレハブ

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// 初期化処理。
	/// </summary>
	/// <param name="userCard">ユーザカード情報</param>
	/// <param name="Ondecide">このサムネイルが押された時に実行する処理</param>
	/// <param name="isBeast">Is beast.</param>
	public void Init(IUserUnit userCard, System.Action Ondecide, bool isBeast)
	{
		this.OnDecide = Ondecide;																				// 処理の格納
		this.isBeast = isBeast;
		// isBeast must be set before ResetCard, because the placeholder choice reads it.
		ResetCard(userCard);																					// カードの再設定
	}
	/// <summary>
	/// このサムネイルが押された時の処理
	/// </summary>
	public void OnClick()
	{
		// OnDecide is called without a null check.
		OnDecide();																								// 格納した処理の実行
	}
	
	/// <summary>
	/// ユーザカード情報によるサムネイルの再構築処理
	/// </summary>
	/// <param name="userUnit">ユーザカード情報</param>
	public void ResetCard(IUserUnit userUnit)
	{
		bool blied	= ( userUnit != null ) ;																	// ユニットが設定されているか
		// With no unit, exactly one placeholder shows, chosen by isBeast.
		this.unSelecetedCard	.SetActive( ( blied == false && isBeast == false ) ? true : false ) ;					// 未選択時のオブジェクト（カード）
		this.unSelecetedBeast	.SetActive( ( blied == false && isBeast == true  ) ? true : false ) ;					// 未選択時のオブジェクト（ビースト）
		// Both roots are turned on together, but only the root that matches the unit's type gets a
		// child.
		this.cardThumbRoot		.SetActive( blied ) ;															// カード用オブジェクトの表示非表示
		this.beastThumbRoot		.SetActive( blied ) ;															// ビースト用オブジェクトの表示非表示
		foreach( Transform child in this.cardThumbRoot.transform )	{ Destroy( child.gameObject ) ; }
		foreach( Transform child in this.beastThumbRoot.transform )	{ Destroy( child.gameObject ) ; }
		if( blied )																									// ビースト、またはカードが存在する場合
		{ 
			// With a unit set, the type comes from the unit's own IsBeast, not from the isBeast
			// field.
			if(userUnit.IsBeast)
			{	// ビースト時の処理
				// Each call removes earlier children above and adds a new thumbnail.
				var obj = NGUITools.AddChild(this.beastThumbRoot,  ResourceUtil.LoadPrefab("Prefab/Card/ThumbBeastCtrl"));
				obj.GetComponent<ThumbBeastCtrl>().Init((Beast)userUnit.Unit, ThumbBeastCtrl.DECK_ICON.None);
			}
			else
			{	// ユーザカード時の処理
				var obj = NGUITools.AddChild(this.cardThumbRoot,  ResourceUtil.LoadPrefab("Prefab/Card/ThumbCardCtrl"));
				obj.GetComponent<ThumbCardCtrl>().Init((UserCard)userUnit, ThumbCardCtrl.DISPLAY_TYPE.Skill, ThumbCardCtrl.DECK_ICON.None);
			}
		}
	}
}
