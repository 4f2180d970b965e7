/*
 * Forwards ShowHeroBonusInfoEffect to the controller found on the named 3D root object in the
 * scene.
 */
using UnityEngine;

public class HeroBonusInfoCtrl : MonoBehaviour
{
	public void ShowHeroBonusInfoEffect()
	{
		GameObject.Find("3DObjRootForGuildBattleEventKing").GetComponent<BattleEffectCtrlForGuildBattleEventKing>().ShowHeroBonusInfoEffect();
	}

}
