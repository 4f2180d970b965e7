/*
 * Fills a status panel for a user card or beast: level, exp gauge, four stats in a plain or
 * leader-boosted label set, then skill rows or a single heart row. Init is a coroutine for cards
 * that builds the status, waits a frame, builds the skills and waits again; InitSynch does both at
 * once and picks heart or skills by IsBeast. Each path first moves the child hierarchy into the
 * given layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardStatusCtrl : MonoBehaviour {

	IUserUnit userCard;

	//レベル
	public UILabel elmLevelLabel;

	//経験値
	public UISprite elmExpGaugeSp;

	//コスト
	public UILabel elmCardCostLabel;

	//攻撃力群
	public UILabel elmAssaultAtkLabel;
	public UILabel elmAssaultDfnLabel;
	public UILabel elmMagicAtkLabel;
	public UILabel elmMagicDfnLabel;

	//リーダー補正のかかった攻撃力群
	public UILabel elmMainAssaultAtkLabel;
	public UILabel elmMainAssaultDfnLabel;
	public UILabel elmMainMagicAtkLabel;
	public UILabel elmMainMagicDfnLabel;

	//スキル情報
	public UIGrid skillGrid;
	public GameObject elmSkillPrefab;

	void Start () {
	
	}

	void Update () {
	
	}

	/// <summary>
	/// Recursively sets the layer on every descendant of tf, but not on tf itself.
	/// </summary>
	void ChangeLayer(Transform tf,int layer){

		foreach(Transform ttrr in tf){
			if(ttrr.gameObject.layer != layer)ttrr.gameObject.layer = layer;
			if(ttrr.childCount > 0){
				ChangeLayer(ttrr,layer);
			}
		}
	}

	/// <summary>
	/// カード詳細に情報反映
	/// </summary>
	/// <param name="userCard">User card.</param>
	public IEnumerator Init(UserCard userCard,int layer){
		InitCardStatus(userCard,layer,false);
		yield return 0;
		InitSkillStatus(userCard,layer);
		yield return 0;
	}

	public void InitSynch(IUserUnit userCard,int layer){
		
		InitSynch(userCard, layer, false);

	}

	public void InitSynch(IUserUnit userCard,int layer, bool isMain)
	{
		
		InitCardStatus(userCard, layer, isMain);
		if (userCard.IsBeast) InitHeartStatus((UserBeast)userCard, layer);
		else					InitSkillStatus((UserCard)userCard, layer);
		
	}

	void InitCardStatus(IUserUnit userCard,int layer, bool isMain){

		ChangeLayer(transform, layer);

		this.userCard  = userCard;

		int? maxLevel;
		if (userCard.IsBeast)
		{
			maxLevel = ((UserBeast)userCard).MaxLevel;
		}
		else
		{
			// Only cards set the cost label; for beasts it keeps its previous text.
			elmCardCostLabel.text = ((UserCard)userCard).Cost.ToString();
			maxLevel = ((UserCard)userCard).MaxLevel;
		}

		//レベル
		elmLevelLabel.text = userCard.Level + " / " + maxLevel;

		//経験値
		float exp = 0;
		// The gap check keeps the division from dividing by zero, leaving the gauge at 0; previous
		// 100, next 200 and exp 150 give 0.5.
		if(userCard.NextLevelExp - userCard.PrevLevelExp > 0){
			exp =  (float)(userCard.Exp - userCard.PrevLevelExp) / (userCard.NextLevelExp - userCard.PrevLevelExp);
		}
		elmExpGaugeSp.fillAmount = exp;

		//ステータス
		if( isMain )
		{
			elmMainAssaultAtkLabel		.gameObject.SetActive(true);
			elmMainAssaultAtkLabel.text = ((int)(userCard.AssaultAtk * GlobalSetting.instance.LeaderIncreaseRate)).ToString();
			elmMainAssaultDfnLabel		.gameObject.SetActive(true);
			elmMainAssaultDfnLabel.text = ((int)(userCard.AssaultDfn * GlobalSetting.instance.LeaderIncreaseRate)).ToString();
			elmMainMagicAtkLabel		.gameObject.SetActive(true);
			elmMainMagicAtkLabel.text 	= ((int)(userCard.MagicAtk * GlobalSetting.instance.LeaderIncreaseRate)).ToString();
			elmMainMagicDfnLabel		.gameObject.SetActive(true);
			elmMainMagicDfnLabel.text 	= ((int)(userCard.MagicDfn * GlobalSetting.instance.LeaderIncreaseRate)).ToString();
		}
		else
		{
			elmAssaultAtkLabel		.gameObject.SetActive(true);
			elmAssaultAtkLabel.text = userCard.AssaultAtk.ToString();
			elmAssaultDfnLabel		.gameObject.SetActive(true);
			elmAssaultDfnLabel.text = userCard.AssaultDfn.ToString();
			elmMagicAtkLabel		.gameObject.SetActive(true);
			elmMagicAtkLabel.text 	= userCard.MagicAtk.ToString();
			elmMagicDfnLabel		.gameObject.SetActive(true);
			elmMagicDfnLabel.text 	= userCard.MagicDfn.ToString();
		}
	}

	/// <summary>
	/// Spawns a heart row named by id, showing the heart's name and level as skill rows do.
	/// </summary>
	void InitHeartStatus(UserBeast userBeast, int layer)
	{
		// With no heart, no row is added but the grid is still repositioned.
		var beastHeart = userBeast.UserBeastHeart;
		if (beastHeart != null)
		{
			var skillGo = NGUITools.AddChild(skillGrid.gameObject, elmSkillPrefab);
			// The "01" prefix puts the heart before "02_skill" names; heart id 7 gives
			// "01_heart007".
			skillGo.name = "01_heart" + string.Format("{0:000}", beastHeart.Heart.Id);
			// Needed because this row is added after InitCardStatus has already set the layer.
			ChangeLayer(skillGo.transform, layer);
			var heartCtrl = skillGo.GetComponent<ElmSKillCtrl>();
			heartCtrl.levelLabel.text = beastHeart.Level.ToString();
			heartCtrl.nameLabel.text = beastHeart.Heart.Label;
		}

		skillGrid.Reposition();
	}

	void InitSkillStatus(UserCard userCard, int layer)
	{
		foreach (UserCardSkill skill in userCard.UserCardSkills)
		{
			var skillKind = (int)skill.Skill.KindEnum;

			var skillGo = NGUITools.AddChild(skillGrid.gameObject, elmSkillPrefab);
			// Kind 2 and id 45 give "02_skill2045".
			skillGo.name = "02_skill" + skillKind + string.Format("{0:000}", skill.Skill.Id);
			skillGo.GetComponent<ElmSKillCtrl>().Init(skill, layer);
		}

		skillGrid.Reposition();

		// Only the skill path moves the panel to this fixed position; the heart path leaves it
		// where it is.
		var pos = transform.localPosition;
		pos.x = 115;
		pos.y = -50;
		transform.localPosition = pos; 

	}
}
