/// <summary>
/// スライム種別ID
/// </summary>
public enum SLIME_GROUP_ID
{
	Normal			= 1,		/// 通常
	Penny			= 2,		/// ペニー
	Ap				= 3,		/// AP
	/// <summary>
	/// Values from 4 differ from SLIME_ID, where the capture kinds start at 90.
	/// </summary>
	CaptureEvent	= 4,		/// 捕獲イベント
	ScoutEvent		= 5,		/// 活性イベント
}
