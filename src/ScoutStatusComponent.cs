using UnityEngine;

/// <summary>
/// Thumbnail, name and forecast count for the scout target.
/// </summary>
public class ScoutStatusComponent : MonoBehaviour {

	[SerializeField]private ThumbCardCtrl	m_ThumbCardCtrl;	// サムネイルカード 
	/// <summary>
	/// Forecast value shown as an integer with no formatting.
	/// </summary>
	[SerializeField]private UILabel			m_ScoutNumLabel;	// 100%スカウトを達成するのに必要な足踏み数
	[SerializeField]private UILabel			m_OrbNameLabel;		// 名前

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	// サムネイルセット
	public void SetThumbNail( Card data )
	{
		m_ThumbCardCtrl.Init(data, ThumbCardCtrl.DISPLAY_TYPE.CardKind, ThumbCardCtrl.DECK_ICON.None);
	}

	// 名前
	public void SetName( string name ){
		m_OrbNameLabel.text = name;
	}

	// 必要スカウト回数
	public void SetForecastScoutNum( int num ){
		m_ScoutNumLabel.text = num.ToString();
	}

}
