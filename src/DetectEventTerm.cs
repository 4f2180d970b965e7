/*
 * Classifies the current event period by testing conditions in a fixed priority order and
 * returning the first match, or None if nothing matches.
 */
using UnityEngine;

public class DetectEventTerm {

	public static EventTermType GetEventTermType() {
		// A running tutorial overrides every event. The ranking-battle term splits on whether the
		// King event is open, so the plain King case below is reached only outside that term.
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial) {
			return EventTermType.Event_TutorialInProgress;
		} else if (GuildBattleEvent.InTerm()) {
			return EventTermType.Event_SpecialRuleBattle;
		} else if (SpecialRewardGuildBattleTerm.InTerm()) {
			return EventTermType.Event_SpecialRewarddBattle;
		} else if (GuildRankingBattle.InTerm() && !GuildBattleEventKing.IsOpen()) {
			return EventTermType.Event_NormalGrandprix;
		} else if (GuildRankingBattle.InTerm() && GuildBattleEventKing.IsOpen()) {
			return EventTermType.Event_RyugekiGrandprix;
		} else if (GuildBattleEventKing.InTerm()) {
			return EventTermType.Event_King;
		} else if (CaptureEvent.CurrentEvent() != null) {
			return EventTermType.Event_Capture;
		} else if (ScoutEvent.CurrentEvent() != null) {
			return EventTermType.Event_Scout;
		} else {
			return EventTermType.None;
		}
	}
}
