/*
 * Shows used heap against system memory in MB, refreshed each half second of real time.
 */
using UnityEngine;

[RequireComponent( typeof( UILabel ) ) ]
public class WhMemoryCounter : MonoBehaviour {

	const float Interval = 0.5f;

	UILabel				_LblMem;
	float				_LastUpdateTime;


	void Awake() {
		_LblMem = GetComponent<UILabel>();
	}

	void Start() {
		_LastUpdateTime = Time.realtimeSinceStartup;
	}

	void Update () {
		// 経過時間取得
		var elapsedTime   = Time.realtimeSinceStartup - this._LastUpdateTime;

		// 指定された経過時間超えたら
		if ( Interval <= elapsedTime ) {
			// Integer division by 1048576 turns bytes into whole MB, so 157286400 bytes shows as
			// 150. System memory is already reported in MB.
			_LblMem.text = ( Profiler.usedHeapSize / 1048576 ) + "/" + SystemInfo.systemMemorySize + " MB";

			// 次計算ができるように更新
			_LastUpdateTime = Time.realtimeSinceStartup;
        }
	}
}
