/*
 * Describes one step of a tutorial: a kind (story, waiting for a user action, timed wait, pause,
 * save and others) and the data that kind needs. Each constructor fixes the kind and fills only
 * the fields that kind uses, leaving the rest at their defaults. The Is methods let callers branch
 * on the kind. A story step holds either a ready Story or a factory that builds one when it is
 * read.
 */
using System;
using UnityEngine;

public class TutorialData {
	public TutorialType tutorialType;
	public TutorialProgress tutorialProgress;

	/// <summary>
	/// Set only by the factory constructor, and read through story when no ready Story was given.
	/// </summary>
	private Func<Story> makeStory;
	private Story _story;

	public TutorialActionType tutorialActionType;
	public TutorialActionTypeOverrideSetting tutorialActionTypeOverrideSetting;

	public float waitTime;

	public Vector3 adujstArrow = Vector3.zero;

	public TutorialData( TutorialType tutorialType ) {
		this.tutorialType = tutorialType;
	}

	public TutorialData( Story story ) {
		tutorialType = TutorialType.Story;
		_story = story;
	}

	public TutorialData( Func<Story> makeStory ) {
		tutorialType = TutorialType.Story;
		this.makeStory = makeStory;
	}

	/// <summary>
	/// Builds a step that waits for the player to perform actionType. adjustArrow is stored in
	/// adujstArrow, and action is kept for a TutorialManager to be passed to it.
	/// </summary>
	public TutorialData( TutorialActionType actionType, Action<TutorialManager> action, Vector3 adjustArrow, TutorialActionTypeOverrideSetting overrideSetting = TutorialActionTypeOverrideSetting.None ) {
		tutorialType = TutorialType.WaitUserAction;
		tutorialActionType = actionType;
		tutorialActionTypeOverrideSetting = overrideSetting;
		this.action = action;
		adujstArrow = adjustArrow;
	}


	public TutorialData( TutorialType tutorialType, float waitTime ) {
		this.tutorialType = tutorialType;
		this.waitTime = waitTime;
	}

	public TutorialData( TutorialType tutorialType, TutorialProgress tutorialProgress ) {
		this.tutorialType = tutorialType;
		this.tutorialProgress = tutorialProgress;
	}

	public TutorialData( TutorialType tutorialType, Action<TutorialManager> action ) {
		this.tutorialType = tutorialType;
		this.action = action;
	}


	/// <summary>
	/// A ready Story takes precedence. Otherwise makeStory is called on every read, so nothing is
	/// cached and each read gets whatever the factory returns. Steps built without either one have
	/// no story to give.
	/// </summary>
	public Story story {
		get{
			if( _story == null ) {
				return makeStory();
			}

			return _story;
		}
		private set {
			_story = value;
		}
	}

	public Action<TutorialManager> action { get; private set; }

	public bool IsStory() {
		return ( tutorialType == TutorialType.Story );
	}

	public bool IsWaitUserAction() {
		return ( tutorialType == TutorialType.WaitUserAction );
	}

	public bool IsWaitAction() {
		return ( tutorialType == TutorialType.WaitAction );
	}

	public bool IsNoWaitAction() {
		return ( tutorialType == TutorialType.NoWaitAction );
	}

	public bool IsPause() {
		return ( tutorialType == TutorialType.Pause );
	}

	public bool IsSave() {
		return ( tutorialType == TutorialType.Save );
	}

	public bool IsWait() {
		return ( tutorialType == TutorialType.Wait );
	}

	/// <summary>
	/// Compares only the stored action type; tutorialActionTypeOverrideSetting plays no part in the
	/// check.
	/// </summary>
	public bool CheckTutorialActionType( TutorialActionType actionType ) {
		return tutorialActionType == actionType;
	}

	public enum TutorialType {
		None,
		Story,
		WaitUserAction,
		WaitAction,
		NoWaitAction,
		Pause,
		Save,
		Wait
	}

	public enum TutorialActionType {
		None,
		RightMove,
		OpenSkillPopup,
		InvokeSkill,
		OpenDragonPopup,
		InvokeDragonSkill,
		OpenUnderButton,
		OpenTutorialBossSelectPopup,
		TapScreen,		// 画面のどこかをタップ
		DoNotOperate	// 操作させずに進める
	}

	public enum TutorialActionTypeOverrideSetting {
		None,
		Override
	}

	public enum TutorialProgress {
		None,
		NameRegister,
		HomeQuest,
		BattleEnd,
		MakeGuild,
		Recommend,
	}
}
