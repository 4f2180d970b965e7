/*
 * One deck equipment tab that shows its highlight and blocks re-clicking while selected.
 */
using UnityEngine;

/// <summary>
/// デッキの装備タブ.
/// </summary>
public class Tab : MonoBehaviour
{
	
	public BoxCollider collider;
	
	private bool isSelected;
	
	public int tabNo;
	
	public GameObject ga;
	
	public void setSelected( bool isSelected)
	{
		this.isSelected = isSelected;
		if(ga != null)
		{
			ga.SetActive(isSelected);
		}
		// A selected tab turns its collider off, so it cannot be clicked again.
		collider.enabled = !isSelected;
	}
	
}
