/*
 * Registration screen for a new player name and invite code. Init puts back previously typed
 * values and hides the invite code field while the app is in review. The register button checks
 * the terms checkbox and a non-empty name before calling UsersApi.RegisterUser; a successful
 * result resumes the tutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserRegisterPage : BasePage {
    [SerializeField] UIInput input;
		[SerializeField] UIInput inputCode;
		
		[SerializeField]
		UISprite checkSprite;
		
		[SerializeField]
    GameObject InviteCodeBack;
    protected override BG_KIND GetBgKind() {
        return BG_KIND.None;
    }

    public override IEnumerator Init(Hashtable param) {
        if (WhSingletonMonoBehaviour<ApplicationManager>.Instance.InReview)
        {
            inputCode.gameObject.SetActive(false);
            InviteCodeBack.SetActive(false);
        }
        // "Input" and "InputCode" are the same keys that OnTapShowAgreements sends to the
        // agreements page, so typed text can be restored.
        if (param.ContainsKey("Input"))
        {
            input.value = param["Input"].ToString();
        }
			if (param.ContainsKey("InputCode"))
			{
				inputCode.value = param["InputCode"].ToString();
			}
        yield return null;
    }
    
    public void OnRegisterButtonClick() {
        string playerName = this.input.value.Trim();
		
			// The check sprite's enabled flag is the only record of agreement, and
			// CheckSpriteONOff flips it.
			if (!checkSprite.GetComponent<UISprite>().enabled)
			{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("利用規約に同意していません", null);
				return;
			}
			// A name made only of whitespace trims to length 0 and is rejected here.
			if (playerName.Length == 0)
			{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("プレイヤー名が空です", null);
				return;
			}
			
        StartCoroutine(onRegisterButtonClickImpl());
    }

    private IEnumerator onRegisterButtonClickImpl() {
        // The name is trimmed again here, while the invite code is sent exactly as typed.
        var registerCoroutine = UsersApi.RegisterUser(input.value.Trim(), inputCode.value, null, null);
        yield return registerCoroutine.Wait;
        Data loginData = registerCoroutine.Value;
        // Any "_errors" entry ends the coroutine without resuming the tutorial, so the page stays
        // open for another attempt.
        if (loginData["_errors"] != null) {
            yield break;
        }

        WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume(0f);
    }
    
    public void OnTapShowAgreements()
    {
        Hashtable dataHash = new Hashtable();
        dataHash.Add("UrlString", WhConst.WEB_PAGE_URL_AGREEMENTS);
			dataHash.Add("Input", input.value);
			dataHash.Add("InputCode", inputCode.value);
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("Agreements", "Prefab/Page/AgreementsPage", dataHash, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }
		
		public void CheckSpriteONOff()
		{
			if (checkSprite.GetComponent<UISprite>().enabled)
			{
				checkSprite.GetComponent<UISprite>().enabled = false;
			}
			else
			{
				checkSprite.GetComponent<UISprite>().enabled = true;
			}
		}
		
		
		
}
