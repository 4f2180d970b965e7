/*
 * Drives the guild-battle king dragon display: it copies the king's level, HP and barrier from
 * GuildDataManager into labels and progress bars, and turns changes in that data into dragon,
 * barrier and camera animations. Init caches scene objects and the camera rig's starting
 * transforms, then calls SyncUpdate. SyncUpdate refreshes the bars and, unless a blocking motion
 * is running, asks CheckAnimationState which transition to play. Blocking motions (death, attack,
 * attack-B announce) set IsPlayingAtomicMotion, disable UI updates and show a blocker, then use
 * Invoke to schedule FinishPlayingAtomicMotion and SetNormalCameraAnimation after the clip length.
 * The Animator integers "State" and "BarrierState" hold the current dragon and barrier state, and
 * each motion writes them as soon as it starts rather than when its clip ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Holoville.HOTween;

public class KingDragonInfoCtrl : GuildBattleCtrlBase
{
	/// <summary>
	/// Result of CheckAnimationState, which SyncUpdate switches on. None makes SyncUpdate play
	/// nothing.
	/// </summary>
	public enum AnimationState
	{
		Death,
		Attack,
		Break,
		Angry,
		NormalAndBarrier,		
		Normal,
		Barrier,
		None,
		Sync,
		AngryAnnounce,		// ドラゴンがアンガリー宣言するだけ
		AttackBAnnounce,	// ドラゴンがアタックB宣言するだけ
	}
	
	/// <summary>
	/// Ordinals match the integers written to the barrier Animator's "BarrierState": 0 None, 1
	/// Attack (physic), 2 Magic, 3 Break.
	/// </summary>
	public enum DragonBarrierState
	{
		None,		// アンガリー中
		Attack,		// 物理バリア
		Magic,		// 魔法バリア
		Break,		// 破壊中
	}

	/// <summary>
	/// Ordinals match the dragon Animator's "State" integer: 0 Normal, 1 Angry, 2 Break.
	/// </summary>
	public enum DragonState
	{
		Normal,
		Angry,
		Break,
	}

	// ========================================= //

	private const float updateDuration = 2;
	
	[SerializeField]
	private UILabel kingNameLabel;
	[SerializeField]
	private UILabel kingLevelLabel;
	/// <summary>
	/// Level the animations last reflected. CheckAnimationState compares it with the live level to
	/// choose Death, and PlayDeathMotion updates it so Death fires once per level change.
	/// </summary>
	private int kingLevelValue;

	[SerializeField]
	private AsyncChanger kingHpAsyncChanger;
	[SerializeField]
	UIProgressBar kingHpSubColorProgressBar;
	[SerializeField]
	UIProgressBar kingHpMainColorProgressBar;

	[SerializeField]
	AsyncChanger kingBarrierAsyncChanger;
	[SerializeField]
	UIProgressBar kingBarrierSubColorProgressBar;
	[SerializeField]
	UIProgressBar kingBarrierMainColorProgressBar;
	[SerializeField]
	UISlider kingBarrierRegainUISlider;
	[SerializeField]
	UILabel kingBarrierRegainTimeLabel;

	/// <summary>
	/// CreatedAt of the attack log that last produced an Attack. A log for the same level is
	/// replayed only if it is newer than this.
	/// </summary>
	DateTime? lastDoragonAttackAt = null;
	/// <summary>
	/// Restore time seen on the previous refresh while the barrier was down; null while the barrier
	/// is up. A later restore time triggers the time-extension effect.
	/// </summary>
	DateTime? lastDoragonBarrierRestoredAt = null;
	private DateTime? lastDoragonAngryEndAt = null;

	[SerializeField]
	Animator RootAnimator;

	[SerializeField]
	GameObject _2DEffectRoot;
	[SerializeField]
	GameObject _13UIEffectRoot;
	
	[SerializeField]
	GameObject BarrierPhysicEffectPrefab;
	GameObject barrierPhysicEffect;
	[SerializeField]
	GameObject BarrierMagicEffectPrefab;
	GameObject barrierMagicEffect;
	[SerializeField]
	GameObject BarrierOffEffectPrefab;
	GameObject barrierOffEffect;
	[SerializeField]
	GameObject BreakEffectPrefab;
	/// <summary>
	/// The single live 2D barrier effect: physic, magic, break or barrier-off, whichever was
	/// spawned last. It is replaced by playing "End" and destroying it three seconds later.
	/// </summary>
	GameObject breakEfffect;
	[SerializeField]
	GameObject BreakTimeExtensionEffectPrefab;
	GameObject breakTimeExtensionEffect;
	[SerializeField]
	GameObject DragonDefeatEffectPrefab;

	[SerializeField]
	GameObject StgBGDayRoot;
	[SerializeField]
	GameObject DamageSeatPrefab;
	
	[SerializeField]
	GameObject HintRoot;
	[SerializeField]
	GameObject GuildBattleEventKingHintPrefab;

	[SerializeField]
	GameObject DamagePlayerPrefab;

	GameObject kingDragon;
	GameObject barrier;
	Animator kingDragonAnimator;
	Animator barrierAnimator;

	[SerializeField]
	GameObject CameraControlRoot;
	Animator cameraControlRootAnimator;
	[SerializeField]
	Transform cameraControlOriginParent;

	/// <summary>
	/// Rig, enemy-camera and background-camera local transforms captured in Init.
	/// SetNormalCameraAnimation restores them after SetDragonCameraAnimation has reparented the rig
	/// onto the dragon.
	/// </summary>
	Vector3 cameraControlPosition = Vector3.zero;
	Vector3 cameraControlEulerAngles = Vector3.zero;
	Vector3 cameraControlScale = Vector3.zero;

	Vector3 bgCameraPosition = Vector3.zero;
	Vector3 bgCameraEulerAngles = Vector3.zero;
	Vector3 bgCameraScale = Vector3.zero;

	Vector3 enemyCameraPosition = Vector3.zero;
	Vector3 enemyCameraEulerAngles = Vector3.zero;
	Vector3 enemyCameraScale = Vector3.zero;
	
	DateTime? prevBarrierRestoreAt = null;
	
	/// <summary>
	/// True while a blocking motion plays. SyncUpdate still refreshes the bars but skips state
	/// checks, so no other motion can interrupt. FinishPlayingAtomicMotion clears it.
	/// </summary>
	bool IsPlayingAtomicMotion = false;
	[SerializeField]
	GameObject DisplayBlockForDragonMotion;

	 /// <summary>
	 /// Barrier state from the previous SyncUpdate. It is null before the first call, so the first
	 /// call spawns no crack effect.
	 /// </summary>
	 DragonBarrierState? prevDragonBarrierState = null;

	/// <summary>
	/// Filled once, on first need, with the actions for this king and command kind 31. It is not
	/// rebuilt afterwards.
	/// </summary>
	List<KingHpAction> kingHpActions = null;

	/// <summary>
	/// Keyed by the level in the log's first main effect, so a later log for the same level
	/// overwrites the earlier one.
	/// </summary>
	Dictionary<int, GuildBattleLog> levelToDragonAttackGuildBattleLog = new Dictionary<int, GuildBattleLog>();

	/// <summary>
	/// Id of the HP-threshold action last announced; -1 means none yet.
	/// </summary>
	int lastKingHpActionId = -1;
	/// <summary>
	/// Damage dealt to the local guild user by the current attack. ShowAttackDamage displays it and
	/// then zeroes it.
	/// </summary>
	int totalDamage = 0;

	/// <summary>
	/// Called by name through Invoke once a blocking clip's length has elapsed. It undoes the
	/// blocker, the BlockManager overlay, the motion flag and the UI-update lock.
	/// </summary>
	public void FinishPlayingAtomicMotion()
	{
		DisplayBlockForDragonMotion.SetActive(false);
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		IsPlayingAtomicMotion = false;
		GuildDataManager.Instance.EnableUIUpdate = true;
	}

	/// <summary>
	/// Expects scene objects named "KingDragon01" and "barrier". If either is missing,
	/// GameObject.Find returns null and the GetComponent calls below throw.
	/// </summary>
	public override void Init()
	{
		kingDragon = GameObject.Find("KingDragon01");
		barrier = GameObject.Find("barrier");
		kingDragonAnimator = kingDragon.GetComponent<Animator>();
		barrierAnimator = barrier.GetComponent<Animator>();

		cameraControlRootAnimator = CameraControlRoot.GetComponent<Animator>();

		kingNameLabel.text = GuildDataManager.Instance.GuildBattleKing.King.Label;
		kingLevelLabel.text = string.Format("Lv. {0}", GuildDataManager.Instance.GuildBattleKing.Level.ToString());
		// Each changer is given updateDuration (2) and a callback that turns the value it reports
		// into a fraction of the maximum for the sub-color bar. For example, 30000 of 120000 gives
		// 0.25. The float cast avoids integer division, which would give 0.
		kingHpAsyncChanger.InitLong(updateDuration, (_self, value) =>
		{
			kingHpSubColorProgressBar.value = (float)value / GuildDataManager.Instance.KingMaxHp;
		});
		kingHpAsyncChanger.ValueLong = GuildDataManager.Instance.KingHp;
		kingBarrierAsyncChanger.InitInt(updateDuration, (_self, value) =>
		{
			kingBarrierSubColorProgressBar.value = (float)value / GuildDataManager.Instance.KingMaxBarrier;
		});
		kingBarrierAsyncChanger.ValueInt = GuildDataManager.Instance.KingBarrier;

		kingLevelValue = GuildDataManager.Instance.GuildBattleKing.Level;
		
		// Captured before any reparenting so that SetNormalCameraAnimation has the rig's original
		// layout to restore.
		cameraControlPosition = CameraControlRoot.transform.localPosition;
		cameraControlEulerAngles = CameraControlRoot.transform.localEulerAngles;
		cameraControlScale = CameraControlRoot.transform.localScale;

		enemyCameraPosition = CameraControlRoot.transform.Find("EnemyCamera").localPosition;
		enemyCameraEulerAngles = CameraControlRoot.transform.Find("EnemyCamera").localEulerAngles;
		enemyCameraScale = CameraControlRoot.transform.Find("EnemyCamera").localScale;

		bgCameraPosition = CameraControlRoot.transform.Find("BGCamera").localPosition;
		bgCameraEulerAngles = CameraControlRoot.transform.Find("BGCamera").localEulerAngles;
		bgCameraScale = CameraControlRoot.transform.Find("BGCamera").localScale;
		
		// Evaluates the starting state right away, so the dragon and barrier match the data as
		// soon as the page opens.
		SyncUpdate();
	}

	/// <summary>
	/// The main-color bars jump straight to the current ratio, while the changers receive the new
	/// value and drive the sub-color bars through their callbacks.
	/// </summary>
	public void UpdateHpAndBarrier()
	{
		DateTime? barrierBrokeAt = GuildDataManager.Instance.GuildBattleKing.BarrierBrokeAt;
		DateTime? barrierRestoreAt = GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt;

		// HP
		kingHpAsyncChanger.ValueLong = GuildDataManager.Instance.KingHp;
		kingHpMainColorProgressBar.value = (float)GuildDataManager.Instance.KingHp / GuildDataManager.Instance.KingMaxHp;

		// バリア
		if (barrierRestoreAt == null || (barrierRestoreAt != null && barrierRestoreAt < Times.Now))
		{
			// バリアの再充填時間が過ぎていたらHpを上限値に
			if (GuildDataManager.Instance.GuildBattleKing.BarrierHp <= 0)
			{
				// Barrier counts as up when there is no restore time or it has passed. A barrier
				// HP of zero or less is raised to the maximum locally, so the bar does not show an
				// empty barrier that should already have regenerated.
				GuildDataManager.Instance.SetBarrierHpToMax();
			}
			kingBarrierAsyncChanger.gameObject.SetActive(true);
			kingBarrierRegainUISlider.gameObject.SetActive(false);
			kingBarrierAsyncChanger.ValueInt = GuildDataManager.Instance.KingBarrier;
			kingBarrierMainColorProgressBar.value = (float)GuildDataManager.Instance.KingBarrier / GuildDataManager.Instance.KingMaxBarrier;
			kingBarrierRegainTimeLabel.gameObject.SetActive( false );
			lastDoragonBarrierRestoredAt = null;
		}
		else
		{
			kingBarrierAsyncChanger.gameObject.SetActive(false);
			kingBarrierRegainUISlider.gameObject.SetActive(true);

			// Barrier is down and its restore time is still ahead. barrierBrokeAt must be set
			// here, or .Value throws. Example: broke at t=0, restore at t=60, now t=15 gives
			// regain 60, passed 15, slider 0.25 and a label of 45 seconds.
			TimeSpan? regainDuration = barrierRestoreAt.Value - barrierBrokeAt.Value;
			int regainDurationSec = (int)regainDuration.Value.TotalSeconds;
			TimeSpan? passedDuration = Times.Now - barrierBrokeAt.Value;
			int passedDurationSec = (int)passedDuration.Value.TotalSeconds;
			float rate = (float)passedDurationSec / regainDurationSec;

			kingBarrierRegainUISlider.value = rate;
			kingBarrierRegainTimeLabel.gameObject.SetActive( true );
			kingBarrierRegainTimeLabel.text = string.Format( "回復まで [ffd800]{0} [-]秒", regainDurationSec - passedDurationSec );

			// The restore time moved later than the one seen last refresh, so an extension popup
			// shows the difference. For example, a previous restore at t=60 and a new one at t=75
			// shows "+15秒". On the first refresh of a downtime the stored value is null, so no
			// popup appears.
			if (lastDoragonBarrierRestoredAt != null && lastDoragonBarrierRestoredAt < GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt)
			{
				GameObject barrierTimeExtensionEffect = WhCommon.AddChild(_2DEffectRoot, BreakTimeExtensionEffectPrefab);
				barrierTimeExtensionEffect.GetComponentInChildren<SpriteLabel>().text = string.Format("+{0}秒", (int)(GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt - lastDoragonBarrierRestoredAt).Value.TotalSeconds);
			}

			lastDoragonBarrierRestoredAt = GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt;
		}
	}

	/// <summary>
	/// Order matters: the level label and bars always update, then the method returns early during
	/// a blocking motion. Only after that are the Animator integers read as the current dragon and
	/// barrier state.
	/// </summary>
	public override void SyncUpdate()
	{
		kingLevelLabel.text = string.Format("Lv. {0}", GuildDataManager.Instance.GuildBattleKing.Level.ToString());

		// HP
		UpdateHpAndBarrier();

		if (IsPlayingAtomicMotion)
		{
			return;
		}

		DragonState dragonState = (DragonState)kingDragonAnimator.GetInteger("State");
		DragonBarrierState barrierState = (DragonBarrierState)barrierAnimator.GetInteger("BarrierState");

		// 物理・魔法バリアのヒビ
		if (prevDragonBarrierState != null && prevDragonBarrierState != barrierState)
		{
			// 前回分を削除してから生成
			if (breakEfffect != null)
			{
				// When the barrier state changed since the last call, the old effect fades out and
				// is destroyed after 3 seconds. A new one is spawned for Attack, Magic or Break.
				// None spawns nothing here, because PlayAngryMotion adds the barrier-off effect
				// itself.
				breakEfffect.GetComponent<Animator>().Play("End");
				Destroy(breakEfffect, 3); // バリア破壊エフェクトを消す
				breakEfffect = null;
			}

			if (breakEfffect == null)
			{
				if (barrierState == DragonBarrierState.Attack)
				{
					breakEfffect = WhCommon.AddChild(_2DEffectRoot, BarrierPhysicEffectPrefab);
				}
				else if (barrierState == DragonBarrierState.Magic)
				{
					breakEfffect = WhCommon.AddChild(_2DEffectRoot, BarrierMagicEffectPrefab);
				}
				else if (barrierState == DragonBarrierState.Break)
				{
					breakEfffect = WhCommon.AddChild(_2DEffectRoot, BreakEffectPrefab);
				}
			}
		}
		// Recorded on every call, changed or not, so the next call compares against the latest
		// state.
		prevDragonBarrierState = barrierState;
		
		Debug.Log("current state is " + dragonState);
		Debug.Log("current barrier state is " + barrierState);
		
		// The crack effect above used the state from before this transition. A state a motion
		// writes below is first compared on the next call.
		AnimationState animationState = CheckAnimationState();

		switch (animationState)
		{
			case AnimationState.Death:
				PlayDeathMotion(barrierState);
				break;
			case AnimationState.Attack:
				PlayAttackMotion();
				break;
			case AnimationState.Break:
				// Passing false selects the "Start" camera shots. The method's default of true
				// selects the "Loop" shots instead.
				PlayBreakMotion(barrierState, false);
				break;
			case AnimationState.Angry:
				PlayAngryMotion(dragonState, barrierState);
				break;
			case AnimationState.NormalAndBarrier:
				PlayNormalMotion(dragonState);
				PlayBarrierMotion();
				break;
			case AnimationState.Normal:
				PlayNormalMotion(dragonState);
				break;
			case AnimationState.Barrier:
				PlayBarrierMotion();
				break;
			case AnimationState.AttackBAnnounce:
				PlayAttackBAnnounceMotion(dragonState, barrierState);
				break;
		}
	}

	/// <summary>
	/// Requires log.MainEffects to hold at least one entry, or indexing [0] throws.
	/// </summary>
	public void SetLevelToDragonAttackGuildBattleLog(GuildBattleLog log)
	{
		levelToDragonAttackGuildBattleLog[log.MainEffects[0].Level] = log;
	}

	/// <summary>
	/// Checks run in priority order: level changed, then Death; barrier down, then Break (None if
	/// already broken); angry period, then Angry; leaving Break or Angry, then Normal or
	/// NormalAndBarrier; barrier None or Break while normal, then Barrier; an unplayed attack log,
	/// then Attack; a matching HP-threshold action, then AttackBAnnounce. Otherwise it returns
	/// None. Each result that starts a motion returns at once, so only one transition runs per
	/// call.
	/// </summary>
	AnimationState CheckAnimationState()
	{
		DragonState dragonState = (DragonState)kingDragonAnimator.GetInteger("State");
		DragonBarrierState barrierState = (DragonBarrierState)barrierAnimator.GetInteger("BarrierState");

		bool evadeThisTurn = false;

		// 退化
		if (kingLevelValue != GuildDataManager.Instance.GuildBattleKing.Level)
		{
			// Death is chosen only if the Animator is not already in it. nameHash is compared
			// against the hash of the full path "Base Layer.Death".
			AnimatorStateInfo currentInfo = kingDragonAnimator.GetCurrentAnimatorStateInfo(0);
			int deathHashCode = Animator.StringToHash("Base Layer.Death");

			if (currentInfo.nameHash != deathHashCode)
			{
				Debug.Log("To Death");
				return AnimationState.Death;
			}
		}
		
		// Tested before Angry, so a downed barrier masks an angry period. Returning None while
		// already broken also stops attacks and announcements from being evaluated during the
		// downtime.
		if (GuildDataManager.Instance.GuildBattleKing.BarrierHp <= 0)
		{
			DateTime? barrierRestoreAt = GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt;
			if (barrierRestoreAt != null && Times.Now < barrierRestoreAt)
			{
				if (dragonState != DragonState.Break)
				{
					Debug.Log("To Break");
					return AnimationState.Break;
				}
				return AnimationState.None;
			}
		}

		// Here the flag only means an angry period is active. It keeps the dragon from being
		// forced back to Normal below.
		if (GuildDataManager.Instance.GuildBattleKing.AngryEndAt != null && Times.Now < GuildDataManager.Instance.GuildBattleKing.AngryEndAt)
		{
			evadeThisTurn = true;

			if (dragonState != DragonState.Angry)
			{
				Debug.Log("To Angry");
				return AnimationState.Angry;
			}
		}

		// dragonState is overwritten so the barrier test below treats the dragon as normal.
		// Example: state Break, barrier Break, not angry gives both flags true and returns
		// NormalAndBarrier.
		bool isChanageToNormal = false;
		if (!evadeThisTurn && dragonState != DragonState.Normal)
		{
			isChanageToNormal = true;
			dragonState = DragonState.Normal;
		}
		
		bool isChanageToNormalAndBarrier = false;
		// While Angry, dragonState stays Angry, so no barrier transition is chosen.
		if (dragonState == DragonState.Normal)
		{
			if (barrierState == DragonBarrierState.None || barrierState == DragonBarrierState.Break)
			{
				isChanageToNormalAndBarrier = true;
			}
		}
		if (isChanageToNormal)
		{
			if (isChanageToNormalAndBarrier)
			{
				Debug.Log("To Normal And Barrier");
				return AnimationState.NormalAndBarrier;
			}
		}
		if (isChanageToNormal)
		{
			Debug.Log("To Normal");
			return AnimationState.Normal;
		}
		if (isChanageToNormalAndBarrier)
		{
			Debug.Log("To Barrier");
			return AnimationState.Barrier;
		}

		// Attacks only if the log for the current level is newer than the last one played and no
		// attack clip is already running. lastDoragonAttackAt advances only when Attack is
		// returned.
		if (levelToDragonAttackGuildBattleLog.ContainsKey(GuildDataManager.Instance.GuildBattleKing.Level))
		{
			var log = levelToDragonAttackGuildBattleLog[GuildDataManager.Instance.GuildBattleKing.Level];

			if (lastDoragonAttackAt != null && lastDoragonAttackAt < log.CreatedAt || lastDoragonAttackAt == null)
			{
				AnimatorStateInfo currentInfo = kingDragonAnimator.GetCurrentAnimatorStateInfo(0);
				int attackA_ToSelfHashCode = Animator.StringToHash("Base Layer.AttackA_To_Self");
				int attackA_ToOtherHashCode = Animator.StringToHash("Base Layer.AttackA_To_Other");
				int attackBHashCode = Animator.StringToHash("Base Layer.AttackB");

				if (currentInfo.nameHash != attackA_ToSelfHashCode
					&& currentInfo.nameHash != attackA_ToOtherHashCode
				    && currentInfo.nameHash != attackBHashCode)
				{
					lastDoragonAttackAt = log.CreatedAt;
					Debug.Log("To Attack");
					return AnimationState.Attack;
				}
			}
		}


		if (kingHpActions == null)
		{
			kingHpActions = KingHpAction.Where(kha => kha.KingId == GuildDataManager.Instance.GuildBattleKing.KingId && kha.CommandKind == 31).ToList();
		}

		// HP as a floored percentage; 45678 of 100000 gives 45.
		int currentKingHpRate = Mathf.FloorToInt((float)GuildDataManager.Instance.GuildBattleKing.Hp / GuildDataManager.Instance.GuildBattleKing.MaxHp * 100);

		foreach (KingHpAction kha in kingHpActions)
		{
			// Both bounds are exclusive, so To 30 and From 50 match 31 to 49. A matching action
			// that was already announced, or that has another AI pattern, ends the loop. Otherwise
			// its id is stored so each action is announced once until a death resets the id.
			if (kha.HpRateTo < currentKingHpRate && currentKingHpRate < kha.HpRateFrom)
			{
				if (lastKingHpActionId != kha.Id && kha.PatternKind == GuildDataManager.Instance.GuildBattleKing.AiPattern)
				{
					if (kha.CommandKind == 31 && kha.PatternKind == GuildDataManager.Instance.GuildBattleKing.AiPattern)
					{
						if (dragonState == DragonState.Normal || dragonState == DragonState.Angry)
						{
							lastKingHpActionId = kha.Id;
							return AnimationState.AttackBAnnounce;
						}
					}
				}
				else
				{
					break;
				}
			}
		}


		return AnimationState.None;
	}

	/// <summary>
	/// Turns off every particle object under the dragon before switching state, so effects from the
	/// previous clip do not linger. The barrier version below does the same for the barrier.
	/// </summary>
	public void DragonAnimationPlay(string stateName)
	{
		DisablAllDragonParticle();
		kingDragonAnimator.Play(stateName);
	}

	public void BarrierAnimationPlay(string stateName)
	{
		DisableAllBarrierParticle();
		barrierAnimator.Play(stateName);
	}

	/// <summary>
	/// Plays Death on the dragon and Revive on the barrier. It sets both Animator integers to 0
	/// (Normal, None) at once and syncs kingLevelValue, so the next CheckAnimationState does not
	/// pick Death again. Both scheduled calls fire after the death clip's length.
	/// </summary>
	void PlayDeathMotion(DragonBarrierState barrierState)
	{
		Debug.Log("play death motion");
		GetComponent<GuildBattleEventKingPage>().ResetScrollPosition();

		GuildDataManager.Instance.EnableUIUpdate = false;
		IsPlayingAtomicMotion = true;

		DragonAnimationPlay("Death");
		kingDragonAnimator.SetInteger("State", 0); // アニメーションを待たずに退化後に移行しておく
		kingLevelValue = GuildDataManager.Instance.GuildBattleKing.Level; // ↑のため


		BarrierAnimationPlay("Revive");

		barrierAnimator.SetInteger("BarrierState", 0); // アニメーションを待たずに退化後に移行しておく


		DisplayBlockForDragonMotion.SetActive(true); // 特別有効化

		// Lets HP-threshold announcements play again at the new level.
		lastKingHpActionId = -1; // 特別初期化


		SetDragonCameraAnimation(false);

		Invoke("FinishPlayingAtomicMotion", kingDragon.GetComponent<KingDragonCtrl>().DeathClip.length);

		Invoke("SetNormalCameraAnimation", kingDragon.GetComponent<KingDragonCtrl>().DeathClip.length);
	}

	/// <summary>
	/// CheckAnimationState returned Attack only after finding a log for the current level, so the
	/// lookup below has an entry. If the local user is missing from log.Damages, the attack counts
	/// as evaded and totalDamage stays 0.
	/// </summary>
	void PlayAttackMotion()
	{
		Debug.Log("play attack motion");

		GuildDataManager.Instance.EnableUIUpdate = false;
		IsPlayingAtomicMotion = true;

 		GuildBattleLog log = levelToDragonAttackGuildBattleLog[GuildDataManager.Instance.GuildBattleKing.Level];

		totalDamage = 0;
		bool evadeThisTurn = true;
		foreach (var damagePair in log.Damages)
		{
			if (damagePair.Key.Id == User.Me.GuildUser.Id)
			{
				totalDamage += damagePair.Value;
				evadeThisTurn = false;
				break;
			}
		}
		// Attack A plays a "To_Other" clip on evasion. Otherwise it plays "To_Self" and shows the
		// damage 1.5333 seconds in. Attack B always counts as a hit, with damage shown at 3
		// seconds.
		if (log.IsAttackA)
		{
			if (evadeThisTurn)
			{
				DragonAnimationPlay("AttackA_To_Other");
			}
			else
			{
				DragonAnimationPlay("AttackA_To_Self");

				Invoke("ShowAttackDamage", 1.5333f);
			}

			BarrierAnimationPlay("Attack_A");

			Invoke("FinishPlayingAtomicMotion", kingDragon.GetComponent<KingDragonCtrl>().AttackAClip.length);

			Invoke("PlayRootUIDragonPrepareClose", kingDragon.GetComponent<KingDragonCtrl>().AttackAClip.length);
			
			Invoke("SetNormalCameraAnimation", kingDragon.GetComponent<KingDragonCtrl>().AttackAClip.length);
		}
		else if (log.IsAttackB)
		{
			evadeThisTurn = false;
			DragonAnimationPlay("AttackB");
			
			BarrierAnimationPlay("Attack_B");
			
			Invoke("FinishPlayingAtomicMotion", kingDragon.GetComponent<KingDragonCtrl>().AttackBClip.length);
			
			Invoke("PlayRootUIDragonPrepareClose", kingDragon.GetComponent<KingDragonCtrl>().AttackBClip.length);
			
			Invoke("SetNormalCameraAnimation", kingDragon.GetComponent<KingDragonCtrl>().AttackBClip.length);

			Invoke("ShowAttackDamage", 3.0f);
		}

		// The root animator is enabled before Play so the prepare-open clip runs.
		// PlayRootUIDragonPrepareClose reverses it once the attack clip ends.
		RootAnimator.enabled = true;
		RootAnimator.Play("RootUIDragonPrepareOpen");

		GetComponent<PopupCtrlForGuildBattleEventKing>().PlayUIBlockForAttackOfDragon();

		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		DisplayBlockForDragonMotion.SetActive(true); // 特別有効化
		
		// An evaded attack puts the camera on one of the dragon's side points; a hit uses the
		// front point.
		SetDragonCameraAnimation(evadeThisTurn);
	}

	public void PlayRootUIDragonPrepareClose()
	{
		RootAnimator.Play("RootUIDragonPrepareClose");
		GetComponent<PopupCtrlForGuildBattleEventKing>().PlayUIRedisplayForAttackOfDragon();
	}

	/// <summary>
	/// Spawns the seat effect and a damage number. The total is reset afterwards so a later call
	/// cannot show the same damage twice.
	/// </summary>
	public void ShowAttackDamage()
	{
		PlayDamageSeatEffect();
		GameObject effect = NGUITools.AddChild(_13UIEffectRoot, DamagePlayerPrefab);
		effect.GetComponent<SpriteLabel>().text = totalDamage.ToString();
		
		totalDamage = 0;
	}

	/// <summary>
	/// A null barrierState is read from the Animator. Random.Range(0, 2) on ints returns 0 or 1, so
	/// each of the two camera shots is picked half the time.
	/// </summary>
	public void PlayBreakMotion( DragonBarrierState? barrierState = null, bool cameraAnimationToLoop = true )
	{
		Debug.Log("play break motion");
		GetComponent<GuildBattleEventKingPage>().ResetScrollPosition();

		if (barrierState == null)
		{
			barrierState = (DragonBarrierState)barrierAnimator.GetInteger("BarrierState");
		}

		DragonAnimationPlay("Break_Start");
		kingDragonAnimator.SetInteger("State", 2); // アニメーションを待たずに退化後に移行しておく
		
		// Records the current restore time so UpdateHpAndBarrier pops an extension only if the
		// time later grows past this one.
		lastDoragonBarrierRestoredAt = GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt; // ↑のため

		// The barrier clip depends on which barrier is breaking; an already broken barrier just
		// keeps looping.
		switch (barrierState)
		{
			case DragonBarrierState.None:
				BarrierAnimationPlay("Break_Start_From_Angry");
				break;
			case DragonBarrierState.Attack:
				BarrierAnimationPlay("Break_Start_From_Physic");
				break;
			case DragonBarrierState.Magic:
				BarrierAnimationPlay("Break_Start_From_Magic");
				break;
			case DragonBarrierState.Break:
				BarrierAnimationPlay("Break_Loop");
				break;
		}

		barrierAnimator.SetInteger("BarrierState", 3); // アニメーションを待たずに退化後に移行しておく
		
		if (cameraAnimationToLoop)
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				cameraControlRootAnimator.Play("Camera_Break_Loop1");
			}
			else
			{
				cameraControlRootAnimator.Play("Camera_Break_Loop2");
			}
		}
		else
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				cameraControlRootAnimator.Play("Camera_Break_Start1");
			}
			else
			{
				cameraControlRootAnimator.Play("Camera_Break_Start2");
			}
		}
	}

	/// <summary>
	/// From Break, the dragon passes through Break_End_To_IdleNormal; otherwise it goes straight to
	/// IdleAngry. Either way "State" becomes 1 and "BarrierState" becomes 0 immediately.
	/// </summary>
	void PlayAngryMotion(DragonState currentDragonState, DragonBarrierState barrierState)
	{
		Debug.Log("play angry motion");

		if (currentDragonState == DragonState.Break)
		{
			DragonAnimationPlay("Break_End_To_IdleNormal");
		}
		else
		{
			DragonAnimationPlay("IdleAngry");
		}
		kingDragonAnimator.SetInteger("State", 1); // アニメーションを待たずに退化後に移行しておく


		switch (barrierState)
		{
			case DragonBarrierState.None:
				BarrierAnimationPlay("Angry_Loop");
				break;
			case DragonBarrierState.Attack:
				BarrierAnimationPlay("Angry_Start_From_Physic");
				break;
			case DragonBarrierState.Magic:
				BarrierAnimationPlay("Angry_Start_From_Magic");
				break;
			case DragonBarrierState.Break:
				BarrierAnimationPlay("Angry_Start_From_Break");
				break;
		}
		barrierAnimator.SetInteger("BarrierState", 0); // アニメーションを待たずに退化後に移行しておく

		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			cameraControlRootAnimator.Play("Camera_Angry_Start1");
		}
		else
		{
			cameraControlRootAnimator.Play("Camera_Angry_Start2");
		}

		if (breakEfffect != null)
		{
			breakEfffect.GetComponent<Animator>().Play("End");
			Destroy(breakEfffect, 3); // バリア破壊エフェクトを消す
			breakEfffect = null;
		}

		// The barrier-off effect takes the single effect slot. prevDragonBarrierState is then set
		// to None so the next SyncUpdate sees no change and leaves this effect in place.
		breakEfffect = WhCommon.AddChild(_2DEffectRoot, BarrierOffEffectPrefab);

		prevDragonBarrierState = DragonBarrierState.None; // 退化中・後に再兆候すると待ち時間が再生成となってしまうため
	}

	/// <summary>
	/// Leaving Break plays the break-end clip. Any other state goes straight to IdleNormal, and
	/// "State" is set to 0.
	/// </summary>
	void PlayNormalMotion(DragonState currentDragonState)
	{
		Debug.Log("play normal motion");

		if (currentDragonState == DragonState.Break)
		{
			DragonAnimationPlay("Break_End_To_IdleNormal");
		}
		else
		{
			DragonAnimationPlay("IdleNormal");
		}
		kingDragon.GetComponent<Animator>().SetInteger("State", 0); // アニメーションを待たずに退化後に移行しておく
	}

	/// <summary>
	/// While the barrier HP is zero or less, the next barrier kind decides physic versus magic;
	/// otherwise the current kind does. Physic writes BarrierState 1 and magic writes 2.
	/// </summary>
	void PlayBarrierMotion()
	{
		Debug.Log("play barrier motion");

		bool physicsBarrier = true;
		if (GuildDataManager.Instance.GuildBattleKing.BarrierHp <= 0)
		{
			physicsBarrier = (GuildDataManager.Instance.GuildBattleKing.NextBarrierKindEnum == GuildBattleKing.NEXT_BARRIER_KIND.NextAssault);
		}
		else
		{
			physicsBarrier = (GuildDataManager.Instance.GuildBattleKing.BarrierKindEnum == GuildBattleKing.BARRIER_KIND.Assault);
		}

		if (physicsBarrier)
		{
			BarrierAnimationPlay("Physic_Start");
			
			barrierAnimator.SetInteger("BarrierState", 1); // アニメーションを待たずに退化後に移行しておく

			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				cameraControlRootAnimator.Play("Camera_Barrier_Assault_Start1");
			}
			else
			{
				cameraControlRootAnimator.Play("Camera_Barrier_Assault_Start2");
			}
		}
		else
		{
			BarrierAnimationPlay("Magic_Start");
			
			barrierAnimator.SetInteger("BarrierState", 2); // アニメーションを待たずに退化後に移行しておく

			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				cameraControlRootAnimator.Play("Camera_Barrier_Magic_Start1");
			}
			else
			{
				cameraControlRootAnimator.Play("Camera_Barrier_Magic_Start2");
			}
		}
	}

	/// <summary>
	/// The blocking time is the hint clip for the current dragon state. For a state other than
	/// Normal or Angry it stays 0, and both Invokes fire on the next frame. A broken barrier uses
	/// the angry hint clip.
	/// </summary>
	void PlayAttackBAnnounceMotion(DragonState currentDragonState, DragonBarrierState currentDragonBarrierState)
	{
		Debug.Log("play hint attackb motion");

		GetComponent<GuildBattleEventKingPage>().ResetScrollPosition();

		GuildDataManager.Instance.EnableUIUpdate = false;
		IsPlayingAtomicMotion = true;
		DisplayBlockForDragonMotion.SetActive(true);

		float attackBClipDuration = 0;
		if (currentDragonState == DragonState.Normal)
		{
			DragonAnimationPlay("HintAttackB_From_IdleNormal");
			attackBClipDuration = kingDragon.GetComponent<KingDragonCtrl>().HintAttackBFromIdleNormalClip.length;
		}
		else if (currentDragonState == DragonState.Angry)
		{
			DragonAnimationPlay("HintAttackB_From_IdleAngry");
			attackBClipDuration = kingDragon.GetComponent<KingDragonCtrl>().HintAttackBFromIdleAngryClip.length;
		}

		switch (currentDragonBarrierState)
		{
			case DragonBarrierState.None:
				BarrierAnimationPlay("Hint_From_Angry");
				break;
			case DragonBarrierState.Attack:
				BarrierAnimationPlay("Hint_From_Physic");
				break;
			case DragonBarrierState.Magic:
				BarrierAnimationPlay("Hint_From_Magic");
				break;
			case DragonBarrierState.Break:
				BarrierAnimationPlay("Hint_From_Angry"); // とりあえずアンガリー
				break;
		}

		SetDragonCameraAnimation();

		Invoke("FinishPlayingAtomicMotion", attackBClipDuration);

		Invoke("SetNormalCameraAnimation", attackBClipDuration);
	}

	/// <summary>
	/// Not a blocking motion. It reads the current Animator integers and picks the damage clips to
	/// match, using DamageB only while the dragon is broken.
	/// </summary>
	public void PlayDamageMotion()
	{
		DragonState currentDragonState = (DragonState)kingDragonAnimator.GetInteger("State");
		DragonBarrierState currentDragonBarrierState = (DragonBarrierState)barrierAnimator.GetInteger("BarrierState");

		if (currentDragonState == DragonState.Break)
		{
			DragonAnimationPlay("DamageB");
		}
		else
		{
			DragonAnimationPlay("DamageA");
		}
		
		switch (currentDragonBarrierState)
		{
			case DragonBarrierState.None:
				BarrierAnimationPlay("Damage_From_Angry");
				break;
			case DragonBarrierState.Attack:
				BarrierAnimationPlay("Damage_From_Physic");
				break;
			case DragonBarrierState.Magic:
				BarrierAnimationPlay("Damage_From_Magic");
				break;
			case DragonBarrierState.Break:
				BarrierAnimationPlay("Damage_From_Break");
				break;
		}
	}

	/// <summary>
	/// Spawns the break effect only while the barrier is down and no effect occupies the slot.
	/// </summary>
	public void Play2DBreakEffect()
	{
		if (GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt == null)
		{
			return;
		}

		if (GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt != null && Times.Now < GuildDataManager.Instance.GuildBattleKing.BarrierRestoreAt)
		{
			if (breakEfffect == null)
			{
					breakEfffect = WhCommon.AddChild(_2DEffectRoot, BreakEffectPrefab);
			}
		}
	}

	/// <summary>
	/// Shows the level minus one, clamped to 1..999. Level 1 gives 0, which is clamped to 1, and
	/// level 1500 gives 999.
	/// </summary>
	public void Play2DDefeatEffect()
	{
		int rate = GuildDataManager.Instance.GuildBattleKing.Level - 1;
		rate = Math.Max(Math.Min(rate, 999), 1);
		
		GameObject defeatEffect = WhCommon.AddChild(_2DEffectRoot, DragonDefeatEffectPrefab);
		defeatEffect.GetComponentInChildren<SpriteLabel>().text = rate.ToString();
	}
	
	public void PlayDamageSeatEffect()
	{
		WhCommon.AddChild(StgBGDayRoot, DamageSeatPrefab);
	}

	/// <summary>
	/// Returns early if the rig already sits under its original parent. Otherwise it re-enables the
	/// rig animator and restores every transform captured in Init.
	/// </summary>
	public void SetNormalCameraAnimation()
	{
		Debug.Log("set normal camera");

		if (CameraControlRoot.transform.parent == cameraControlOriginParent)
		{
			Debug.LogWarning("already normal camera");
			return;
		}


		CameraControlRoot.GetComponent<Animator>().enabled = true;

		CameraControlRoot.transform.parent = cameraControlOriginParent;
		CameraControlRoot.transform.localPosition = cameraControlPosition;
		CameraControlRoot.transform.localEulerAngles = cameraControlEulerAngles;
		CameraControlRoot.transform.localScale = cameraControlScale;

		CameraControlRoot.transform.Find("EnemyCamera").localPosition = enemyCameraPosition;
		CameraControlRoot.transform.Find("EnemyCamera").localEulerAngles = enemyCameraEulerAngles;
		CameraControlRoot.transform.Find("EnemyCamera").localScale = enemyCameraScale;

		CameraControlRoot.transform.Find("BGCamera").localPosition = bgCameraPosition;
		CameraControlRoot.transform.Find("BGCamera").localEulerAngles = bgCameraEulerAngles;
		CameraControlRoot.transform.Find("BGCamera").localScale = bgCameraScale;
	}


	/// <summary>
	/// Parents the rig to a point on the dragon: "Root/KDCamera" with a -90 yaw, or a random left
	/// or right child with a 180 yaw when evading. The rig animator is disabled so it cannot
	/// override this pose. Camera offsets are zeroed, and child scales are left unchanged.
	/// </summary>
	public void SetDragonCameraAnimation(bool evade = false)
	{
		string cameraPositionName = "Root/KDCamera";
		if (evade)
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				cameraPositionName = "KDCameraL";
			}
			else
			{
				cameraPositionName = "KDCameraR";
			}
		}
		
		Transform cameraPosition = kingDragon.transform.Find(cameraPositionName);
		CameraControlRoot.transform.parent = cameraPosition;
		CameraControlRoot.GetComponent<Animator>().enabled = false;
		
		Transform root = CameraControlRoot.transform;
		root.localPosition = Vector3.zero;
		int y = -90;
		if (evade)
		{
			y = 180;
		}
		root.localEulerAngles = new Vector3(0, y, 0);
		root.localScale = Vector3.one;
		
		Transform enemyCamera = root.Find("EnemyCamera");
		enemyCamera.localPosition = Vector3.zero;
		enemyCamera.localEulerAngles = Vector3.zero;
		
		Transform bgCamera = root.Find("BGCamera");
		bgCamera.localPosition = Vector3.zero;
		bgCamera.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Filled on first use, so particle systems added to the dragon later are not included.
	/// </summary>
	ParticleSystem[] dragonParticles = null;
	public void DisablAllDragonParticle()
	{
		if (dragonParticles == null)
		{
			dragonParticles = kingDragon.GetComponentsInChildren<ParticleSystem>();
		}

		foreach (ParticleSystem dragonParticle in dragonParticles)
		{
			dragonParticle.gameObject.SetActive(false);
		}
	}

	ParticleSystem[] barrierParticles = null;
	public void DisableAllBarrierParticle()
	{
		if (barrierParticles == null)
		{
			barrierParticles = barrier.GetComponentsInChildren<ParticleSystem>();
		}
		
		foreach (ParticleSystem barrierParticle in barrierParticles)
		{
			barrierParticle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles the rig animator and the Camera components found under the rig.
	/// GetComponentsInChildren skips inactive objects by default, so cameras on inactive objects
	/// are left as they are.
	/// </summary>
	public void CameraControlOff()
	{
		CameraControlRoot.GetComponent<Animator>().enabled = false;
		foreach (Camera c in CameraControlRoot.GetComponentsInChildren<Camera>())
		{
			c.enabled = false;
		}
	}

	public void CameraControlOn()
	{
		CameraControlRoot.GetComponent<Animator>().enabled = true;
		foreach (Camera c in CameraControlRoot.GetComponentsInChildren<Camera>())
		{
			c.enabled = true;
		}
	}
}
