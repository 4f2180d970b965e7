/*
 * Inspector settings for 2D skills: the delay before the buff or heal effect, and a flag for
 * whether to use it.
 */
using UnityEngine;

public class SkillEffectSettingFor2D : MonoBehaviour {
	[Header("（2Dスキルのみ）スキル演出を再生し始めてから何秒後にバフ演出を再生するか")]
	public float DelayBuffHealEffectFor2D;	//（2Dスキルのみ）スキル演出を再生し始めてから何秒後にバフ演出を再生するか
	[Header("↓をカスタムするかどうか")]
	public bool UseCustomDelayBuffHealEffectFor2D	= false;//↓をカスタムするかどうか
}
