/*
 * Compact enemy status display: rarity sprite, name, "Lv." label and an HP bar with a second
 * under-bar sprite behind it. SetHP snaps both bars to the new ratio. OnDamage tweens them
 * instead: the main bar over 0.6 s starting at once, and the under-bar over 1.2 s after a 0.8 s
 * delay. The under-bar therefore reaches the new value about 2.0 s after the main bar starts, so
 * the HP just lost stays visible for a while.
 */
using UnityEngine;
using Holoville.HOTween;

public class ScoutOrbStatusSimple : MonoBehaviour {
	
	/// <summary>
	/// SetRarity has no case for N, so passing N leaves the sprite as it was.
	/// </summary>
	public enum RarityUIType : int{
		N = 0,
		R = 1,
		SR = 2,
		UR = 3,
	}
	
	[SerializeField]	private UISprite	m_RaritySprite;
	[SerializeField]	private UILabel		m_EnemyNameLabel;
	[SerializeField]	private UILabel		m_LvLabel;
	[SerializeField]	private UILabel		m_HpLabel;
	[SerializeField]	private UIProgressBar	m_HpBar;
	[SerializeField]	private UISprite	m_HpUnderBar;

	private readonly	string	m_RaritySpriteName_R		= "beast_rarity_r2";
	private readonly	string	m_RaritySpriteName_SR		= "beast_rarity_r3";
	private readonly	string	m_RaritySpriteName_UR		= "beast_rarity_r4";

	private float m_HpBarDuration			= 0.6f;
	private float m_HpUnderBarDuration		= 1.2f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//レア度セット
	public void SetRarity(RarityUIType type){
		switch(type){
		case RarityUIType.R:	m_RaritySprite.spriteName	= m_RaritySpriteName_R;		break;
		case RarityUIType.SR:	m_RaritySprite.spriteName	= m_RaritySpriteName_SR;	break;
		case RarityUIType.UR:	m_RaritySprite.spriteName	= m_RaritySpriteName_UR;	break;
		}
	}

	// Lvセット
	public void SetLv(int lv ){
		m_LvLabel.text				= "Lv."+lv;
	}
	// 名前セット
	public void SetName( string name ){
		m_EnemyNameLabel.text			= name;
	}


	// HPセット
	public void SetHP(int currentHp,int maxHp ){
		// The ratio drives both bars, e.g. 45 of 60 gives 0.75 for the bar value and for the
		// under-bar's x scale.
		float		per			= (float)currentHp/(float)maxHp;
		m_HpBar.value			= per;
		m_HpUnderBar.transform.localScale = new Vector3(per, 1, 1);
	}

	/**
	 * ダメージ
	 */
	public void OnDamage(int currentHP,int maxHp){
		// Same ratio as SetHP, but both bars are animated instead of set directly.
		float		per		= (float)currentHP/ (float)maxHp;
		setHpBar(per);
		setHpUnderBar(per);
	}

	private void setHpBar(float ratio){
		var parms				= new TweenParms();
		parms.Prop("value",ratio);
		parms.Ease(EaseType.EaseOutSine);
		HOTween.To(m_HpBar, m_HpBarDuration, parms);
	}

	private void setHpUnderBar(float ratio){
		var parms				= new TweenParms();
		// Only the x scale carries the ratio; y and z stay at 1, matching SetHP.
		parms.Prop("localScale",new Vector3(ratio, 1, 1));
		parms.Delay(0.8f);
		parms.Ease(EaseType.Linear);
		HOTween.To(m_HpUnderBar.transform, m_HpUnderBarDuration, parms);
	}

}
