using UnityEngine;

/// <summary>
/// Setting管理クラス
/// </summary>
public class SettingManager : WhSingletonMonoBehaviour<SettingManager>
{
	/// <summary>
	/// Whether a user ID entered on the device is used instead.
	/// </summary>
	public bool UseUserId { get; set; }		/// <summary>  オフラインの場合は端末側ユーザID入力を有効にする  </summary>
	/// <summary>
	/// Meaningful only while UseUserId is true.
	/// </summary>
	public int UserId { get; set; }			/// <summary>  端末側ユーザID  </summary>
}
