/// <summary>
/// スタンプピング
/// </summary>
public enum STAMP_PING_TYPE {
	/// <summary>
	/// Only Stamp is pinned to zero, so the thumb values follow as 1 and 2.
	/// </summary>
	Stamp = 0,		/// スタンプ
	ThumbOn,	/// サムズアップ
	ThumbOff,	/// ダウン
}
