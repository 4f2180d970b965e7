/*
 * Popup for linking a Twitter account by PIN. One button fetches a PIN-code URL from the server
 * and opens it externally; the user then types the PIN back and sends it for registration. The
 * send button is swapped with a disabled copy as the input empties or fills. Init records whether
 * the popup came from the guild battle page, and that flag decides whether success and cancel
 * simply close the popup or also open an AP heal popup on whichever controller is in the scene.
 */
using System.Collections;
using UnityEngine;
using JsonFx.Json;

public class TwitterPinCodePopup : BasePopup
{
	public UIInput PinCodeInput;
	public GameObject SendPinCodeButton;			// 送信ボタン
	public GameObject SendPinCodeDisableButton;		// 送信無効ボタン
	
	private string pinCodeUrl;
	private bool fromGuildBattlePage;

	// 初期化
	public override void Init(System.Collections.Hashtable param)
	{
		// パラメータ更新
		if (param.ContainsKey("from_guild_battle_page")) {
			// The flag stays false when the key is absent; param itself must not be null.
			fromGuildBattlePage = (bool) param["from_guild_battle_page"];
		}

		gameObject.SetActive(true);
	}

	private IEnumerator GoToTwitterWebPage()
	{
		Coroutine<Data> coroutine = UsersApi.GetPinCodeURL();

		yield return coroutine.Wait;
		Data data = coroutine.Value;

		// エラーだった場合の処理
		if(data["_errors"]!=null){
			Debug.LogError(data["_errors"]);
			this.OnClickClose();
			yield break;
		}

		// Data's == treats a value-less Data as null, so an empty pin_code_url counts as missing,
		// just as an empty _errors entry counts as no error.
		if(data["pin_code_url"]==null){
			Debug.LogError("TwitterPinCodePopup: pin code is null failed");	
			this.OnClickClose();
			yield break;
		}

		this.pinCodeUrl = data["pin_code_url"].ToString();

		PageLinkUtil.Open(new WebViewLink("external", this.pinCodeUrl));
	}

	public void OnClickGetPinCode()
	{
		StartCoroutine(this.GoToTwitterWebPage());
	}

	// pinコード送信ボタン押下
	public void OnClickSendPinCode()
	{
		string text = this.PinCodeInput.value;

		// An empty PIN is rejected here as well as by the disabled send button.
		if (text.Length==0) {
			Debug.Log("TwitterPinCodePopup: pin code input field is empty value.");
			return;
		}

		StartCoroutine(this.sendPinCodeImpl(text));
		return;
	}

	// pinコード送信処理
	private IEnumerator sendPinCodeImpl(string pinCode)
	{
		Coroutine<Data> coroutine = UsersApi.RegisterPinCodeForTwitter(pinCode);

		yield return coroutine.Wait;
		Data data = coroutine.Value;

		// エラーだった場合の処理
		if (ApiCommon.HasError(data))
		{
			yield break;
		}

		if (!this.fromGuildBattlePage)
		{
			OnClickClose();
			WhDialogManager.Instance.ShowAlertDialog("認証が完了しました。", null);
		}

		// From the guild battle page, the popup stays open unless the user is now authorized; in
		// that case it closes and the Twitter heal popup opens instead of the alert.
		if (User.Me.UserTwitterParameter != null && User.Me.UserTwitterParameter.IsAuthorized && this.fromGuildBattlePage)
		{
			// PopupCtrl is used if present; otherwise the PopupCtrlForGuildBattleEventKing found
			// in the scene is used.
			if(FindObjectOfType(typeof(PopupCtrl)) != null)
			{
				PopupCtrl popup = (PopupCtrl)FindObjectOfType(typeof(PopupCtrl));
				OnClickClose();
				popup.ShowApTwHealPopup();
			}
			else
			{
				PopupCtrlForGuildBattleEventKing popup = (PopupCtrlForGuildBattleEventKing)FindObjectOfType(typeof(PopupCtrlForGuildBattleEventKing));
				OnClickClose();
				popup.ShowApTwHealPopup();
			}
		}
	}

	// 変更イベント
	public void OnChangeInput()
	{
		if (this.PinCodeInput.value.Length == 0)
		{
			this.SendPinCodeButton.SetActive(false);
			this.SendPinCodeDisableButton.SetActive(true);
		}
		else
		{
			this.SendPinCodeButton.SetActive(true);
			this.SendPinCodeDisableButton.SetActive(false);
		}
	}

	// キャンセルボタンが押されたとき
	public void OnClickCancel()
	{
		if (this.fromGuildBattlePage)
		{	
			// Cancelling from the guild battle page opens the plain AP heal popup instead of the
			// Twitter one.
			if(FindObjectOfType(typeof(PopupCtrl)) != null)
			{
				PopupCtrl popup = (PopupCtrl)FindObjectOfType(typeof(PopupCtrl));
				OnClickClose();
				popup.ShowApHealPopup();
			}
			else
			{
				PopupCtrlForGuildBattleEventKing popup = (PopupCtrlForGuildBattleEventKing)FindObjectOfType(typeof(PopupCtrlForGuildBattleEventKing));
				OnClickClose();
				popup.ShowApHealPopup();
			}
		}
		else
		{
			this.OnClickClose();
		}
	}
}
