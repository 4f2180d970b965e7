/*
 * Base popup: Init does nothing by default, and closing deactivates the object, then asks
 * PopupManager to destroy it.
 */
using UnityEngine;
using System.Collections;

public abstract class BasePopup : MonoBehaviour {

	public virtual void Init( Hashtable param = null ) {
		
	}

	public virtual void OnClickClose() {

		gameObject.SetActive( false );

		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup( gameObject );
	}
}
