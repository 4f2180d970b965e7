/*
 * Exposes inspector-set spawn points; SlimeGachaComponent parents one slime per result by index.
 */
using UnityEngine;

public class SlimeGachaSpawnPointComponent : MonoBehaviour {

	public GameObject[] SpawnPoints{
		get{
			return m_SpawnPoints;
		}
	}
	
	[SerializeField]
	private GameObject[] m_SpawnPoints;

}
