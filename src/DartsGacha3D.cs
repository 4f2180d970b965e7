/*
 * Holds the 3D roulette parts set in the Inspector: the spinning dart panel, the stopped panel
 * with its centre and rotating part, and the start and stop rings of prize slots. DartsGachaMain
 * reads them through the read-only properties.
 */
using UnityEngine;

public class DartsGacha3D : MonoBehaviour
{
	
	#region SerializeField
	
	[SerializeField]
	private GameObject m_DartsPanel;
	
	[SerializeField]
	private GameObject m_DartsPanelStop;
	
	[SerializeField]
	private GameObject m_Reversal;
	
	[SerializeField]
	private GameObject m_DartsPanelRoom;
	
	[SerializeField]
	private GameObject m_StopPanelCenter;
	
	[SerializeField]
	private GameObject m_StopPanelLill;
	
	[SerializeField]
	private GameObject m_StartPanelLill;
	
	[SerializeField]
	private GameObject m_StopPanelRotateControl;
	#endregion
	
	#region accessor
	
	public GameObject DartsPanel
	{
		get{ return m_DartsPanel;}
	}
	
	public GameObject DartsPanelStop
	{
		get{ return m_DartsPanelStop;}
	}
	
	public GameObject DartsPanelRoom
	{
		get{ return m_DartsPanelRoom;}
	}
	
	public GameObject Reversal
	{
		get{ return m_Reversal;}
	}
	
	public GameObject StopPanelCenter
	{
		get{ return m_StopPanelCenter;}
	}
	
	public GameObject StopPanelLill
	{
		get{ return m_StopPanelLill;}
	}
	
	public GameObject StartPanelLill
	{
		get{ return m_StartPanelLill;}
	}
	
	/// <summary>
	/// DartsGachaMain sets this object's z rotation so the hit slot lines up with the tap.
	/// </summary>
	public GameObject StopPanelRotate
	{
		get{ return m_StopPanelRotateControl;}
	}
	
	#endregion
	
	
	void Update()
	{
	}
	// Use this for initialization
	void Start ()
	{
	}
}
