/*
 * Links to its parent drum and zeroes a counter; trigger entries have no effect.
 */
using UnityEngine;

public class WonderGachaMouthSensor : MonoBehaviour {
	[Header("親プレハブ（ガラガラ）を指定"),SerializeField]
	WonderGachaLotteryMachine m_Parent ;

	int m_Count = 0;

	void Start(){ m_Count = 0;}

	void Update () {
	}
	
    void OnTriggerEnter(Collider collider){
   }
	
}
