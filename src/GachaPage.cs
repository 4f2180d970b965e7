/*
 * Web-view page with the gacha top BGM; when param lacks UrlString, it fills in the rare gacha URL
 * before base initialisation.
 */
using UnityEngine;
using System.Collections;

public class GachaPage : WebViewPage
{
	string resultHtml;
	SecondsLog log;  

	protected override AudioManager.BGM bgm {
		get { return AudioManager.BGM.GachaTop; }
	}

	// Use this for initialization
	public override IEnumerator Init (Hashtable param = null) {
		if (!param.Contains("UrlString")) {
			param["UrlString"] = WhConst.WEB_PAGE_URL_GACHA_RARE;
		}
		yield return StartCoroutine(base.Init(param));
    }  	
}
