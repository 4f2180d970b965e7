/*
 * Debug overlay for average frame rate plus build and server info. Update counts frames, and once
 * INTERVAL_SEC of unscaled real time has passed it divides the frame count by the elapsed time. It
 * then writes the commit id, the FPS, a battle-start marker and the API and PubSub base URLs, and
 * resets the count and the timer.
 */
using UnityEngine;

[RequireComponent( typeof( UILabel ) ) ]
public class WhFPSCounter : MonoBehaviour {

	public float	INTERVAL_SEC = 0.5f;

	string				_CommitId = string.Empty;

	UILabel				_LblFps;
	float				_LastUpdateTime;
	int					_Frame;


	void Awake() {
		_LblFps = GetComponent<UILabel>();
	}

	void Start() {
		_LastUpdateTime = Time.realtimeSinceStartup;

		// Optional CommitId text asset in Resources, and without it the prefix stays empty.
		var asset = Resources.Load<TextAsset>( "CommitId" );
		if( asset != null ) {
			_CommitId = "Commit Id: " + asset.ToString();
		}
	}

	void Update () {
		// カウント加算
		_Frame++;

		// 経過時間取得
		float elapsedTime   = Time.realtimeSinceStartup - this._LastUpdateTime;

		// 指定された経過時間超えたら
		if ( INTERVAL_SEC <= elapsedTime ) {
			// 1フレームあたりの平均FPS計算.
			float framePerSec = _Frame / elapsedTime;

            var checkBattle = "";
            if( LocalSetting.GetIsBattleStart() ) {
                checkBattle += " [FFFF00]※バトルから起動モードです[-]";
            }

			// FPS表示
            _LblFps.text = _CommitId + "FPS:" + ((int)framePerSec) + checkBattle +
                          "\nAPI : " + WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.UrlBase() +
                           "\nPubSub : " + WhSingletonMonoBehaviour<PubSubManager>.Instance.UrlBase();

			// 次計算ができるように更新
			_LastUpdateTime = Time.realtimeSinceStartup;
			_Frame			= 0;
		}
	}
}
