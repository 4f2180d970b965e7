/*
 * Inspector-driven test harness that plays battle effects on the BattleEffectCtrl attached to the
 * same GameObject. SkillEffectTest packs the inspector fields into an EffectParameterForTest and
 * starts the effect, keeping DisplayBlock shown until the completion callback hides it. The two
 * heart tests start the controller's heart coroutines directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Check_BattleEffect : MonoBehaviour {

	[Header("これにチェックを入れるとバフ、デバフエフェクトも表示される")]
	public bool ShowBuffAndDebuffEffect;


	[Header("スキルID")]
	public int EffectId;

	[Header("ドラゴンID")]
	public int BeastId;

	[Header("敵ターゲットの数")]
	public int TargetCount = 1;

	[Header("敵の表示に使うカード画像ID(敵ターゲット数と数を合わせること！！)")]
	public int[] TargetCardIds;

	[Header("ダメージ数（応援や回復スキルの場合は0をセットする）")]
	public int DamageCount;

	[Header("コンボ数")]
	public int ComboCount;

	[Header("コンボカットイン数")]
	public int CutinComboCount;

	public GameObject DisplayBlock;

	[Header("SE1")]
	public string m_SE1;

	[Header("SE2")]
	public string m_SE2;

	[Header("SkillKind")]
	public Skill.KIND m_SkillKind;

	[Header("EffectPrefab")]
	public GameObject m_EffectPfb;

	public void SkillEffectTest()
	{
		StartCoroutine (SkillEffectTestImpl());

	}

	IEnumerator SkillEffectTestImpl()
	{
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show();
		GuildDataManager.Instance.EnableUIUpdate = false;
		
		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();

		var log = new GuildBattleLog ();
		var ep = new EffectParameterForTest
		(
			log,
			null,
			EffectId,
			TargetCount,
			TargetCardIds,
			new int []{100,100,100,100,100},
			ShowBuffAndDebuffEffect,
			DamageCount,
			ComboCount,
			CutinComboCount,
			m_SE1,
			m_SE2,
			m_EffectPfb
		);

		var battleEffectCtrl = GetComponent<BattleEffectCtrl>();
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

        // DisplayBlock stays active until the completion delegate passed below deactivates it.
        DisplayBlock.SetActive(true);

		battleEffectCtrl.startEffect (ep, delegate() { DisplayBlock.SetActive(false); });


        yield return null;
	}




	public void HeartReadyEffectTest()
	{
		var battleEffectCtrl = GetComponent<BattleEffectCtrl>();
		StartCoroutine(battleEffectCtrl.InvokeHeartReadyImpl(1,true,null));

	}


	public void HeartEffectTest()
	{
		var battleEffectCtrl = GetComponent<BattleEffectCtrl>();
		var beast = Beast.Find(BeastId);
		// BeastId must name a beast that Beast.Find returns and that has at least one heart, since
		// only BeastHearts[0] is read.
		StartCoroutine(battleEffectCtrl.heartEffectImpl(beast.BeastHearts[0].Heart, BeastId, 1, true, null));
		
	}
}
