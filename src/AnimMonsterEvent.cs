/*
 * Relays a monster's animation notifications, and plays its sound effects. Each handler first
 * returns if the object is destroyed; otherwise it invokes one of the public Action hooks or plays
 * a sound through the AudioManager singleton. The hooks start as empty lambdas, so invoking one
 * with no subscriber does nothing instead of throwing. Spawn sounds are throttled by one static
 * timestamp shared by every instance.
 */
using UnityEngine;
using System;

public class AnimMonsterEvent : HomeBehaviour
{
	public Action OnMonsterIdleEnd = () => {};
	public Action OnMonsterJumpPreEnd = () => {};
	public Action OnMonsterJumpEnd = () => {};
	public Action OnMonsterDeathEnd = () => {};
	
	// ガードアニメの回数
	int idleCount = 0;

	private void OnIdleEnd()
	{
		// 何故か破壊される
		if (base.gameObject == null)
		{
			return;
		}

		// When Random.value is 0.3, 0.3 × 2 = 0.6 casts to 0 and the threshold is 5. When it is
		// 0.7, 1.4 casts to 1 and the threshold is 4. The counter restarts after the hook fires.
		if((++idleCount) >= 5 - (int)(UnityEngine.Random.value*2)) // 4か5のどちらか
		{
			OnMonsterIdleEnd();
			idleCount = 0;
		}
	}

	private void OnJumpPreEnd()
	{
		// 何故か破壊される
		if (base.gameObject == null)
		{
			return;
		}

		OnMonsterJumpPreEnd();
	}

	private void OnJumpEnd()
	{
		// 何故か破壊される
		if (base.gameObject == null)
		{
			return;
		}

		OnMonsterJumpEnd();
	}

	private void OnDeathEnd()
	{
		// 何故か破壊される
		if (base.gameObject == null)
		{
			return;
		}

		OnMonsterDeathEnd();
	}

	private void SE_Jump()
	{
		// 何故か破壊される
		if (base.gameObject == null)
		{
			return;
		}

		ShotSE(AudioManager.HOME_SE.Slime_002);
	}

	private void SE_Spawn()
	{
		// 何故か破壊される
		if (base.gameObject == null)
		{
			return;
		}

		SpawnSE();
	}

	// 確率計算してSE再生
	private void SE_DeathVoice()
	{
		// 何故か破壊される
		if (base.gameObject == null)
		{
			return;
		}

		// The cut points split 0 to 99 into near sixths of 17, 16, 17, 17, 16 and 17 values.
		int rand = UnityEngine.Random.Range(0, 100);			// 0~99
		if(rand < 17){
			ShotSE(AudioManager.HOME_SE.Slime_006_1);
		}else if(rand < 33){
			ShotSE(AudioManager.HOME_SE.Slime_006_2);
		}else if(rand < 50){
			ShotSE(AudioManager.HOME_SE.Slime_006_3);
		}else if(rand < 67){
			ShotSE(AudioManager.HOME_SE.Slime_006_4);
		}else if(rand < 83){
			ShotSE(AudioManager.HOME_SE.Slime_006_5);
		}else{
			ShotSE(AudioManager.HOME_SE.Slime_006_6);
		}
	}

	private void SE_Explosion()
	{
		// This one has no destroyed-object guard, and it plays through HomeQuestCtrl instead of
		// the local ShotSE helper.
		if (UnityEngine.Random.value < 0.5f){
			this.HomeQuestCtrl.ShotSE(AudioManager.HOME_SE.Hero_006a);
		}else{
			this.HomeQuestCtrl.ShotSE(AudioManager.HOME_SE.Hero_006b);
		}
	}

	private void ShotSE(AudioManager.HOME_SE se)
	{
		WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE<AudioManager.HOME_SE>(se, 1f);
	}

	// 出現SEが短い間隔で続けて鳴るのを防ぐ．
	private static long lastSpawnSEAt = 0; 
	private void SpawnSE()
	{
		if (WhCommon.FromNow(lastSpawnSEAt) > 2.0f){
			lastSpawnSEAt = Times.Now.Ticks;
			WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE<AudioManager.HOME_SE>(AudioManager.HOME_SE.Slime_003, 1f);
		}
	}

}
