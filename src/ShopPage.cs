/*
 * A shop screen whose Init just runs and waits for WebViewPage's initialization.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopPage : WebViewPage
{
	public override IEnumerator Init(System.Collections.Hashtable param)
	{
		yield return StartCoroutine (base.Init (param));
	}
}
