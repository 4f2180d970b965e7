/*
 * Drives the scout event from home. EnterEvent logs in, taps the event gate and closes the
 * tutorial popup if it shows. ScoutToHome adds one scout, firing its animation events by hand, and
 * takes the result back home. The tests check the scout requests in the server log and the labels
 * in the scene dump. Two subclasses run ScoutToHome on altered scout/scout replies: one lost scout
 * and one reply with no card.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ScoutTests : PlayerTest
{
	// From home during the sample event: the gate → the scout page, which explores and meets a card (scout/encounter).
	internal static void EnterEvent()
	{
		LogIn();
		Run("tap ScoutEventComponent OnToGateButton", "wait 100");
		// The tutorial popup may or may not appear, so it is closed only when found.
		if (Object.FindObjectOfType<ScoutPopupTutorial>() != null) Run("tap ScoutPopupTutorial OnCloseBtnAction", "wait 60");
	}

	// Into the event, one scout through its animation events and the result, back home.
	internal static void ScoutToHome()
	{
		EnterEvent();
		Run("tap ScoutPrepareFooter OnTouchScoutBtn", "wait 60", "tap ScoutScoutingFooter OnTouchUpLeftBtn", "wait 30",
			"tap ScoutAttackUICtrl Event_DamageUIActive", "tap ScoutGionNormal Event_AnimationCallback", "wait 30",
			"tap ScoutEnemyCtrl Event_ResultUIActive", "tap ScoutResultUICtrl Event_BackJudgeResultSelif", "wait 120");
	}

	[Fact]
	public void EncounterScoutAndHomeWithRewards()
	{
		EnterEvent();
		Assert.True(Requested("scout/encounter"));
		Assert.Contains("m_CardNameLabel \"アクア\"", GamePlayer.Show());
		Assert.Contains("m_NegotiationCountLabel \"500/500\"", GamePlayer.Show());
		// The scout button, the word chosen, then the animations' events as they fire
		Run("tap ScoutPrepareFooter OnTouchScoutBtn", "wait 60", "tap ScoutScoutingFooter OnTouchUpLeftBtn", "wait 30",
			"tap ScoutAttackUICtrl Event_DamageUIActive", "tap ScoutGionNormal Event_AnimationCallback", "wait 30");
		// The left button's word is sent as kind=1 for scout card 1.
		Assert.True(Requested("scout/scout user_scout_card_id=1&kind=1"));
		string shown = GamePlayer.Show();
		Assert.Contains("m_DamageNormalLabel \"200\"", shown);
		// The 200 damage takes the negotiation count from 500 to 300.
		Assert.Contains("m_NegotiationCountLabel \"300/500\"", shown);
		Run("tap ScoutEnemyCtrl Event_ResultUIActive", "tap ScoutResultUICtrl Event_BackJudgeResultSelif", "wait 120",
			"tap HomeMeCtrl ClearWaitForAttackTresure", "wait 200");
		Assert.Equal("HomeQuest", Application.loadedLevelName);
		Assert.Contains("Label \"ペニー 500P\"", GamePlayer.Show());
		Assert.Null(Object.FindObjectOfType<ScoutPopupFaild>());
		// The flag set on entering the encounter is cleared after the scout.
		Assert.False(Setting.ScoutEvent.BetweenEncountAndScout);
	}

	[Fact]
	public void NoStaminaShowsStaminaPopupThatRecoversSp()
	{
		LogIn();
		// Reflection sets the user's Sp to 0 and marks it as just updated, so no Sp has recovered
		// by the time of the scout.
		typeof(UserScout).GetProperty("Sp").SetValue(User.Me.UserScout, 0);
		typeof(UserScout).GetProperty("SpUpdatedAt").SetValue(User.Me.UserScout, (System.DateTime?)Times.Now);
		Run("tap ScoutEventComponent OnToGateButton", "wait 100");
		if (Object.FindObjectOfType<ScoutPopupTutorial>() != null) Run("tap ScoutPopupTutorial OnCloseBtnAction", "wait 60");
		Assert.Contains("m_BtnStaminaRecoverCenter", GamePlayer.Show());
		Run("tap ScoutPrepareFooter OnTouchScoutFullBtn");
		// With no Sp, the full scout button opens the stamina popup instead of sending a scout.
		Assert.False(Requested("scout/scout"));
		Assert.NotNull(Object.FindObjectOfType<ScoutPopupStamina>());
		Run("tap ScoutPopupStamina OnTouchUpRecovery");
		Assert.True(Requested("scout/recover_sp"));
	}

	[Fact]
	public void GiveUpEndsTheEncounterAndGoesHome()
	{
		EnterEvent();
		// The flag is set between the encounter and the scout.
		Assert.True(Setting.ScoutEvent.BetweenEncountAndScout);
		Run("tap ScoutPrepareFooter OnTouchGiveUpBtn", "tap ScoutPopupCancel OnTouchUpGiveUpBtn", "wait 60");
		Assert.True(Requested("scout/give_up"));
		Assert.False(Setting.ScoutEvent.BetweenEncountAndScout);
		Assert.Equal("HomeQuest", Application.loadedLevelName);
	}
}

// A scout that loses (no strike, HP left): home shows the failed popup, whose info purchase goes through scout/buy_info.
public class ScoutLostTests : PlayerTest
{
	/// <summary>
	/// A lost scout has no strike, and the card's level is set to 7, the value the failed popup
	/// must show.
	/// </summary>
	public ScoutLostTests() : base(("scout/scout.json", With("scout/scout.json", d => { d["result"]["strike"] = false; d["result"]["user_scout_card"]["level"] = 7; }))) { }

	[Fact]
	public void LostScoutShowsFailedPopupAtHomeThatBuysInfo()
	{
		ScoutTests.ScoutToHome();
		Assert.Equal("HomeQuest", Application.loadedLevelName);
		string shown = GamePlayer.Show();
		Assert.Contains("ScoutPopupFailed [ScoutPopupFaild", shown);
		Assert.Contains("m_LevelLabel \"7\"", shown);
		Assert.Contains("m_NegotiationCountLabel \"300/500\"", shown);
		Run("tap ScoutPopupFaild OnTouchUpBuy", "tap ScoutPopupInfoBuy OnTouchUpBuyBtn", "wait 30");
		Assert.True(Requested("scout/buy_info"));
		// The exact indentation is matched; the held 15000 drops to 14900 after the 100 spent.
		Assert.Contains("ScoutPopupBuyDone(Clone) [ScoutPopupBuyDone]\n      m_HasGuillLabel \"15000\"\n      m_WillGuillLabel \"14900\"\n      m_OrbNameLabel \"アクア\"", GamePlayer.Show());
	}
}

// A scout whose reply carries no card any more (the card is taken): the page still saves and goes home.
public class ScoutTakenTests : PlayerTest
{
	/// <summary>
	/// The card in the reply is set to JSON null rather than removed.
	/// </summary>
	public ScoutTakenTests() : base(("scout/scout.json", With("scout/scout.json", d => { d["result"]["user_scout_card"] = null; }))) { }

	[Fact]
	public void ScoutReplyWithoutCardStillGoesHome()
	{
		ScoutTests.ScoutToHome();
		Assert.Equal("HomeQuest", Application.loadedLevelName);
	}
}
