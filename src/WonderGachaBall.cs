using UnityEngine;

public class WonderGachaBall : MonoBehaviour {

	public GameObject m_ChildGO;
	public GameObject m_Light;
	public Animator m_Animator;

	// Use this for initialization
	void Start () {

	}

	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Balls whose prefab has no animator simply get no light animation.
	/// </summary>
	public void EnableLightAnim()
	{
		if( m_Animator == null ){
			return;
		}
		m_Animator.enabled = true;
	}
}
