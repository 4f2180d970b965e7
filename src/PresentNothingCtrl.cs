/*
 * An empty MonoBehaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class PresentNothingCtrl : MonoBehaviour
{

	void Start()
	{
	
	}

	void Update()
	{
	
	}
}
