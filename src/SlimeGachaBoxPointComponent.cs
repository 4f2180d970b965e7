/*
 * Exposes an inspector-assigned array of box point objects through a read-only property.
 */
using UnityEngine;

public class SlimeGachaBoxPointComponent : MonoBehaviour {

	[SerializeField]
	private GameObject[] m_BoxPoints;

	public GameObject[] BoxPoints{
		get{
			return m_BoxPoints;
		}
	} 

}
