/*
 * Forwards one press and one release of the field-change area to HomeTouchCtrl, with touchStart
 * dropping repeated presses or releases; a press also shows the frames.
 */
using UnityEngine;

public class FieldChangeSwipeTrigger : HomeBehaviour
{
	private bool touchStart;

	public void OnPress()
	{
		if(touchStart) {
			return;
		}

		touchStart = true;

		HomeQuestCtrl.GetComponent<HomeTouchCtrl>().OnPressFieldChangeTrigger();
		HomeQuestCtrl.ShowFrames();
	}

	public void OnRelease()
	{
		if(!touchStart) {
			return;
		}
		touchStart = false;

		HomeQuestCtrl.GetComponent<HomeTouchCtrl>().OnReleaseFieldChangeTrigger();
	}
}
