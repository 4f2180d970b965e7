/*
 * Parallel per-slot arrays: panel i and icon i belong to roulette slot i.
 */
using UnityEngine;

public class DartsGachaLill : MonoBehaviour
{
	public GameObject[] m_LillPanels;
	public GameObject[] m_LillIcons;
}
