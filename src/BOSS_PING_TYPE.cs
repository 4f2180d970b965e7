public enum BOSS_PING_TYPE
{
	Stand,	// 立ち絵
	Face,	// 魔獣顔（汎用アイコン）
	/// <summary>
	/// Appending after ChaseBanner keeps the values of Stand and Face unchanged.
	/// </summary>
	ChaseBanner,
}
