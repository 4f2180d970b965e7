/*
 * Turns on the Animator of one numbered orb when OnColor receives its index.
 */
using UnityEngine;

public class AnimEventGachaOrbRen : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}

	void OnColor(int index) {
		Debug.Log ("OnColor index:" + index );
		// The {0:00} format pads the index to two digits, so 3 finds Rotate03/J_GachaOrb03/orb.
		this.transform.Find(string.Format("J_Orb_Root/J_Orb/Rotate{0:00}/J_GachaOrb{0:00}/orb", index)).GetComponent<Animator>().enabled = true;
	}
}
