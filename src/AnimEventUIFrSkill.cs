using UnityEngine;

public class AnimEventUIFrSkill : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	//skill発動エフェクトアニメーションタイミングでSEを発動処理
	void OnSE()
	{
		// Called by an animation event on the skill effect, so the sound plays in time with the
		// animation.
		AudioManager.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_06, 1.0f);
	}
}
