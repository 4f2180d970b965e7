/*
 * Bridges the scout scene's UI and the scout server API. Init installs empty handlers and enables
 * a roughly once-per-second tick in Update, which reads the user's scout state and pushes stamina,
 * recovery, fever, power-up and escape countdowns to subscribers. The Api methods run coroutines
 * that call the server, copy result fields into the instance, update persisted scout-event flags
 * and call Save before the caller's callback. Save and Load carry expected damage, the best flag,
 * the escape time and the scout card through Setting across scenes. Countdowns travel as a
 * DateTime equal to DateTime.MinValue plus the remaining span, with MinValue itself meaning
 * nothing remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class ScoutDataBridge : MonoBehaviour
{
	/// <summary>
	/// Seconds accumulated since the last tick; UpdateSec resets it to zero.
	/// </summary>
	private float m_waitSec;
	private bool m_doBest;
	private UserScoutCard m_userScoutCard;
	private bool m_continue;
	private bool m_strike;
	private bool m_isCriticaled;
	private bool m_isCriticalFevered;
	private List<ScoutWord> m_scoutWords;
	private int m_damage;
	private int m_expectedDamage;
	private List<Present> m_presents;
	/// <summary>
	/// Absolute time the current scout card escapes, MinValue when none is known; it is only
	/// replaced by a future EscapeAt from a response, written by Save and restored by Load.
	/// </summary>
	private DateTime m_escapeAt;
	/// <summary>
	/// Keeps Update idle until Init has installed the handlers that UpdateSec invokes directly.
	/// </summary>
	private bool m_isInit;
	private ScoutEvent m_scoutEvent;

	/// <summary>
	/// Backing fields for the events below; Init overwrites them with empty handlers, so anything
	/// subscribed before Init is dropped.
	/// </summary>
	private StaminaDelegate m_staminaDelegate;
	private StaminaTimeDelegate m_staminaTimeDelegate;
	private FeverTimeDelegate m_feverTimeDelegate;
	private ScoutPowerupTimeDelegate m_scoutPowerupTimeDelegate;
	private EscapeTimeDelegate m_escapeTimeDelegate;
	private GoHomeDelegate m_goHomeDelegate;

	public event StaminaDelegate m_stamina_delegate {
		add { m_staminaDelegate += value; }
		remove { m_staminaDelegate -= value; }
	}

	public event StaminaTimeDelegate m_staminaTime_delegate {
		add { m_staminaTimeDelegate += value; }
		remove { m_staminaTimeDelegate -= value; }
	}

	public event FeverTimeDelegate m_feverTime_delegate {
		add { m_feverTimeDelegate += value; }
		remove { m_feverTimeDelegate -= value; }
	}

	public event ScoutPowerupTimeDelegate m_scoutPowerupTime_delegate {
		add { m_scoutPowerupTimeDelegate += value; }
		remove { m_scoutPowerupTimeDelegate -= value; }
	}

	public event EscapeTimeDelegate m_escapeTime_delegate {
		add { m_escapeTimeDelegate += value; }
		remove { m_escapeTimeDelegate -= value; }
	}

	public event GoHomeDelegate m_goHome_delegate {
		add { m_goHomeDelegate += value; }
		remove { m_goHomeDelegate -= value; }
	}

	private void Awake ()
	{
	}

	private void Start ()
	{
	}

	private void Update ()
	{
		if (!m_isInit) {
			return;
		}
		m_waitSec += Time.deltaTime;
		// Fires once more than a second has built up; because UpdateSec zeroes the counter, a
		// frame longer than a second still yields a single tick and the excess is discarded.
		if (m_waitSec > 1f) {
			UpdateSec ();
		}
	}

	/// <summary>
	/// Also callable directly for an immediate refresh; it needs User.Me.UserScout present and Init
	/// already run.
	/// </summary>
	public void UpdateSec ()
	{
		m_waitSec = 0;

		var data = User.Me.UserScout;
		m_staminaDelegate (data.SpNow);

		// Spが最大値に達している時とそうで無いときの動作分け
		if (data.IsSpMax) {
			m_staminaTimeDelegate (DateTime.MinValue); // MinValueはすでに規定値に達しているという意味
		} else {
			m_staminaTimeDelegate (CalcRecoverTime ());
		}

		// FeverってるかのInvoke
		if (data.IsFever) {
			DateTime t = new DateTime ();
			// Remaining fever time in the offset encoding: with 90 seconds left the value holds
			// 900,000,000 ticks.
			var time = t.Add (data.CriticalFeverEndAt.Value - Times.Now);
			DateTime t2 = new DateTime ();
			var timeFull = t2.AddSeconds (data.CriticalFeverSecs);
			m_feverTimeDelegate (time, timeFull);
		} else {
			m_feverTimeDelegate (DateTime.MinValue, DateTime.MinValue);
		}
		// スカウトパワーアップ中かどうかのInvoke
		DateTime t3 = new DateTime ();
		// Remaining power-up time is MinValue when inactive, while the full length is sent either
		// way and the label argument is always null.
		var time2 = data.IsSpecial ? t3.Add (data.SpecialEndAt.Value - Times.Now) : DateTime.MinValue;
		DateTime t4 = new DateTime ();
		var timeFull2 = t4.AddSeconds (data.SpecialSecs);
		m_scoutPowerupTimeDelegate (time2, timeFull2, null);

		// 逃げられる時間とスカウト出来なくなる時間のInvoke
		m_escapeTimeDelegate (CalcEscapeTime ());
	}

	// private関数
	private DateTime CalcRecoverTime ()
	{
		var data = User.Me.UserScout;

		// With SpRecoverInterval 180 and SpNow - Sp equal to 2, the span is 3 × 180 = 540 seconds
		// after SpUpdatedAt.
		var needStamina = data.SpNow - data.Sp + 1;//差分は表示の際に-1しているため復活時間は+1が必要となる
		DateTime needScec = new DateTime ();
		needScec = needScec.AddSeconds (data.SpRecoverInterval * needStamina);
		// Adding the span as ticks to the last update time gives the absolute time of the next
		// recovery.
		var nextRecoverTime = data.SpUpdatedAt.Value.AddTicks (needScec.Ticks); // 回復する残り時間

		if (nextRecoverTime > Times.Now) { // SP回復の残り時間が 現在時刻 より未来なら(当たり前だが)
			return new DateTime ().Add (nextRecoverTime - Times.Now); // 現在時刻を引けば回復するまでの時間が出る
		}

		return DateTime.MinValue; // MinValueはすでに規定値に達しているという意味
	}

	private DateTime CalcEscapeTime ()
	{
		// Remaining time until m_escapeAt in the offset encoding; MinValue (Ticks 0) once it has
		// passed or when it was never set.
		if (m_escapeAt > Times.Now)
			return new DateTime ().Add (m_escapeAt - Times.Now);

		return DateTime.MinValue;
	}

	//=============================================
	// スカウトシーンデータ初期化
	//=============================================
	public void Init () // スカウトシーンで起動時に
	{
		// Empty handlers mean the direct invocations in UpdateSec and GoHomeIfIndicated always
		// have a target.
		m_staminaDelegate = (_) => {
		};
		m_staminaTimeDelegate = (_) => {
		};

		m_feverTimeDelegate = (_, __) => {
		};
		m_scoutPowerupTimeDelegate = (_, __, ___) => {
		};
		m_escapeTimeDelegate = (_) => {
		};
		m_goHomeDelegate = () => {
		};

		m_isInit = true;

		m_escapeAt = DateTime.MinValue;

		// Cached event; the encounter and attack responses refresh it.
		m_scoutEvent = ScoutEvent.CurrentEvent ();
	}

	public void Save ()
	{
		Setting.ScoutDataBridge.ExpectedDamage = m_expectedDamage;
		Setting.ScoutDataBridge.DoBest = m_doBest;
		Setting.ScoutDataBridge.EscapeAt = m_escapeAt;
		// With no card the stored card settings are cleared rather than left from an earlier
		// encounter.
		if (m_userScoutCard != null) {
			m_userScoutCard.SaveToSetting ();
		} else {
			Setting.UserScoutCard.Reset ();
		}
	}

	public void Load ()
	{
		// When the appearance check fails, the stored flags and values are reset first, so the
		// reads below pick up reset values instead of old ones.
		if (!ScoutEventComponent.VerifyAppearedAt ()) {
			Setting.ScoutEvent.BetweenEncountAndScout = false;
			Setting.UserScoutCard.Reset ();
			Setting.ScoutDataBridge.Reset ();
		}

		m_expectedDamage = Setting.ScoutDataBridge.ExpectedDamage;
		m_doBest = Setting.ScoutDataBridge.DoBest;
		m_escapeAt = Setting.ScoutDataBridge.EscapeAt;
		m_userScoutCard = UserScoutCard.LoadFromSetting ();
	}

	/// <summary>
	/// エンカウントとスカウト実行の間にいることを正しく判定します。
	/// </summary>
	public bool IsBetweenEncountAndScout ()
	{
		// The stored flag alone is not trusted: once the escape countdown reaches Ticks 0, the
		// flag is cleared and false is returned.
		if (Setting.ScoutEvent.BetweenEncountAndScout) {
			if (CalcEscapeTime ().Ticks == 0) {
				Setting.ScoutEvent.BetweenEncountAndScout = false;
				return false;
			}
			return true;
		}
		return false;
	}

	private void GoHomeIfIndicated (Data data)
	{
		// Checks the key exists before converting; when set, event settings are reset, the
		// appearance time refreshed and the scene sent home.
		if (data ["gohome"] != null && data ["gohome"].ToBool ()) {
			Setting.ScoutEvent.Reset ();
			ScoutEventComponent.UpdateLastAppearedAt ();
			m_goHomeDelegate ();
		}
	}

	public void EncountApi (WhCallBack.WhNetworkAPICallback callback, WhCallBack.WhNetworkAPIErrorCallback onError = null)
	{
		StartCoroutine (EncountApiImpl (callback, onError));
	}

	private IEnumerator EncountApiImpl (WhCallBack.WhNetworkAPICallback callback, WhCallBack.WhNetworkAPIErrorCallback onError)
	{
		var coroutine = ScoutApi.Encounter ();
		yield return coroutine.Wait;

		Data data = coroutine.Value;

		// On error the optional onError runs before the go-home check, and callback is never
		// called.
		if (ApiCommon.HasError (data)) {
			if (onError != null) {
				onError (data, null);
			}
			GoHomeIfIndicated (data);
			yield break;
		}

		var result = data ["result"].As<ScoutApi.EncounterResult> ();
		m_expectedDamage = result.ExpectedDamage;
		m_doBest = result.DoBest;
		m_userScoutCard = result.UserScoutCard;

		m_scoutEvent = ScoutEvent.CurrentEvent ();

		ScoutEventComponent.UpdateLastAppearedAt ();

		// 逃げるまでの残り時間　次シーン以降に引き継ぐ必要があるので保存しておく
		if (m_userScoutCard != null && !m_userScoutCard.Escaped) {
			if (m_userScoutCard.EscapeAt != null && m_userScoutCard.EscapeAt.Value > Times.Now) {
				m_escapeAt = m_userScoutCard.EscapeAt.Value;
			}
		}

		Debug.Log ("ScoutDataBridge.EncountApiImpl: set m_userScoutCard");
		Setting.ScoutEvent.IsEncouted = false;
		// The between-encounter flag is set and everything saved before callback, so the next
		// scene's Load and IsBetweenEncountAndScout see it.
		Setting.ScoutEvent.BetweenEncountAndScout = true;
		Save ();

		callback (data);
	}

	public void RecoverSpApi (Action callback, Action onError)
	{
		StartCoroutine (RecoverSpApiImpl (callback, onError));
	}

	private IEnumerator RecoverSpApiImpl (Action callback, Action onError)
	{
		Coroutine<Data> coroutine = ScoutApi.RecoverSp ();
		yield return coroutine.Wait;

		Data data = coroutine.Value;

		if (ApiCommon.HasError (data)) {
			onError ();
			GoHomeIfIndicated (data);
			yield break;
		}

		callback ();
	}

	public void AttackApi (Action callback, Action onError)
	{
		StartCoroutine (AttackApiImpl (ScoutApi.ScoutKind.Normal, callback, onError));
	}

	public void BestAttackApi (Action callback, Action onError)
	{
		StartCoroutine (AttackApiImpl (ScoutApi.ScoutKind.Best, callback, onError));
	}

	private IEnumerator AttackApiImpl (ScoutApi.ScoutKind kind, Action callback, Action onError)
	{
		// Requires m_userScoutCard to be set; with no user scout id the coroutine ends without
		// calling either callback.
		if (m_userScoutCard.UserScoutId == null) {
			yield break;
		}

		var coroutine = ScoutApi.Scout (m_userScoutCard.Id, kind: kind);
		yield return coroutine.Wait;

		Data data = coroutine.Value;

		if (ApiCommon.HasError (data)) {
			onError ();
			GoHomeIfIndicated (data);
			yield break;
		}

		var result = data ["result"].As<ScoutApi.ScoutResult> ();

		m_continue = result.Continuous;
		m_strike = result.Strike;
		m_damage = result.Damage;
		m_userScoutCard = result.UserScoutCard;
		m_isCriticaled = result.Critical;
		m_isCriticalFevered = result.CriticalFevered;
		m_scoutWords = result.ScoutWords;
		m_presents = result.Presents;

		m_scoutEvent = ScoutEvent.CurrentEvent ();

		// 逃げるまでの残り時間　次シーン以降に引き継ぐ必要があるので保存しておく
		if (m_userScoutCard != null && !m_userScoutCard.Escaped) {
			if (m_userScoutCard.EscapeAt != null && m_userScoutCard.EscapeAt.Value > Times.Now) {
				m_escapeAt = m_userScoutCard.EscapeAt.Value;
			}
		}

		// A continued scout keeps the encounter open only while VerifyAppearedAt passes; otherwise
		// the dialog is awaited and the scene goes home with no Save or callback. Every other
		// result closes the event.
		var state = GetResultType ();
		if (state == ScoutResultType.Continued) {
			var eventValid = ScoutEventComponent.VerifyAppearedAt ();
			if (eventValid) {
				Setting.ScoutEvent.BetweenEncountAndScout = true;
			} else {
				yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance
					.ShowDialog ("通信エラーが発生しました。ホームに戻ります。", null);
				m_goHomeDelegate ();
				yield break;
			}
		} else {
			Setting.ScoutEvent.Reset ();
			ScoutEventComponent.UpdateLastAppearedAt ();
		}

		Save ();

		callback ();
	}

	public void GiveUpApi (Action callback, Action onError)
	{
		StartCoroutine (GiveUpApiImpl (callback, onError));
	}

	private IEnumerator GiveUpApiImpl (Action callback, Action onError)
	{
		var coroutine = ScoutApi.GiveUp ();
		yield return coroutine.Wait;

		Data data = coroutine.Value;

		// Unlike the other Api methods, an error here does not look at the go-home flag.
		if (ApiCommon.HasError (data)) {
			onError ();
			yield break;
		}

		Setting.ScoutEvent.Reset ();
		ScoutEventComponent.UpdateLastAppearedAt ();

		callback ();
	}

	//公開用データゲット関数

	public ScoutEnemy GetScoutEnemy ()
	{
		// Without a card, a placeholder enemy is built from fixed values, though the escape
		// countdown is still live.
		if (m_userScoutCard == null) {
			var c = Card.Find (1);
			return new ScoutEnemy (c, c, c.Label, 1, 1000, 1000, CalcEscapeTime (), 0, new Vector3 (0.0f, 0.0f, 0.0f), "serif", 100);
		}
		var sc = ScoutCard.Find (m_userScoutCard.ScoutCardId);
		return new ScoutEnemy (sc.Card, sc.TextureCard, sc.Label, m_userScoutCard.Level, m_userScoutCard.Hp, 
		                       m_userScoutCard.MaxHp, CalcEscapeTime (), m_userScoutCard.ScoutCount, new Vector3 (sc.LocalPositionX, sc.LocalPositionY, sc.LocalPositionZ), 
		                       m_userScoutCard.Text, m_userScoutCard.StalkPenny);
	}

	public int GetDamage ()
	{
		return m_damage;
	}

	public delegate void StaminaDelegate (int stamina);

	public delegate void StaminaTimeDelegate (DateTime time);

	public delegate void FeverTimeDelegate (DateTime time, DateTime timeFull);

	public delegate void ScoutPowerupTimeDelegate (DateTime time, DateTime timeFull, string userLabel);

	public delegate void EscapeTimeDelegate (DateTime time);

	public delegate void GoHomeDelegate ();

	public List<string> GetScoutWordTextureNames ()
	{
		// Words from the last scout result; before any result, a fixed pair of entries is
		// returned.
		if (m_scoutWords != null) {
			return m_scoutWords.Select (a => a.TextureName).ToList ();
		}

		var names = new List<string> ();
		names.Add (ScoutWord.Find (5).TextureName);
		names.Add (ScoutWord.Find (6).TextureName);
		return names;
	}

	public List<string> GetAllScoutWordTextureNames ()
	{
		return ScoutWord.Models.Select (a => a.TextureName).ToList ();
	}

	public Card GetLeaderCard ()
	{
		return User.Me.LeaderCard;
	}

	public string GetLeaderLabel ()
	{
		return User.Me.LeaderCard.Label;
	}

	public int GetLeaderScoutPower ()
	{
		return m_expectedDamage;
	}

	public bool IsFever {
		get { return User.Me.UserScout.IsFever; }
	}

	public bool IsCriticaled {
		get { return m_isCriticaled; }
	}

	public bool IsCriticalFevered {
		get { return m_isCriticalFevered; }
	}

	/// <summary>
	/// チュートリアルの「スカウト船での会話」説明ダイアログの呼び出すべきかを、都度判定する確認済みフラグを用いて検査します。
	/// フラグ状態に変更があれば保存します。
	/// </summary>
	public bool IsNeedTalkTutorial {
		// Reading has a side effect: the first read for a given event id stores that id and
		// returns true, and later reads for the same id return false.
		get {
			var eventId = ScoutEvent.Id;
			if (eventId != Setting.ScoutEvent.ShowedTalkTutorialEventId) {
				Setting.ScoutEvent.ShowedTalkTutorialEventId = eventId;
				return true;
			}
			return false;
		}
	}

	public bool IsDoBest {
		get { return m_doBest; }
	}

	public bool IsScoutPowerupTime {
		get { return User.Me.UserScout.IsSpecial; }
	}

	public bool IsContinue {
		get { return m_continue; }
	}

	public ScoutEvent ScoutEvent {
		get { return m_scoutEvent; }
	}

	/// <summary>
	/// These three return null when the user has no scout data.
	/// </summary>
	public int? PickUpItemId {
		get { return User.Me.UserScout == null ? null : User.Me.UserScout.PickUpItemId; }
	}

	public int? PickUpItemAmount {
		get { return User.Me.UserScout == null ? null : User.Me.UserScout.PickUpAmount; }
	}

	public int? PickUpStamina {
		get { return User.Me.UserScout == null ? null : User.Me.UserScout.PickUpSp; }
	}

	/// <summary>
	/// Checked in priority order: continued, then strike, then the card's own success test, which
	/// needs m_userScoutCard non-null.
	/// </summary>
	public ScoutResultType GetResultType ()
	{
		if (m_continue)
			return ScoutResultType.Continued;
		if (m_strike)
			return ScoutResultType.GreatSuccessed;
		if (m_userScoutCard.IsSuccess())
			return ScoutResultType.Successed;

		return ScoutResultType.Failed;
	}

	public int GetScoutCount ()
	{
		return m_userScoutCard.ScoutCount;
	}

	public bool HasHomeReward ()
	{
		return m_presents != null && m_presents.Count > 0;
	}

	public HomeReward GetHomeReward ()
	{
		if (m_presents == null) {
			return null;
		}
		// A HomeReward is built even for an empty list; HasHomeReward is what tells empty apart.
		return new HomeReward (m_presents);
	}

	//スカウト用のストーリーゲット
	public bool IsNeedGateStories ()
	{
		// True only when there is a current event with gate stories whose id differs from the last
		// one shown.
		if (ScoutEvent.CurrentEvent () != null 
		    && ScoutEvent.CurrentEvent ().Id != Setting.ScoutEvent.ShowedStoryEventId_Gate 
		    && ScoutEvent.CurrentEvent ().GateStories.Count > 0) {
			return true;
		}

		return false;
	}

	public List<Story> GetGateStories ()
	{
		if (IsNeedGateStories ()) {
			// The id is recorded before returning, so a second call for the same event returns
			// null.
			Setting.ScoutEvent.ShowedStoryEventId_Gate = ScoutEvent.CurrentEvent ().Id;
			return ScoutEvent.CurrentEvent ().GateStories.Select (a => new Story (a)).ToList ();
		}
		return null;
	}

	public int GetUserSpNow ()
	{
		return User.Me.UserScout.SpNow;
	}

	public int GetUserSpMax ()
	{
		return User.Me.UserScout.MaxSp;
	}

	// スタミナ回復アイテム
	public int GetRecoverSPItemID ()
	{
		return 21;
	}

	public string GetRecoverSPItemText ()
	{
		return ScoutEvent.CurrentEvent ().SpItemText;
	}
}
