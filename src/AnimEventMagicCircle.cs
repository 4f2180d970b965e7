using UnityEngine;
using System;

public class AnimEventMagicCircle: MonoBehaviour 
{
	public Action OnCircleOnShowEnd = ()=>{};
	public Action OnCircleOnHideEnd = ()=>{};

	// Use this for initialization
	void Start () 
	{

	}
		
	// Update is called once per frame
	void Update () 
	{

	}

	private void OnShowEnd()
	{
		OnCircleOnShowEnd();
	}
		
	private void OnHideEnd()
	{
		OnCircleOnHideEnd();
	}
}
