/*
 * Polls each frame for the Escape, Home and Menu keys, but only Escape does anything. Back is
 * ignored during a tutorial or while the purchase popup shows. Otherwise it closes the frontmost
 * layer in order: alert, then dialog, then popup. With none of these open, it falls back to footer
 * back navigation.
 */
using UnityEngine;

public class AndroidHardwareKeyManager : WhSingletonMonoBehaviour<AndroidHardwareKeyManager>
{
	void Start()
	{
	}

	void Update()
	{
		// Escapeキー
		if(Input.GetKeyDown(KeyCode.Escape)) {
			OnBackPressed();
		}
		// Homeキー
		else if(Input.GetKeyDown(KeyCode.Home)) {
			OnHomePressed();
		}
		// Menuキー
		else if(Input.GetKeyDown(KeyCode.Menu)) {
			OnMenuPressed();
		}
	}

	public void OnBackPressed()
	{
		if( WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial ||
			WhSingletonMonoBehaviour<PurchaseManager>.Instance.IsShowPurchasePopup() )
		{
			return;
		}

		if ( WhSingletonMonoBehaviour<WhDialogManager>.Instance.IsAlertShowing() ) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.CancelAlert();
		}
		else if ( WhSingletonMonoBehaviour<WhDialogManager>.Instance.IsDialogShowing() ) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.CancelDialog();
		}
		else if ( WhSingletonMonoBehaviour<PopupManager>.Instance.GetPopupCount() > 0 ) {
			WhSingletonMonoBehaviour<PopupManager>.Instance.ClickCloseFrontPopup();
		} else {
			CommonFooterCtrl.Back();
		}
	}
	
	void OnHomePressed()
	{
	}
	
	void OnMenuPressed()
	{
	}
}
