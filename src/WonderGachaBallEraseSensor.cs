/*
 * Sets its own collider as a trigger at start, then deactivates every object whose collider enters
 * it.
 */
using UnityEngine;

/// <summary>
/// ガチャでボールが飛び散る演出を行ったとき、
/// 下に置いておいたこのオブジェクトに触れたボールを見えなくする。
/// </summary>
public class WonderGachaBallEraseSensor : MonoBehaviour
{
	//ガラガラ
	[SerializeField]
	[Header( "ガラガラ本体を設定" )]
	WonderGachaLotteryMachine	m_Parent;
	
	void Start ()
	{
		//コライダー検出用にトリガーに
		var col = this.gameObject.GetComponent<Collider>();
		col.isTrigger = true;
		
	}
	
	void Update ()
	{
	}

	/// <summary>
	/// The entering object is not checked, so anything that reaches the sensor is hidden.
	/// </summary>
	void OnTriggerEnter ( Collider collider )
	{
		//非表示にさせる
		collider.gameObject.SetActive ( false ) ;
	}
}
