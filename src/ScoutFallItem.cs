/*
 * Exposes the inspector-assigned moving object and animator of a falling item, read-only.
 */
using UnityEngine;

public class ScoutFallItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_MoveObject;
	[SerializeField]
	private Animator m_Animator;

	public GameObject MoveObject { get { return m_MoveObject; } }
	public Animator Animator { get { return m_Animator; } }
}
