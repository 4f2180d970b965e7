/// <summary>
/// 発見中ページ状態
/// </summary>
public enum ScoutPageState
{
	/// <summary>
	/// Values are implicit from 0, so inserting a member shifts every later value.
	/// </summary>
	Start,						//!< 開始中
	Drop,						//!< 落下中
	Touchdown,					//!< 着地(体力ゲージ演出)
	BeforeEncounter,			//!< エンカウント前演出
	Encounter,					//!< エンカウント表示演出
	BeforeTalk,					//!< 会話開始前演出
	Talk,						//!< 会話中
	Wait,						//!< 発見後待機中
	End,						//!< 終了
}
