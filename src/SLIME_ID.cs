/// <summary>
/// スライム種別ID
/// </summary>
public enum SLIME_ID
{
	Normal			= 1,		/// 通常
	Penny			= 2,		/// ペニー
	Ap				= 3,		/// AP
	/// <summary>
	/// Capture and scout kinds sit at 90 and above, apart from 1 to 3.
	/// </summary>
	CaptureNormal	= 90,		/// 捕獲通常
	CaptureRare		= 91,		/// 捕獲レア
	Scout			= 95,		/// 活性
}
