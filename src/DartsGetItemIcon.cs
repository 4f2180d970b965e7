/*
 * Exposes the prize icon object, whose material gets the hit prize texture, and its Animator, both
 * set in the Inspector.
 */
using UnityEngine;

public class DartsGetItemIcon : MonoBehaviour
{
	#region SerializeField
	
	[SerializeField]
	private GameObject m_ItemIconGO;
	
	[SerializeField]
	private Animator m_IconAnimator; 
	#endregion
	
	#region accessor
	
	public GameObject ItemIconGameObject
	{
		get{ return m_ItemIconGO;}
	}
	
	public Animator IconAnimator
	{
		get{ return m_IconAnimator;}
	}
	
	#endregion
}
