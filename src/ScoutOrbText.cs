using UnityEngine;

/// <summary>
/// Speech bubble with the monster's intro text, name and level, played in and out by the named
/// animation states.
/// </summary>
public class ScoutOrbText : MonoBehaviour {

	// トークアウトアニメーション
	public	static readonly string	ANIME_TEXT_IN			= "ScoutOrbText_in";
	public	static readonly string	ANIME_TEXT_OUT			= "ScoutOrbText_out";

	[SerializeField] private UILabel m_TalkLabel;
	[SerializeField] private UILabel m_NameLabel;
	[SerializeField] private UILabel m_LvLabel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/**
	 * 紹介文
	 */
	public void SetTalk(string talk){
		m_TalkLabel.text		= talk;
	}
	/**
	 * 名前
	 */
	public void SetName(string name){
		m_NameLabel.text		= name;
	}

	/**
	 * レベル
	 */
	public void SetLevel(int lv){
		// Shows the bare number, with no "Lv." prefix, unlike ScoutOrbStatusSimple.
		m_LvLabel.text			= lv.ToString();
	}

}
