/*
 * Holds an inspector-assigned array of ball objects; Exit simply hides this object.
 */
using UnityEngine;

public class ItemBallCtrl : MonoBehaviour
{
	public GameObject[] m_ball;

	void Start()
	{

	}

	void Update()
	{

	}

	public void Exit()
	{
		gameObject.SetActive(false);
	}
}
