/*
 * Toggles tap prompts over the masks. AllHide remembers the scratched mask ID and hides every
 * circle and the text; RemainShow re-shows the text and every circle except index ID-1.
 */
using UnityEngine;

public class ScratchGachaTap : MonoBehaviour 
{

	[SerializeField]
	private GameObject[] m_CircleGos;
	
	public GameObject m_TapText;
	
	private int m_VisibleID;
	
	public void AllHide(int id)
	{
		m_VisibleID = id;
		m_TapText.SetActive(false);
		foreach(var go in m_CircleGos)
		{
			go.SetActive(false);
		}
	}
	
	/// <summary>
	/// For example, after AllHide(2), circle 1 stays hidden and the others reappear.
	/// </summary>
	public void RemainShow()
	{
		for(int i = 0; i < m_CircleGos.Length; ++i)
		{
			if(m_VisibleID == i+1)
			{
				m_CircleGos[i].SetActive(false);
			}
			else
			{
				m_CircleGos[i].SetActive(true);
			}
		}
		m_TapText.SetActive(true);
	}


	void OnDestroy()
	{
		m_CircleGos = null;
		m_TapText = null;
	}
}
