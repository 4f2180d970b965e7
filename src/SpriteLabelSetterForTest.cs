/*
 * One second after Start, assigns the text field to the SpriteLabel on the same object.
 */
using UnityEngine;
using System.Collections;

public class SpriteLabelSetterForTest : MonoBehaviour {
	public string text;
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(1f);
		this.GetComponent<SpriteLabel>().text = text;
	}
}
