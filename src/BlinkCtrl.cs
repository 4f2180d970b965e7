/*
 * Runs an endless coroutine that plays CharaBlink whenever the base layer is in CharaIdle, waiting
 * a random time between the static MinWaitSecs and MaxWaitSecs shared by every instance; Reborn
 * plays only from Faint.
 */
using UnityEngine;
using System.Collections;

public class BlinkCtrl : MonoBehaviour
{
	public static float MinWaitSecs;
	public static float MaxWaitSecs;

	IEnumerator Start()
	{
		while (true) {
			if (this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.CharaIdle")) {
				this.GetComponent<Animator>().Play("CharaBlink");
			}
			yield return new WaitForSeconds(Random.Range(MinWaitSecs, MaxWaitSecs));
		}
	}

	public void Faint()
	{
		this.GetComponent<Animator>().Play("Faint");
	}

	public void Reborn()
	{
		if (this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Faint")) {
			this.GetComponent<Animator>().Play("Reborn");
		}
	}
}
