/*
 * Gives animation events a method that destroys this component's whole game object.
 */
using System;
using UnityEngine;


public class CommonAnimationEvent : MonoBehaviour
{
	public void SelfDestroy(){
		UnityEngine.Object.Destroy (this.gameObject);
	}
}
