/*
 * Shows a scout target's status: name, level, scout count, escape timer, rarity sprite, and
 * negotiation points as both a "current/max" label and a progress bar. Callers push each value in
 * through its own setter. SetHP either writes the bar at once or passes the ratio to setHPBar,
 * which tweens the bar's value with HOTween. The damage GameObjects, labels and animation state
 * names are exposed for other code to drive. The Animator is only cached in Awake.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class ScoutOrbStatus : MonoBehaviour {
	[SerializeField]private UILabel			m_CardNameLabel;					// カードの名前
	[SerializeField]private UILabel			m_TimeLabel;						// 逃げられるまでの時間
	[SerializeField]private UILabel			m_ScoutCountLabel;					// スカウト回数
	[SerializeField]private UILabel			m_NegotiationCountLabel;			// 残り交渉ポイント
	[SerializeField]private UIProgressBar	m_NegotiationProgressBar;			// 交渉ポイントプログレスバー
	[SerializeField]private UISprite		m_Rarity;							// レア度
	[SerializeField]private UILabel			m_LevelLabel;						// レベル

	/// <summary>
	/// Seconds to wait before the bar tween starts; setHPBar passes it to TweenParms.Delay.
	/// </summary>
	[SerializeField, Header("プログレスバーのアニメーションが始まるまでの時間")]
	private float						m_ProgressDelay		= 0.8f;

	/// <summary>
	/// Length in seconds of the bar tween in setHPBar.
	/// </summary>
	[SerializeField, Header("プログレスバーのアニメーション時間")]
	private float						m_ProgressDuration	= 0.8f;

	/// <summary>
	/// Easing curve for the setHPBar tween, editable in the Inspector.
	/// </summary>
	[SerializeField]
	private Holoville.HOTween.EaseType	m_EaseType			= Holoville.HOTween.EaseType.EaseOutSine;

	private Animator m_Animator;

	// ダメージアニメーション
	public	static readonly string	ANIME_DAMAGE_NORMAL			= "ScoutDamageNormal";
	/// <summary>
	/// Damage animation state names; this class never plays them itself.
	/// </summary>
	public	static readonly string	ANIME_DAMAGE_CRITICAL		= "ScoutDamageCritical";

	[SerializeField] private GameObject m_DamageNormalGO;
	public GameObject DamageNormalGO {
		get { return this.m_DamageNormalGO; }
	}

	[SerializeField] private GameObject			m_DamageCriticalGO;
	public GameObject DamageCriticalGO {
		get { return this.m_DamageCriticalGO; }
	}

	[SerializeField] private UILabel			m_DamageNormalLabel;
	public UILabel DamageNormalLabel {
		get { return this.m_DamageNormalLabel; }
	}

	[SerializeField] private UILabel			m_DamageCriticalLabel;
	public UILabel DamageCriticalLabel {
		get { return this.m_DamageCriticalLabel; }
	}

	void Awake(){
		m_Animator = gameObject.GetComponent<Animator> ();
	}

	// Use this for initialization
	void Start(){}
	
	// Update is called once per frame
	void Update(){}

	/**
	 * 逃げられるまでの時間
	 */
	public void SetEscapeTime(DateTime time){
		// The "mm:ss" format drops the hour part, so a time of 01:05:09 shows as "05:09".
		m_TimeLabel.text = time.ToString ("mm:ss");
	}
	/**
	 * スカウトした回数
	 */
	public void SetScoutCount(int count){
		m_ScoutCountLabel.text = count.ToString ();
	}
	/* レベルをセット */
	public void SetLevel( int level ){
		m_LevelLabel.text = level.ToString ();
	}
	/**
	 * 名前
	 */
	public void SetEnemyName(string name){
		m_CardNameLabel.text		= name;

	}
	/**
	 * 交渉ポイント
	 */
	public void SetHP(int max,int current,bool isAnime){
		// The label shows the raw numbers, e.g. current 30 and max 120 give "30/120".
		m_NegotiationCountLabel.text		= current+"/"+max;
		// Both operands are cast to float so the result is a fraction: 30/120 gives 0.25 instead
		// of integer 0.
		float ratio			= (float)current/(float)max;

		// With animation the bar eases to the ratio after the configured delay; without it the bar
		// jumps to the ratio at once.
		if ( isAnime ){
			setHPBar(ratio);
		}else{
			m_NegotiationProgressBar.value	= ratio;

		}
	}

	/**
	 * HPBarのアニメーション
	 */
	public void setHPBar(float ratio){
		// HOTween tweens the progress bar's "value" property from its current value to ratio, over
		// m_ProgressDuration, after m_ProgressDelay.
		var parms				= new TweenParms();
		// value
		parms.Prop("value",ratio);
		parms.Ease(m_EaseType);
		parms.Delay(m_ProgressDelay);

		HOTween.To(m_NegotiationProgressBar,m_ProgressDuration,parms);
	}


	/* レア度 */
	public void SetRarity(Card.RARITY rarity)
	{
		// Maps N, R, SR, UR and LG to sprites r1 through r5; any other RARITY value leaves the
		// current sprite unchanged.
		switch (rarity) {
		case Card.RARITY.N:
			m_Rarity.spriteName = "rarity_r1";
			break;
		case Card.RARITY.R:
			m_Rarity.spriteName = "rarity_r2";
			break;
		case Card.RARITY.SR:
			m_Rarity.spriteName = "rarity_r3";
			break;
		case Card.RARITY.UR:
			m_Rarity.spriteName = "rarity_r4";
			break;
		case Card.RARITY.LG:
			m_Rarity.spriteName = "rarity_r5";
			break;
		}
	}

	/// <summary>
	/// Same mapping as SetRarity, but uses the "beast_" sprite set.
	/// </summary>
	public void SetRarityForFaildPopup(Card.RARITY rarity)
	{
		switch (rarity) {
		case Card.RARITY.N:
			m_Rarity.spriteName = "beast_rarity_r1";
			break;
		case Card.RARITY.R:
			m_Rarity.spriteName = "beast_rarity_r2";
			break;
		case Card.RARITY.SR:
			m_Rarity.spriteName = "beast_rarity_r3";
			break;
		case Card.RARITY.UR:
			m_Rarity.spriteName = "beast_rarity_r4";
			break;
		case Card.RARITY.LG:
			m_Rarity.spriteName = "beast_rarity_r5";
			break;
		}
	}
}
