/*
 * Keeps the open popups in creation order under one NGUI panel, with optional close callbacks
 * keyed by popup object. Creating a popup adds it and a PopupBlock child under the panel, calls
 * BasePopup.Init and hides the page web view. Destroying one runs its callback, removes it and
 * shows the web view again. The newest active popup counts as the front one.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupManager : WhSingletonMonoBehaviour<PopupManager> {
	private GameObject cardDetailPopup;
	private GameObject _PanelObject;
	private GameObject PanelObject {
		get {
			// Unity's bool conversion is false for a destroyed object, so the panel is looked up
			// again whenever the cached one has been destroyed.
			if (!_PanelObject) {
				_PanelObject = GameObject.Find ("UISub2DCamera/00_PopupPanel");
			}
			return _PanelObject;
		}
	}

	private List<GameObject> popups = new List<GameObject> ();
	private Dictionary<GameObject, Action> onCloseDict = new Dictionary<GameObject, Action>();

	private GameObject findPopup(string prefabPath) {
		foreach (var popup in popups) {
			// The first match is the oldest popup created with that path.
			if (popup.name == prefabPath) {
				return popup;
			}
		}
		return null;
	}

	public GameObject CreatePopup(string prefabPath, System.Collections.Hashtable param = null, Action onClose = null) {
		GameObject obj = NGUITools.AddChild(PanelObject, ResourceUtil.LoadPrefab(prefabPath));
		NGUITools.SetChildLayer(obj.transform, obj.layer);
		GameObject block = NGUITools.AddChild(obj, ResourceUtil.LoadPrefab("Prefab/Common/PopupBlock"));
        // The name set here is what findPopup and DestroyPopup(string) compare against.
        obj.name = prefabPath;
        var basePopup = obj.GetComponent<BasePopup>();
        basePopup.Init (param);
		popups.Add (obj);
		if (onClose != null) {
			// Each new instance is a fresh key, so Add never meets a duplicate here.
			onCloseDict.Add (obj, onClose);
		}

		// Web表示をひっこめる
		var webViewManager = WhSingletonMonoBehaviour<WebViewManager>.Instance;

		webViewManager.HideCurrentPageWebView();

		return obj;
	}

	/// <summary>
	/// Prefabのオブジェクト版
	/// </summary>
	/// <returns>The popup.</returns>
	/// <param name="prefab">Prefab.</param>
	/// <param name="param">Parameter.</param>
	public GameObject CreatePopup(GameObject prefab, System.Collections.Hashtable param = null, Action onClose = null) {
		GameObject obj = NGUITools.AddChild(PanelObject, prefab);
		NGUITools.SetChildLayer(obj.transform, obj.layer);
		GameObject block = NGUITools.AddChild(obj, ResourceUtil.LoadPrefab("Prefab/Common/PopupBlock"));
        // These popups are named after the prefab rather than a path, so DestroyPopup(string) has
        // to be given the prefab's name for them.
        obj.name = prefab.name;
        var basePopup = obj.GetComponent<BasePopup>();
        basePopup.Init (param);
		popups.Add (obj);
		if (onClose != null) {
			onCloseDict.Add (obj, onClose);
		}

		// Web表示をひっこめる
		var webViewManager = WhSingletonMonoBehaviour<WebViewManager>.Instance;

		webViewManager.HideCurrentPageWebView();

		return obj;
	}


    public void DestroyPopup (string prefabPath) {
		GameObject obj = findPopup(prefabPath);
		if (obj != null) {
			DestroyPopup (obj);
		}
	}

	public void DestroyPopup (GameObject popup) {
        // Removal is delayed by one frame, so GetPopupCount still counts the popup until then.
        StartCoroutine(destroyPopupImpl(popup));
	}

    private IEnumerator destroyPopupImpl(GameObject popup) {
        // ここで遅延実行を挟んでいないと、Withdrawの際にホーム画面がくぼんで見える不具合がある
		yield return null;

		// The callback runs while the popup object still exists.
		execOnCloseIfExist (popup);

		NGUITools.Destroy (popup);
		popups.Remove (popup);

		// Web表示を再開
		var webViewManager = WhSingletonMonoBehaviour<WebViewManager>.Instance;
		webViewManager.ShowCurrentPageWebView();
    }

    public void DestroyAllPopup() {
		// Each close callback runs before its popup is destroyed; the loop walks a copy, so a
		// callback that opens another popup leaves that new popup open and tracked.
		var closing = new List<GameObject> (popups);
		foreach (var popup in closing) {
			execOnCloseIfExist (popup);
			NGUITools.Destroy (popup);
			
			// Web表示を再開
			var webViewManager = WhSingletonMonoBehaviour<WebViewManager>.Instance;
			webViewManager.ShowCurrentPageWebView();
		}
		popups.RemoveAll (closing.Contains);
	}

	public void DestroyFrontPopup() {
		var popup = FindFrontPopupObj ();
		if (popup != null) {
			DestroyPopup(popup);
		}
	}

	public int GetPopupCount() {
		return popups.Count;
	}

	/// <summary>
	/// ポップアップが表示されているかを返す
	/// </summary>
	/// <returns><c>true</c> if this instance is popup showing; otherwise, <c>false</c>.</returns>
	public bool IsPopupShowing() {
		return GetPopupCount () > 0;
	}

	public GameObject FindFrontPopupObj() {
		// Scans from the newest popup back, skipping inactive ones. For example, [A active, B
		// inactive] gives A, and the result is null when no popup is active.
		for (int i = popups.Count - 1; i >= 0; i--) {
			GameObject obj = popups [i];
			if (obj.activeSelf) {
				return obj;
			}
		}
		return null;
	}

	public void ClickCloseFrontPopup() {
		FindFrontPopupObj().GetComponent<BasePopup>().OnClickClose();
	}

	/// <summary>
	/// カード詳細ポップアップ表示
	/// </summary>
	/// <param name="userUnit">ユーザーの所有ユニット</param>
	public void CreateCardDetailPopup(IUserUnit userUnit, int index) {
		if (popups.Contains(cardDetailPopup)) {
			popups.Remove(cardDetailPopup);
		}
	
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		// The unit is passed under the key "userUnit"; the IUnit overload uses "unit" instead.
		param.Add("userUnit", userUnit);

		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/CardDetail/CardDetailPopup", param);
	}
	
	public void CreateCardDetailPopup(IUnit unit, int index) {
		if (popups.Contains(cardDetailPopup)) {
			popups.Remove(cardDetailPopup);
		}
	
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param.Add("unit", unit);

		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/CardDetail/CardDetailPopup", param);
	}

	private void execOnCloseIfExist(GameObject popup) {
		if (onCloseDict.ContainsKey (popup)) {
			// The entry is removed after the callback, so a popup destroyed twice fires its
			// callback only once.
			onCloseDict[popup]();
			onCloseDict.Remove (popup);
		}
	}
}
