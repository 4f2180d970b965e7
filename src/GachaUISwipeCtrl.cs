using UnityEngine;

/// <summary>
/// ガチャしたあとに出てくる吹き出しのスワイプ画像のスクリプトです
/// </summary>
public class GachaUISwipeCtrl : MonoBehaviour {

	/// <summary>
	/// 矢を引いたあとのスワイプ
	/// </summary>
	[SerializeField]
	private GameObject m_Swipe03;

	/// <summary>
	/// スタート処理
	/// </summary>
	void Start () {
	
	}
	
	/// <summary>
	/// アップデート
	/// </summary>
	void Update () {
	
	}

	/// <summary>
	/// 矢を引いたあとのスワイプのアクティブ設定関数
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void SetEnableUIPullSowrd( bool active )
	{
		// Fails with an exception if m_Swipe03 is not assigned in the Inspector.
		m_Swipe03.SetActive( active );
	}
}
