/*
 * Shows the hero's stamina on a badge and a countdown to the next recovery, recomputed once a
 * second from the user's stored stamina and last-update time.
 */
using UnityEngine;
using System.Collections;

public class BossStaminaCtrl : MonoBehaviour {

	[SerializeField]
	private UILabel timeLabel;

	[SerializeField]
	private BadgeCtrl badgeCtrl;

	private static int TEST_MAX_STAMINA = 3;

	void Start() {
		SetStamina();
		StartCoroutine(UpdateStamina());
	}

	private IEnumerator UpdateStamina() {
		while (true) {
			SetStamina();
			yield return new WaitForSeconds(1);
		}
	}

	private void SetStamina() {
		int stamina = User.Me.Stamina;
		long lastUpdateStaminaTick = User.Me.LastUpdateStamina.Value.Ticks;
		long nowTick = Times.Now.Ticks;
		// Recovery is computed only below the cap; at or above it the stored value goes to the
		// badge unchanged and the label is left as it was.
		if (stamina < TEST_MAX_STAMINA) {
			if (nowTick - lastUpdateStaminaTick > 
			    WhCommon.SecToNanoSec(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.BEAST_REPAIR_BP_SEC)){
				// StaminaBP回復量を算出して上限値未満であれば加算する
				int recover = (int)((nowTick - lastUpdateStaminaTick) / WhCommon.SecToNanoSec(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.BEAST_REPAIR_BP_SEC));
				// Whole elapsed intervals are added to a local copy only. For example, stamina 1
				// with 2.5 intervals elapsed gets recover 2 and becomes 3; stamina 2 would reach 4
				// and is capped to 3.
				stamina += recover;
				stamina = (stamina <= 3 ? stamina : 3);
			} else {
				// メニュー表示
				if (timeLabel != null) {
					float displaySec = WhCommon.NanoSecToSec(
						WhCommon.SecToNanoSec(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.BEAST_REPAIR_BP_SEC) 
						- (nowTick - lastUpdateStaminaTick)
					);
					// Splits the remaining seconds into minutes and seconds; for example, 125.4
					// gives 2 and 5.
					int minSec = (int)displaySec / 60;
					int restSec = (int)(displaySec - minSec * 60);
					timeLabel.gameObject.SetActive(true);
					timeLabel.text = string.Format("回復まで{0}分{1}秒", minSec, restSec);
				}
			}
		}

		badgeCtrl.Init(stamina);
	}
}
