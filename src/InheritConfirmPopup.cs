/*
 * Confirms a skill inheritance. Init reads the base card, the chosen skill, the ring item and the
 * decide action from the param table, then adds a skill row and an item-and-cost row under their
 * frames. Decide runs the stored action; cancel destroys only this popup.
 */
using System.Collections;
using UnityEngine;

public class InheritConfirmPopup : BasePopup
{
	[SerializeField] GameObject	skillFrame = null ;										// スキルベルト（スキル）
	[SerializeField] GameObject	itemFrame = null ;										// スキルベルト（アイテム）
	[SerializeField] GameObject listItemSkillCtrlPrefab = null ;						// リストアイテムスキルプレハブ
	[SerializeField] GameObject popupItemCtrlPrefab = null ;

	private UserCard		inheritUserCard = null ;									// 素材選択カード
	private UserCardSkill	inheritedUserCardSkill = null ;								// 被継承JスキルJ
	private UserItem		userItem = null ;											// 継承の儀指輪
	protected System.Action	OnDecide ;													// 選択するボタンを押下時に実行されるメソッド
	public	Skill			SKill{ get{ return skill;}}
	private Skill			skill								;						// スキル

	public override void Init(Hashtable param=null)
	{
		this.inheritUserCard		= (UserCard)param["inheritUserCard"];				// 素材選択カード
		this.inheritedUserCardSkill	= (UserCardSkill)param["inheritedUserCardSkill"];	// 継承スキル
		this.userItem				= (UserItem)param["userItem"];						// 継承の儀指輪
		// Init requires inheritedUserCardSkill in param; its Skill is cached for the SKill getter.
		this.skill					= this.inheritedUserCardSkill.Skill;				// スキル
		this.OnDecide				= (System.Action)param["OnDecide"];					// 決定ボタン

		// スキルベルト（スキル）
		GameObject skillSelect		= NGUITools.AddChild(this.skillFrame, this.listItemSkillCtrlPrefab) ; 
		skillSelect.GetComponent<ListItemSkillCtrl>().Init(this.inheritedUserCardSkill.Skill, null, ListItemSkillCtrl.BUTTON_TYPE.SkillDictionary, null, null, null, null);
		// アイテム表示
		GameObject popupItemCtrl	= NGUITools.AddChild(this.itemFrame.gameObject, this.popupItemCtrlPrefab) ;	// スキルベルト
		// The cost shown is the card's InheritPenny times an amount of 1, for one ring used.
		popupItemCtrl.gameObject.GetComponent<PopupUserItemCtrl>().Init(this.inheritUserCard, this.userItem, this.inheritUserCard.InheritPenny, 1);
	}
	
	// ポップアップを閉じるボタンが押された際の処理
	public void OnClickCancel()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}
	
	// スキルを継承するボタンが押された時の処理
	public void OnClickDecide()
	{
		// The popup is not closed here; InheritTabCtrl's action clears all popups only after a
		// successful request.
		this.OnDecide() ;
	}
	
}
