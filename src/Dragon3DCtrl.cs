/*
 * Forwards the end of a dragon attack to the scene's BattleEffectTestSetting, which is found once
 * by a scene search and then cached.
 */
using UnityEngine;

public class Dragon3DCtrl : MonoBehaviour {

	private BattleEffectTestSetting _BattleEffectTestSetting;
	private BattleEffectTestSetting BattleEffectTestSetting {
		get {
			// Unity's overloaded null check means a destroyed instance also counts as missing and
			// triggers a new search.
			if(_BattleEffectTestSetting == null) {
				_BattleEffectTestSetting = FindObjectOfType<BattleEffectTestSetting>();
			}
			return _BattleEffectTestSetting;
		}
		set {
			_BattleEffectTestSetting = value;
		}
	}

	public void DragonAttackEnd() {
		BattleEffectTestSetting.DragonAttackEnd();
	}
}
