/*
 * Web view page for the agreements text that also carries the registration form's "Input" and
 * "InputCode" values. It hands those values back to the user registration page when the player
 * returns to it, so what was typed there is restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AgreementsPage : WebViewPage
{
	protected override AudioManager.BGM bgm
	{
		get
		{
			return AudioManager.BGM.Others;
		}
	}
	private string inputValue = string.Empty;
	private string inputCodeValue = string.Empty;

	/// <summary>
	/// The default URL is added only when absent, so a caller-supplied "UrlString" wins; either
	/// input value stays an empty string when its key is not passed.
	/// </summary>
	public override IEnumerator Init (Hashtable param )
	{
		if (!param.ContainsKey("UrlString")) {
			param.Add("UrlString", WhConst.WEB_PAGE_URL_AGREEMENTS);
		}
		if (param.ContainsKey("Input"))
			inputValue = param["Input"].ToString();
		if (param.ContainsKey("InputCode"))
			inputCodeValue = param["InputCode"].ToString();
			

		yield return StartCoroutine (base.Init (param));
	}

	/// <summary>
	/// Sends the stored values back under the same keys and forces the registration scene to
	/// refresh.
	/// </summary>
	public void OnClickBackToRegisterPage()
	{
		Hashtable regParam = new Hashtable();
		regParam.Add("Input", inputValue);
		regParam.Add("InputCode", inputCodeValue);
		
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("UserRegister", "Prefab/Page/UserRegisterPage", regParam, PageManager.REFRESH_TYPE.Force, false, true);
	}


}
