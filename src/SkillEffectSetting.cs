/*
 * Inspector settings for a skill's damage effect: which effect to use, the UI-restore delay and
 * per-target delays, plus flags for each custom value. TurnSkillEffectWaiting clears the static
 * BattleEffectCtrl.SkillEffectWaiting flag.
 */
using UnityEngine;

public class SkillEffectSetting : MonoBehaviour {
	[Header("被ダメ演出の種類")]
	public DamagedEffect _DamagedEffect;	//被ダメ演出の種類
	[Header("最後の被ダメ演出再生開始から何秒後にUIを戻すか")]
	public float _DelayShowUI						= 1.0f;	//最後の被ダメ演出再生開始から何秒後にUIを戻すか
	[Header("1体目の被ダメエフェクト再生開始から何秒後に2-5体目の被ダメエフェクトを再生させるか")]
	public float[] DelayTimesShowSecondDamagedEffect;	//1体目の被ダメエフェクト再生開始から何秒後に2-5体目の被ダメエフェクトを再生させるか
	[Header("↓をカスタムするかどうか")]
	public bool UseCustomDelayTiemsShowSecondDamagedEffect;	//↓をカスタムするかどうか
	[Header("↓をカスタムするかどうか")]
	public bool UseCustomDamagedEffect				= false;//↓をカスタムするかどうか
	[Header("↓をカスタムするかどうか")]
	public bool UseDelayShowUI						= false;//↓をカスタムするかどうか

	private void TurnSkillEffectWaiting () {
		BattleEffectCtrl.SkillEffectWaiting = false;
	}

	public enum DamagedEffect {
		DamageA	= 0,
		DamageB	= 1,
		DamageC	= 2
	}

}
