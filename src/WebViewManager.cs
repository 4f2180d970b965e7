/*
 * Shows or hides the web view of whichever page is current, and forwards back navigation to it.
 * Each operation first looks up the current page object, and it does nothing or returns false when
 * that page is not a WebViewPage. Pausing the app hides the view, and resuming shows it again.
 */
using UnityEngine;

public class WebViewManager : WhSingletonMonoBehaviour<WebViewManager> {
	private void OnApplicationPause (bool pauseStatus) {
		if( pauseStatus ) {
			HideCurrentPageWebView();
		} else {
			ShowCurrentPageWebView();
		}
	}

	public void ShowCurrentPageWebView() {
		// The view stays hidden while a popup, alert, dialog or page load is showing, so resuming
		// does not bring it over them.
		if( !PopupManager.Instance.IsPopupShowing() && 
		    !WhDialogManager.Instance.IsAlertShowing() && 
		    !WhDialogManager.Instance.IsDialogShowing() && 
		    !PageManager.Instance.IsLoading() ) {
			SetWebViewActive( true );
		}
	}

	public void HideCurrentPageWebView() {
		SetWebViewActive( false );
	}

	private void SetWebViewActive( bool isActive ) {
		WebViewPage webPage = GetCurrentWebViewPage();
		if( webPage != null ) {
			webPage.SetWebViewActive( isActive );
		}
	}

	public bool GoBackCurrentPageWebView() {
		WebViewPage webPage = GetCurrentWebViewPage();
		if( webPage != null ) {
			return webPage.GoBackWebView();
		}
		return false;
	}

	public bool CanGoBackCurrentPageWebView() {
		WebViewPage webPage = GetCurrentWebViewPage();
		if( webPage != null ) {
			return webPage.CanGoBackWebView();
		}
		return false;
	}

	private WebViewPage GetCurrentWebViewPage() {
		GameObject go = PageManager.Instance.GetCurrentPageObject();
		if( go != null ) {
			BasePage page = go.GetComponent<BasePage>();
			if( page != null && page is WebViewPage ) {
				return (WebViewPage)page;
			}
		}
		return null;
	}
}
