/*
 * One deck tab that shows its sprite, arrow and contents while selected.
 */
using UnityEngine;

/// <summary>
/// デッキの大文字タブ.
/// </summary>
public class Tabs : MonoBehaviour
{
	
	public UISprite tabSprite;
	
	public BoxCollider boxcollider;

	public UISprite arrow;

	public GameObject contents;

	public void setONOff(bool isSelected)
	{
		tabSprite.enabled = isSelected;
		// The collider is the inverse of selection, so only unselected tabs take clicks.
		boxcollider.enabled = !isSelected;
		arrow.GetComponent<UISprite> ().enabled = isSelected;
		contents.gameObject.SetActive (isSelected);
	}
	
}
