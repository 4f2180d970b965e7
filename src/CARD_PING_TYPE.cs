/// <summary>
/// Card image kinds; Combined is 0, the default for an unset field.
/// </summary>
public enum CARD_PING_TYPE
{
	Combined,	// Card.IsDummy == true の場合に使われる汎用画像タイプ
	FaceUp,		// 通常顔アイコン
	Stand,		// 立ち絵
	Upper,		// 立ち絵の上半身
	Face512,	// ガチャ結果画面表示用の512の顔
	Face256,	// 顔（汎用アイコン）
	SkillCutin,	// スキルカットイン画像
	FaceHalfBlink,	// 半目を閉じた状態の顔（ガチャ画面等のアニメーションで利用）
	FaceBlink,	// 目を閉じた状態の顔（ガチャ等のアニメーションで利用）
	Stand512,	// 立ち絵512px(User Deck Edit)
}
