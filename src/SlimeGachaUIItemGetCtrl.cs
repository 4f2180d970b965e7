/*
 * Shows exactly one rank object by hiding every entry of m_RankUIs, then enabling index rank.
 */
using UnityEngine;

public class SlimeGachaUIItemGetCtrl : MonoBehaviour {
	
	public GameObject[] m_RankUIs;
	
	public void changeRank(int rank = 0){
		for(int i =0; i< m_RankUIs.Length; ++i ){
			m_RankUIs[i].SetActive( false );
		}
		m_RankUIs[rank].SetActive(true);
	}
}
