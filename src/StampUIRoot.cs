/*
 * Holds the stamp-gacha UI parts assigned in the Inspector and hands them out through read-only
 * properties; StampGachaMain reads them to swap sprites, toggle objects and start animations.
 */
using UnityEngine;

public class StampUIRoot : MonoBehaviour
{
	//UIのフラッシュ
	[SerializeField]	private GameObject	m_GachaUIFlash = null;

	//ゲット時に表示するUI
	[SerializeField]	private GameObject	m_StampUIGet = null;

	//リミナが到着した時に表示するUI
	[SerializeField]	private GameObject	m_StampUIEnter = null;
	
	//ここまで来たよ（右用）
	[SerializeField]	private GameObject	m_StampText_R = null;

	//ここまで来たよ（左用）
	[SerializeField]	private GameObject	m_StampText_L = null;
	
	//リミナが来た時のテキスト
	[SerializeField]	private GameObject	m_StampTextEnter = null;
	
	//商品となるアイテムを表示するのに使う箱
	[SerializeField]	private GameObject	m_GetItem = null;
	
	//リミナ（右用）
	[SerializeField]	private GameObject	m_Limina_R = null;

	//リミナ（左用）
	[SerializeField]	private GameObject	m_Limina_L = null;
	
	//*------------------外部使用変数--------------------*
	//それぞれのパーツのアニメーションをさせるためによそから参照できるようにしておく
	public GameObject GachaUIFlash{		get{ return m_GachaUIFlash;}}
	/// <summary>
	/// StampGachaMain enables this object's Animator in Box_Open before playing the side-specific
	/// get clip.
	/// </summary>
	public GameObject StampUIGet{		get{ return m_StampUIGet;}}
	public GameObject StampUIEnter{		get{ return m_StampUIEnter;}}
	public GameObject StampText_R{		get{ return m_StampText_R;}}
	public GameObject StampText_L{		get{ return m_StampText_L;}}
	public GameObject StampTextEnter{	get{ return m_StampTextEnter;}}
	/// <summary>
	/// Its UITexture receives the reward icon downloaded in Effect_Init.
	/// </summary>
	public GameObject GetItem{			get{ return m_GetItem;}}
	public GameObject Limina_R{			get{ return m_Limina_R;}}
	/// <summary>
	/// Only one of the two Limina objects is used per draw, chosen by whether the step is in the
	/// left or the right list.
	/// </summary>
	public GameObject Limina_L{			get{ return m_Limina_L;}}
	//*-------------------------------------------------*
		
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
