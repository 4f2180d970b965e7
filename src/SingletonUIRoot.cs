/*
 * Singleton MonoBehaviour for the UI root, with empty Start and Update methods.
 */
using UnityEngine;

public class SingletonUIRoot : WhSingletonMonoBehaviour<SingletonUIRoot>
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
