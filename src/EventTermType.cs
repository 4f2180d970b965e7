public enum EventTermType
{
	Event_TutorialInProgress, // チュートリアル中
	Event_Capture,           // 魔獣捕獲
	Event_Scout,             // カード捜索
	Event_SpecialRuleBattle, // スペシャル上級戦（特殊ルール戦）
	Event_SpecialRewarddBattle, // スペシャル上級戦（ドロップ報酬戦）
	Event_NormalGrandprix, // 大闘技会
	Event_RyugekiGrandprix, // 決闘イベント
	Event_King, // 王ギルドイベント.
	/// <summary>
	/// None is last, so an unset field reads as Event_TutorialInProgress, not None.
	/// </summary>
	None,	// 上記以外
}
