/*
 * Gives a public hook that resumes the singleton TutorialManager, passing 0f to Resume.
 */
using UnityEngine;

public class TutorialStartEffectTrigger : MonoBehaviour
{
	public void OnTutorialStartEffectEnd()
	{
		WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume(0f);
	}
}
