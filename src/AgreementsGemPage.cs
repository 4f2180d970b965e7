/*
 * Web view page that, when the caller passes no "UrlString", defaults it to the gem agreements URL
 * before running the base initialization.
 */
using UnityEngine;
using System.Collections;
using System;

public class AgreementsGemPage : WebViewPage 
{
	private Action _closeCallback;

	public override IEnumerator Init(Hashtable param)
	{
		if (!param.ContainsKey("UrlString"))
		{
			param.Add("UrlString", WhConst.WEB_PAGE_URL_AGREEMENTS_GEM);
		}

		yield return StartCoroutine (base.Init (param));
	}
}
