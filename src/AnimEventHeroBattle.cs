/*
 * Receives animation events from the hero's battle clips and forwards them. Guard events go to
 * whatever HomeBattleCtrl is found in the scene, the win event plays a home sound effect, and the
 * face events switch expressions on the assigned HeroFaceCtrl.
 */
using UnityEngine;

public class AnimEventHeroBattle: MonoBehaviour 
{
	/// <summary>
	/// Assigned in the Inspector and used only by the OnFace_ handlers.
	/// </summary>
	[SerializeField]
	private HeroFaceCtrl heroFaceCtrl;

	// Use this for initialization
	void Start () 
	{

	}
		
	// Update is called once per frame
	void Update () 
	{

	}

	private void OnGuardStart()
	{		
		//ガード発動
		HomeBattleCtrl ctrl = FindObjectOfType<HomeBattleCtrl>();
		ctrl.OnGuardStart();
	}

    private void OnContinueEffect()
    {
        //ガードエフェクト第２フェイズ
        HomeBattleCtrl ctrl = FindObjectOfType<HomeBattleCtrl>();
        ctrl.OnContinueEffect();
    }

	private void OnStand()
	{
		//直立
	}

	private void SE_WIN()
	{
		// 勝１
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_014, 1);	
	}
	// 表情切り替え用
	private void OnFace_Warm()
	{
		heroFaceCtrl.Warm();
	}

	private void OnFace_Serious()
	{
		heroFaceCtrl.Serious();
	}
	private void OnFace_SeriousOpenMouth()
	{
		heroFaceCtrl.SeriousOpenMouth();
	}
	private void OnFace_Problem()
	{
		heroFaceCtrl.Problem();
	}

}
