/*
 * Relays calls from the king dragon object to the scene's KingDragonInfoCtrl: ending an
 * uninterruptible motion, restoring the camera, the defeat and damage effects, and closing the
 * dragon-prepare UI. Each method finds the controller on first use and reuses the cached reference
 * after that. The class also holds the attack, death and hint-attack animation clips as public
 * fields.
 */
using UnityEngine;

public class KingDragonCtrl : MonoBehaviour {
	public AnimationClip AttackAClip;
	public AnimationClip AttackBClip;
	public AnimationClip DeathClip;
	// の僥倖手ギルド戦王ドラゴンのヒントアタック（ギルド戦及びイベント戦共通→仕様的に今後も共通のままで対応可能）
	public AnimationClip HintAttackBFromIdleNormalClip;
	public AnimationClip HintAttackBFromIdleAngryClip;


	/// <summary>
	/// All five methods share this cache. Because of Unity's null check, a destroyed controller is
	/// searched for again on the next call.
	/// </summary>
	KingDragonInfoCtrl kingDragonInfoCtrl;
	// アニメーション再生途中でボタンを押して操作することを禁じる。
	// WaitForSeconds(clip.length) はメモリーに負担をかけそうなので使わないで対処したい。
	public void FinishAtomicMotion () {
     	if (kingDragonInfoCtrl == null)
       		kingDragonInfoCtrl = FindObjectOfType<KingDragonInfoCtrl>();
		// Tells the controller that the current motion has finished, so it can accept button input
		// again.
		kingDragonInfoCtrl.FinishPlayingAtomicMotion ();
	}

	//ダメージでの戦闘終了ではないとき（勝った時や撤退時）にもカメラを元に戻す
	public void SetNormalCameraAnimation () 
	{
     	if (kingDragonInfoCtrl == null)
       		kingDragonInfoCtrl = FindObjectOfType<KingDragonInfoCtrl>();
		kingDragonInfoCtrl.SetNormalCameraAnimation ();
	}
	//キングドラゴ死亡時にエフェクトを再生する
	public void Play2DDeatEffect ()
	{
     	if (kingDragonInfoCtrl == null)
       		kingDragonInfoCtrl = FindObjectOfType<KingDragonInfoCtrl>();
		kingDragonInfoCtrl.Play2DDefeatEffect ();
	}
	//キングドラゴンが2Dへ戻る前にダメージ表示をする
	public void PlayDamageSeatEffect () 
	{
     	if (kingDragonInfoCtrl == null)
       		kingDragonInfoCtrl = FindObjectOfType<KingDragonInfoCtrl>();
		kingDragonInfoCtrl.PlayDamageSeatEffect ();
	}

	//僥倖の手ドラゴンのプレゼント準備待機を閉じる
	public void PlayDragonPrepareClose ()
	{
     	if (kingDragonInfoCtrl == null)
       		kingDragonInfoCtrl = FindObjectOfType<KingDragonInfoCtrl>();
		kingDragonInfoCtrl.PlayRootUIDragonPrepareClose ();
	}
}
