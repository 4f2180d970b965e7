/*
 * Every frame, once user models exist and the configured user id is found, writes the current
 * user's name into this object's UILabel.
 */
using UnityEngine;

public class SetUserLabel : MonoBehaviour {
	void Start () {
	}

	void Update () {
        if( User.Models != null ){
            var user = User.Find( WhSingletonMonoBehaviour<SettingManager>.Instance.UserId );
            if( user != null ){
                GetComponent<UILabel>().text = User.Me.Label;
            }
        }
	}
}
