using UnityEngine;

/// <summary>
/// バトル演出のタイミング（秒）。インスペクタで調整する全体設定で、SkillEffectSetting / SkillEffectSettingFor2D が個別に上書きする
/// </summary>
[System.Serializable]
public class SkillEffectTimingSetting
{
	public float ComboCutinWaitSecs1 = 1.3f, ComboCutinWaitSecs2 = 1.3f, ComboCutinWaitSecs3 = 1.3f, ComboCutinWaitSecs4 = 1.3f, ComboCutinWaitSecs5 = 1.3f;
	public float ComboCutinWaitSecs1For2D = 1.3f, ComboCutinWaitSecs2For2D = 1.3f, ComboCutinWaitSecs3For2D = 1.3f, ComboCutinWaitSecs4For2D = 1.3f, ComboCutinWaitSecs5For2D = 1.3f;
	public float ComboCutinWaitSecsForChain = 2.2f;
	public float DelayShowSkillName = 0.2f, DelayHideSkillName = 1.5f, DelayHideSkillNameFor2D = 1.5f;
	public float DelayShow3DSkillEffect = 0.3f, DelayShowDamageCount = 0.3f, DelayShowUI = 1.0f, DelayReturnCharaView = 0.5f;
	public float DelayBuffHealEffect = 0.5f, DelayBuffHealEffectForNoDamage = 0.2f, DelayDebuffEffect = 0.5f, _GlobalDelayBuffHealEffectFor2D = 0.5f;
	public float DelayPlayDragonReadySE = 0.5f, DelayPlayDragonSezeSSE = 0.3f, DelayPlayDragonSezeMSE = 0.6f, DelayPlayDragonSezeLSE = 0.9f;
	public float DelayShowBPGainLightEffect = 0.2f, DelayMovingBPGainLightEffect = 0.3f, DurationMovingBPGainLightEffect = 0.5f;
	/// <summary>1体目の被ダメから2〜5体目の被ダメまでの秒数</summary>
	public float[] DelayTimesShowSecondDamagedEffect = { 0.1f, 0.2f, 0.3f, 0.4f };
	public SkillEffectSetting.DamagedEffect _GlobalDamagedEffect = SkillEffectSetting.DamagedEffect.DamageA;
	/// <summary>BP獲得の光が通る3点（始点・制御点・終点）</summary>
	public Vector2[] BPGainLightPoints = { new Vector2(0f, -200f), new Vector2(-150f, 0f), new Vector2(-300f, 250f) };
}
