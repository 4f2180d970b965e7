/*
 * Drives the player's heart panel in the king event. SyncUpdate pulls the battle status and the
 * ally's waiting and reacting hearts from GuildDataManager. It then redraws the dragon portrait,
 * skill icon and countdown, and switches the button, badges and rarity frame to match. If an
 * invoked heart exists and its booting user has not had the effect played yet, it records that
 * user, closes all popups and passes the heart to the 3D effect controller found in Init.
 * ManualUpdateForTutorial sets the same widgets directly from a supplied UserBeastHeart instead.
 */
using System;
using UnityEngine;

public class HeartCtrlForGuildBattleEventKing : GuildBattleCtrlBase
{
	[SerializeField] private GameObject PlayerRoot;
	[SerializeField] private GameObject PlayerButtonRoot;			// ボタンを持つルートオブジェクト

	[SerializeField] private GameObject PlayerDragonRoot;			// ドラゴンを持つルートオブジェクト
	[SerializeField] private UITexture PlayerDragonActive;			// ドラゴン
	[SerializeField] private UILabel PlayerDragonPrepareBadge;		// 準備中
	[SerializeField] private UILabel PlayerDragonReactionBadge;		// 反応中
	[SerializeField] private UITexture PlayerDragonSkill;			// speへ
	[SerializeField] private UILabel PlayerDragonTimeLabel;			// 0:30 残り時間

	[SerializeField] private GameObject PlayerDragonFrameR;			// Rドラゴン用フレーム
	[SerializeField] private GameObject PlayerDragonFrameSR;		// SRドラゴン用フレーム
	[SerializeField] private GameObject PlayerDragonFrameUR;		// URドラゴン用フレーム

	private BattleEffectCtrlForGuildBattleEventKing battleEffectCtrl;
	private PopupCtrlForGuildBattleEventKing popupCtrl;

	/// <summary>
	/// These are the ids of the dragon and heart last drawn. Textures reload only when the status
	/// names a different pair. Both start at zero.
	/// </summary>
	private int playerHeartId;
	private int playerDragonId;

	private GuildBattleStatus playerStatus;
	private Heart playerLatencyHeart;
	private Heart playerReactHeart;

	// 初期化を行わないとならないアイテムを全部ここに入れてください
	// 初期化出来ていないタイミングでupdateが走ってしまい、
	// Findが実行されていないのでnullになって正常動作するはずなのに動かなくなる。というのを防止できる
	public override void Init() {
		this.battleEffectCtrl = GameObject.Find("3DObjRootForGuildBattleEventKing").GetComponent<BattleEffectCtrlForGuildBattleEventKing>();
		this.popupCtrl = GetComponent<PopupCtrlForGuildBattleEventKing>();
	}

	// チュートリアル専用
	public void ManualUpdateForTutorial(bool ready, UserBeastHeart userBeastHeart) {
		// 応援時間
		var dragonTimeLabel = this.PlayerDragonTimeLabel;
		// Only the R frame is turned on in the tutorial, whatever the beast's rarity.
		this.PlayerDragonFrameR.SetActive (true);
		int intSecond, intMinute;

		if(ready) {
			var dragonTexture = this.PlayerDragonActive;
			var dragonSkill = this.PlayerDragonSkill;

			this.StartCoroutine (ImageDownloadManager.Instance.LoadTexture (userBeastHeart.UserBeast.Beast, BEAST_PING_TYPE.BattleFace, dragonTexture));
			this.StartCoroutine (ImageDownloadManager.Instance.LoadTexture (userBeastHeart.Heart, dragonSkill));

			// ActualLatencySecs is read with .Value, so it must be set when ready is true. For
			// example, 95 seconds gives 1 and 35, shown as 1:35.
			intMinute = userBeastHeart.ActualLatencySecs.Value / 60;
			intSecond = userBeastHeart.ActualLatencySecs.Value % 60;

			dragonTimeLabel.color = Color.white;
			dragonTimeLabel.text = string.Format ("{0}:{1:00}", intMinute, intSecond);
			PlayerButtonRoot.SetActive (false);
			PlayerDragonRoot.SetActive (true);
			this.PlayerDragonPrepareBadge.gameObject.SetActive (true);
			this.PlayerDragonReactionBadge.gameObject.SetActive (false);
		}
		else {
			this.PlayerDragonPrepareBadge.gameObject.SetActive (false);
			this.PlayerDragonReactionBadge.gameObject.SetActive (true);

			// This uses the same minute:second split for the reaction time. The button and dragon
			// roots keep whatever state they had before.
			dragonTimeLabel.text = string.Format ("{0}:{1:00}", userBeastHeart.ActualReactionSecs / 60, userBeastHeart.ActualReactionSecs % 60);
			dragonTimeLabel.color = Color.white;
		}
	}

	public override void SyncUpdate()
	{
		this.playerStatus = GuildDataManager.Instance.GuildBattle.Status;
		this.playerLatencyHeart = GuildDataManager.Instance.AllyHeartForLatency();
		this.playerReactHeart = GuildDataManager.Instance.AllyHeartForReactive();
		Heart invokedHeart = GuildDataManager.Instance.AllyHeartInvokedForGuildBattleEventKing();

		// This runs after the three fields above are refreshed, because updateHeartDragon and
		// playerDragonTurnStatus read those fields instead of querying the manager.
		updateHeartDragon ();
		
		if (invokedHeart != null)
		{
			// これはユーザーごとに演出を全部再生するか？したかを判定する仕組み
			if (GuildDataManager.Instance.CanHeartEffect(GuildDataManager.Instance.GuildBattle.Status.HeartBootGuildUserId))
			{
				// 演出を確時に再生するための使用済みユーザーIDリスト
				GuildDataManager.Instance.UpdateInvokedGuildUserIds(GuildDataManager.Instance.GuildBattle.Status.HeartBootGuildUserId);
				// 全てのポップアップを解除
				popupCtrl.AllPopupClose();
				// HeartLevel is read with .Value, so the status must carry a heart level whenever
				// an invoked heart reaches this point.
				battleEffectCtrl.HeartEffect(invokedHeart, GuildDataManager.Instance.GuildBattle.Status.HeartBootBeastId, GuildDataManager.Instance.GuildBattle.Status.HeartLevel.Value, GuildDataManager.Instance.GuildBattleKing.LastDragonDamage, false, null);
			}
		}
	}

	// ドラゴンの応援計算
	private void updateHeartDragon()
	{
		// This stays empty when neither heart exists, which clears the countdown label.
		string dirtyValue = string.Empty;
		GuildBattleStatus status = playerStatus;
		int heartId = playerHeartId;
		int dragonId = playerDragonId;
		UITexture dragonTexture = this.PlayerDragonActive;
		UITexture dragonSkill = this.PlayerDragonSkill;
		UILabel dragonTimeLabel = this.PlayerDragonTimeLabel;
		Heart latencyHeart = playerLatencyHeart;
		Heart reactHeart = playerReactHeart;
		// This is assigned only when the dragon/heart pair changes, so the rarity frame is updated
		// only on those syncs. Otherwise the frame from the last change stays visible.
		Beast beast = null;

		if (latencyHeart != null || reactHeart != null)
		{
			// Comparing against the cached ids means the texture downloads start once per new
			// pair, not on every sync.
			if (dragonId != status.HeartBootBeastId || heartId != status.HeartId)
			{
				// HeartId is read with .Value, so the status must carry a heart id whenever the
				// ally has a waiting or reacting heart.
				this.playerHeartId = status.HeartId.Value;
				this.playerDragonId = status.HeartBootBeastId;

				beast = Beast.Find(status.HeartBootBeastId);
				Heart heart = Heart.Find(status.HeartId);

				changeHeartTexture(beast, heart, dragonTexture, dragonSkill);
			}

			// 応援中
			if (latencyHeart != null)
			{
				// This counts down to the reaction time using only the Minutes and Seconds
				// components, so hours are dropped: 1h02m05s shows as 2:05. At 0:29 or less, the
				// label turns pinkish red.
				TimeSpan p = status.HeartReactAt().Value - Times.Now;
				
				dirtyValue = string.Format("{0}:{1:00}", p.Minutes, p.Seconds);

				if (p.Minutes == 0 && p.Seconds < 30) {
					dragonTimeLabel.color = new Color (1, 0.47f, 0.53f);
				}
				else {
					dragonTimeLabel.color = Color.white;
				}
			}
			// 反応済み
			else if (reactHeart != null)
			{
				// Once reacting, the countdown runs to the heart's end time and is always white.
				TimeSpan p = status.HeartEndAt().Value - Times.Now;

				dirtyValue = string.Format("{0}:{1:00}", p.Minutes, p.Seconds);
				dragonTimeLabel.color = Color.white;
			}
		}

		dragonTimeLabel.text = dirtyValue;

		playerDragonTurnStatus (beast);
	}

	/// <summary>
	/// The portrait and skill icon are downloaded by two separate coroutines running on this
	/// component.
	/// </summary>
	private void changeHeartTexture(IUnit card, Heart heart, UITexture dragonTexture, UITexture dragonSkill)
	{
		this.StartCoroutine (ImageDownloadManager.Instance.LoadTexture (card, BEAST_PING_TYPE.BattleFace, dragonTexture));
		this.StartCoroutine (ImageDownloadManager.Instance.LoadTexture (heart, dragonSkill));
	}

	// プレイヤー側の状況に応じて表示を切り替える
	private void playerDragonTurnStatus(Beast beast)
	{
		// まだ応援していない
		bool isAlly = playerLatencyHeart == null && playerReactHeart == null;
		// When there is no heart, only the button root is shown. When either heart exists, only
		// the dragon root is shown.
		PlayerButtonRoot.SetActive (isAlly);
		PlayerDragonRoot.SetActive (!isAlly);
		PlayerDragonPrepareBadge.gameObject.SetActive (playerLatencyHeart != null);		// 応援中表示
		PlayerDragonReactionBadge.gameObject.SetActive (playerReactHeart != null);		// 応援待機中表示

		if(isAlly) {
			// The button is swapped for Button_Empty when the user last hearted at or after the
			// battle start. A LastHeartedAt before StartAt, or none at all, leaves the real
			// button. Both children are found by name on every sync.
			if (User.Me.GuildUser.LastHeartedAt.HasValue && !(GuildDataManager.Instance.GuildBattle.StartAt > User.Me.GuildUser.LastHeartedAt.Value))
			{
				PlayerButtonRoot.transform.Find ("Button").gameObject.SetActive (false);
				PlayerButtonRoot.transform.Find ("Button_Empty").gameObject.SetActive (true);
			}
			else
			{
				PlayerButtonRoot.transform.Find ("Button").gameObject.SetActive (true);
				PlayerButtonRoot.transform.Find ("Button_Empty").gameObject.SetActive (false);
			}
		}
		else if(beast != null) {
			// こちらの属性は、	R,	SR,	(URとLG)のどれかしかないので
			// NやSSRのフレームは作らなかった
			Beast.RARITY rarity = beast.RarityEnum;
			// Exactly one frame is active for R, SR, UR or LG. Any other rarity hides all three
			// frames.
			PlayerDragonFrameR.SetActive (rarity == Beast.RARITY.R);
			PlayerDragonFrameSR.SetActive (rarity == Beast.RARITY.SR);
			PlayerDragonFrameUR.SetActive (rarity == Beast.RARITY.UR || rarity == Beast.RARITY.LG);
		}
	}

}
