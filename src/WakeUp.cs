/*
 * Forwards Wake to the first active TutorialPage found, and throws if none exists.
 */
using UnityEngine;

public class WakeUp : MonoBehaviour
{
	public void Wake()
	{
		Object.FindObjectOfType<TutorialPage>().Wake();
	}
}
