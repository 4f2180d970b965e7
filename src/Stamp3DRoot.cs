/*
 * Holds inspector-set point icons, boxes and move durations behind read-only properties that
 * return the arrays themselves, and forwards StopHomeBGM to the m_StopHomeBGM action assigned by
 * the owner.
 */
using UnityEngine;

public class Stamp3DRoot : MonoBehaviour {
	
	//-----------------------------------------------------------------------
	#region
	
	public void StopHomeBGM() {
		// Invoked without a null check, so m_StopHomeBGM has to be assigned before StopHomeBGM is
		// called.
		m_StopHomeBGM();
	}
	public System.Action m_StopHomeBGM;
	
	public GameObject[] PointIcons {
		get {
			return this.m_PointIcons;
		}
	}
	public GameObject[] Boxes {
		get {
			return this.m_Boxes;
		}
	}
	public float[] LiminaMoveDuration {
		get {
			return this.m_LiminaMoveDuration;
		}
	}
	#endregion

	
	[SerializeField]
	private GameObject[] m_PointIcons;
	[SerializeField]
	private GameObject[] m_Boxes;
	[SerializeField]
	private float[] m_LiminaMoveDuration;
	
	//-----------------------------------------------------------------------
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
