/*
 * On start, on Android, fetches a Java class's static instance object and calls its
 * LocalNotification method.
 */
using UnityEngine;

public class CallJavaCode : MonoBehaviour {

	// Use this for initialization
	void Start () {

		var oplayer = new AndroidJavaClass("jp.co.tornevel.ayakasi.MyUnityPlayerNativeActivity");
		var instance = oplayer.GetStatic<AndroidJavaObject>("instance");
        instance.Call("LocalNotification");
	}
}
