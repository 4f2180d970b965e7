using UnityEngine;

public class AnimEventBossAttackImpact: MonoBehaviour 
{	
	// Use this for initialization
	void Start () 
	{

	}
		
	// Update is called once per frame
	void Update () 
	{

	}

	private void OnImpact()
	{
		// ダメージ表示
		HomeBattleCtrl ctrl = FindObjectOfType<HomeBattleCtrl>();
		ctrl.OnImpact();
	}
}
