/*
 * Previews spreading all of the user's UpCost points across orb, dragon and skill cost, and once
 * confirmed sends that split to the server. Init and finishImpl each recompute the split from
 * User.Me with the same formula, so the two must change together. On success, finishImpl runs the
 * opener's initImpl callback, closes this popup and opens the finish popup with the before, after
 * and gain values.
 */
using System;
using System.Collections;
using UnityEngine;

public class AutoStatusAllocateConfirmPopup : BasePopup
{
	[SerializeField]
	private UILabel OrbContentLabel;

	[SerializeField]
	private UILabel DragonContentLabel;

	[SerializeField]
	private UILabel SkillContentLabel;

	[SerializeField]
	private UISprite CancelButton;

	[SerializeField]
	private UISprite FinishButton;



	private Action initImpl;



	public override void Init(Hashtable param = null)
	{
		base.Init();

		// param is indexed directly, so calling Init without a Hashtable throws, and "initImpl"
		// must be present because finishImpl calls it without a null check.
		this.initImpl = (Action)param["initImpl"];


		User me = User.Me;

		// 洗練値
		int backPoint = me.UpCost;

		// オーブコスト
		int beforeOrb = me.MaxDeckCost;
		// Every 4 points give 2 orb, 1 dragon and 1 skill, and a remainder of 1 to 3 is handed out
		// one point each in the order orb, dragon, skill. For UpCost 7: 7/4 = 1 and 7%4 = 3, so
		// orb gets +3, dragon +2 and skill +2, and for any non-negative value the three gains add
		// back up to UpCost.
		int afterOrb = beforeOrb + backPoint / 4 * 2 + (backPoint % 4 > 0 ? 1 : 0);

		// ドラゴンコスト
		int beforeDragon = me.MaxDeckCostBeast;
		int afterDragon = beforeDragon + backPoint / 4 + (backPoint % 4 > 1 ? 1 : 0);

		// スキルコスト
		int beforeSkill = me.MaxSkillCost;
		int afterSkill = beforeSkill + backPoint / 4 + (backPoint % 4 > 2 ? 1 : 0);



		OrbContentLabel.text = string.Format("{0} → [fff481]{1}(+{2})[-]", beforeOrb, afterOrb, (afterOrb - beforeOrb));
		DragonContentLabel.text = string.Format("{0} → [fff481]{1}(+{2})[-]", beforeDragon, afterDragon, (afterDragon - beforeDragon));
		SkillContentLabel.text = string.Format("{0} → [fff481]{1}(+{2})[-]", beforeSkill, afterSkill, (afterSkill - beforeSkill));
	}

	public void Close()
	{
		PopupManager.Instance.DestroyPopup(gameObject);
	}

	public void Finish()
	{
		StartCoroutine(finishImpl());
	}

	private IEnumerator finishImpl()
	{
		BlockManager.Instance.Show();

		User me = User.Me;

		// 洗練値
		int backPoint = me.UpCost;

		// オーブコスト
		int beforeOrbCost = me.MaxDeckCost;
		// This is the same split as in Init, recomputed from the current User.Me values when the
		// user confirms.
		int orbUpCost = backPoint / 4 * 2 + (backPoint % 4 > 0 ? 1 : 0);
		int afterOrbCost = beforeOrbCost + orbUpCost;

		// ドラゴンコスト
		int beforeDragonCost = me.MaxDeckCostBeast;
		int dragonUpCost = backPoint / 4 + (backPoint % 4 > 1 ? 1 : 0);
		int afterDragonCost = beforeDragonCost + dragonUpCost;

		// スキルコスト
		int beforeSkillCost = me.MaxSkillCost;
		int skillUpCost = backPoint / 4 + (backPoint % 4 > 2 ? 1 : 0);
		int afterSkillCost = beforeSkillCost + skillUpCost;

		Hashtable param = new Hashtable();
		param.Add("beforeOrb", beforeOrbCost);
		param.Add("afterOrb", afterOrbCost);
		param.Add("orbUpCost", orbUpCost);

		param.Add("beforeDragon", beforeDragonCost);
		param.Add("afterDragon", afterDragonCost);
		param.Add("dragonUpCost", dragonUpCost);

		param.Add("beforeSkill", beforeSkillCost);
		param.Add("afterSkill", afterSkillCost);
		param.Add("skillUpCost", skillUpCost);



		Coroutine<Data> coroutine = MyApi.CostUp(orbUpCost, dragonUpCost, skillUpCost);
		yield return coroutine.Wait;
		BlockManager.Instance.Hide();

		// On an error the coroutine stops with this popup still open, so the user can retry or
		// cancel.
		if (ApiCommon.HasError(coroutine.Value))
		{
			yield break;
		}


		AudioManager.Instance.PlayHomeSE(AudioManager.HOME_SE.LevelUp);
		initImpl();
		PopupManager.Instance.DestroyPopup(gameObject);
		PopupManager.Instance.CreatePopup("Prefab/StatusAllocate/AutoStatusAllocateFinishPopup", param);
	}
}
