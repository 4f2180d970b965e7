/*
 * Shows each side's heart state and plays the heart effect when a heart is invoked. The state is
 * either a dragon face and heart skill image with a countdown and a badge, or an activation area
 * when the side has neither a latency heart nor a reactive heart. SyncUpdate copies both battle
 * statuses and the four latency and reactive hearts from GuildDataManager into fields, then
 * updateHeartDragon and the turn-status methods read those fields for each side. Images are loaded
 * only when a side's boot beast id or heart id differs from the ids cached here, so repeated syncs
 * with the same heart do not start new loads. Init must run before SyncUpdate, because it looks up
 * the effect controller on the "3DObjRoot" object and the popup controller that SyncUpdate uses.
 */
using System;
using UnityEngine;

public class HeartCtrl : GuildBattleCtrlBase
{
	#region editor

	[SerializeField]
	GameObject PlayerRoot;

	[SerializeField]
	GameObject PlayerButtonRoot;

	[SerializeField]
	GameObject PlayerDragonRoot;

	[SerializeField]
	UITexture PlayerDragonActive;

	[SerializeField]
	UISprite PlayerDragonFrame;

	[SerializeField]
	UILabel PlayerDragonPrepareBadge;

	[SerializeField]
	UILabel PlayerDragonReactionBadge;

	[SerializeField]
	UITexture PlayerDragonSkill;

	[SerializeField]
	UILabel PlayerDragonTimeLabel;

    [SerializeField]
    GameObject PlayerDragonFrameR;

    [SerializeField]
    GameObject PlayerDragonFrameSR;

    [SerializeField]
    GameObject PlayerDragonFrameUR;

	[SerializeField]
	GameObject EnemyRoot;

	[SerializeField]
	GameObject EnemyButtonRoot;

	[SerializeField]
	GameObject EnemyDragonRoot;

	[SerializeField]
	UITexture EnemyDragonActive;

	[SerializeField]
	UISprite EnemyDragonFrame;

	[SerializeField]
	UILabel EnemyDragonPrepareBadge;

	[SerializeField]
	UILabel EnemyDragonReactionBadge;

	[SerializeField]
	UITexture EnemyDragonSkill;

	[SerializeField]
	UILabel EnemyDragonTimeLabel;

    [SerializeField]
    GameObject EnemyDragonFrameR;

    [SerializeField]
    GameObject EnemyDragonFrameSR;

    [SerializeField]
    GameObject EnemyDragonFrameUR;
	#endregion

	BattleEffectCtrl battleEffectCtrl;

	PopupCtrl popupCtrl;

	/// <summary>
	/// Heart and boot beast ids whose images were last loaded for each side. They start at 0, and
	/// updateHeartDragon compares them with the status to decide whether to reload.
	/// </summary>
	int playerHeartId = 0;
	int enemyHeartId = 0;

	int playerDragonId = 0;
	int enemyDragonId = 0;

	/// <summary>
	/// Snapshots written by SyncUpdate and read by updateHeartDragon and the turn-status methods;
	/// they are null until the first sync.
	/// </summary>
	GuildBattleStatus playerStatus;
	GuildBattleStatus enemyStatus;

	Heart playerLatencyHeart;
	Heart playerReactHeart;

	Heart enemyLatencyHeart;
	Heart enemyReactHeart;

    void Start() {
    
    }

    void Update() {
    
    }

	public override void Init()
	{
		battleEffectCtrl = GameObject.Find("3DObjRoot").GetComponent<BattleEffectCtrl>();
		popupCtrl = GetComponent<PopupCtrl>();
	}

	public override void AlwaysUpdate()
	{
	}

    //　チュートリアル中に使用する、ドラゴンのステータスの手動アップデート
    public void ManualUpdateForTutorial(bool ready, UserBeastHeart userBeastHeart)
    {
		// Only the player side is touched here. The R frame is always switched on, and the
		// not-ready branch changes only the badges and the label, leaving the images and roots as
		// they were.
		var playerTimeLabel = PlayerDragonTimeLabel;

        PlayerDragonFrameR.SetActive(true);
        if (ready)
        {
            var playerTexture = PlayerDragonActive;
            var playerSkill = PlayerDragonSkill;
            StartCoroutine(ImageDownloadManager.Instance.LoadTexture(userBeastHeart.UserBeast.Beast, BEAST_PING_TYPE.BattleFace, playerTexture, -1, -1));
            StartCoroutine(ImageDownloadManager.Instance.LoadTexture(userBeastHeart.Heart, playerSkill, -1, -1));

            // The latency seconds are split into minutes and zero-padded seconds, so 125 becomes
            // "2:05".
            var minutes = userBeastHeart.ActualLatencySecs.Value / 60;
            var seconds = userBeastHeart.ActualLatencySecs.Value % 60;

            playerTimeLabel.color = Color.white;
            playerTimeLabel.text = string.Format("{0}:{1:00}", minutes, seconds);

            PlayerButtonRoot.SetActive(false);
            PlayerDragonRoot.SetActive(true);
            PlayerDragonPrepareBadge.gameObject.SetActive(true);
            PlayerDragonReactionBadge.gameObject.SetActive(false);
        }
        else
        {
            PlayerDragonPrepareBadge.gameObject.SetActive(false);
            PlayerDragonReactionBadge.gameObject.SetActive(true);
            playerTimeLabel.text = string.Format("{0}:{1:00}", userBeastHeart.ActualReactionSecs / 60, userBeastHeart.ActualReactionSecs % 60);
            playerTimeLabel.color = Color.white;  
        }
    }

	public override void SyncUpdate()
	{
		playerStatus = GuildDataManager.Instance.GuildBattle.Status;
		enemyStatus = GuildDataManager.Instance.GuildBattle.EnemyStatus;

		playerLatencyHeart = GuildDataManager.Instance.AllyHeartForLatency();
		playerReactHeart = GuildDataManager.Instance.AllyHeartForReactive();

		enemyLatencyHeart = GuildDataManager.Instance.EnemyHeartForLatency();
		enemyReactHeart = GuildDataManager.Instance.EnemyHeartForReactive();

		var playerInvokeHeart = GuildDataManager.Instance.AllyHeartInvoked();
		var enemyInvokeHeart = GuildDataManager.Instance.EnemyHeartInvoked();

		// Both sides are refreshed before any effect is considered.
		updateHeartDragon(isEnemy:false);
		updateHeartDragon(isEnemy:true);

		// At most one heart effect plays per sync. The player's invoked heart is checked first,
		// and the enemy's is checked only when the player's does not play. Open popups are closed
		// before the effect starts, and the booting user's id is passed to
		// UpdateInvokedGuildUserIds afterwards.
		if (playerInvokeHeart != null &&
		    GuildDataManager.Instance.CanHeartEffect(GuildDataManager.Instance.GuildBattle.Status.HeartBootGuildUserId))
		{
			popupCtrl.AllPopupClose();
			battleEffectCtrl.HeartEffect(playerInvokeHeart,
			                             GuildDataManager.Instance.GuildBattle.Status.HeartBootBeastId,
			                             GuildDataManager.Instance.GuildBattle.Status.HeartLevel.Value,
			                             isEnemy: false);
			GuildDataManager.Instance.UpdateInvokedGuildUserIds(GuildDataManager.Instance.GuildBattle.Status.HeartBootGuildUserId);
		}
		else if (enemyInvokeHeart != null && 
		         GuildDataManager.Instance.CanHeartEffect(GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartBootGuildUserId))
		{
			popupCtrl.AllPopupClose();
			battleEffectCtrl
				.HeartEffect(enemyInvokeHeart,
				             GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartBootBeastId,
				             GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartLevel.Value,
				             isEnemy: true);
			GuildDataManager.Instance.UpdateInvokedGuildUserIds(GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartBootGuildUserId);
		}
	}

	private void updateHeartDragon(bool isEnemy) 
	{
		string time = string.Empty;

		GuildBattleStatus status;

		int heartId;
		int dragonId;

		UITexture dragonTexture;
		Heart heartLatency;
		Heart heartReact;

		UITexture dragonSkill;

		UILabel timeLabel;

		// The side's fields are collected into locals here so the rest of the method is shared by
		// both sides.
		if (isEnemy)
		{
			status = enemyStatus;

			heartId = enemyHeartId;
			dragonId = enemyDragonId;

			dragonTexture = EnemyDragonActive;
			heartLatency = enemyLatencyHeart;
			heartReact = enemyReactHeart;

			dragonSkill = EnemyDragonSkill;

			timeLabel = EnemyDragonTimeLabel;
		}
		else 
		{
			status = playerStatus;

			heartId = playerHeartId;
			dragonId = playerDragonId;

			dragonTexture = PlayerDragonActive;
			heartLatency = playerLatencyHeart;
			heartReact = playerReactHeart;

			dragonSkill = PlayerDragonSkill;

			timeLabel = PlayerDragonTimeLabel;
		}

		// heartBootBeast stays null unless images are reloaded in this call. Because the
		// turn-status methods change the rarity frames only for a non-null beast, the frames
		// change only on a sync where the ids change.
		Beast heartBootBeast = null;
		if (heartLatency != null || heartReact != null) 
		{
			// The cached ids are updated before the loads start, so the next sync with the same
			// heart skips this block.
			if (dragonId != status.HeartBootBeastId || heartId != status.HeartId)
			{
				if (isEnemy)
				{
					enemyHeartId = (int)status.HeartId;
					enemyDragonId = status.HeartBootBeastId;
				}
				else 
				{
					playerHeartId = (int)status.HeartId;
					playerDragonId = status.HeartBootBeastId;
				}

				heartBootBeast = Beast.Find(status.HeartBootBeastId);
				var heart = Heart.Find(status.HeartId);
				changeHeartTexture(heartBootBeast, heart, dragonTexture, dragonSkill);
			}

			// When both hearts exist, the latency countdown to HeartReactAt wins over the reactive
			// countdown to HeartEndAt.
			if (heartLatency != null)
			{
				TimeSpan remainTime = (TimeSpan)(status.HeartReactAt() - Times.Now);
				// Minutes is only the minutes part (0–59) of the span, so any hours are not shown.
				time = string.Format("{0}:{1:00}", remainTime.Minutes, remainTime.Seconds);
				
				// Under 30 seconds left the label turns a pinkish red; for example, 0:25 left
				// takes that colour and 0:45 stays white.
				if (remainTime.Minutes == 0 && remainTime.Seconds < 30)
				{
					timeLabel.color = new Color(1f, 0.47f, 0.53f);
				} 
				else 
				{
					timeLabel.color = Color.white;
				}
			} 
			else if (heartReact != null)
			{
				TimeSpan remainTime = (TimeSpan)(status.HeartEndAt() - Times.Now);
				time = string.Format("{0}:{1:00}", remainTime.Minutes, remainTime.Seconds);
				timeLabel.color = Color.white;
			}
		}
		
		// With neither heart, time is still the empty string, so the label is cleared.
		timeLabel.text = time;

		if (isEnemy)
		{
			enemyDragonTurnStatus(heartBootBeast);
		}
		else 
		{
			playerDragonTurnStatus(heartBootBeast);
		}
	}

	private void changeHeartTexture(IUnit card, Heart heart, UITexture dragonTexture, UITexture dragonSkill)
	{
		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, BEAST_PING_TYPE.BattleFace, dragonTexture, -1, -1));
		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(heart, dragonSkill, -1, -1));
	}

	private void playerDragonTurnStatus(Beast beast)
	{
		// どちらも状態が無いとき、アクティブターンである
		var activeTurnFlag = playerLatencyHeart == null && playerReactHeart == null;


		// In an active turn the button area is shown and the dragon area hidden; otherwise the
		// reverse.
		PlayerButtonRoot.SetActive(activeTurnFlag);
		PlayerDragonRoot.SetActive(!activeTurnFlag);

		// 準備か反応のどちらか
		PlayerDragonPrepareBadge.gameObject.SetActive(playerLatencyHeart != null);
		PlayerDragonReactionBadge.gameObject.SetActive(playerReactHeart != null);

		if (activeTurnFlag)
		{
			// The full button appears when the user has no LastHeartedAt or last used a heart
			// before this battle's StartAt; otherwise Button_Empty is shown.
			if (User.Me.GuildUser.LastHeartedAt == null || GuildDataManager.Instance.GuildBattle.StartAt > User.Me.GuildUser.LastHeartedAt)
			{
				PlayerButtonRoot.transform.Find("Button").gameObject.SetActive(true);
				PlayerButtonRoot.transform.Find("Button_Empty").gameObject.SetActive(false);
			} 
			else
			{
				PlayerButtonRoot.transform.Find("Button").gameObject.SetActive(false);
				PlayerButtonRoot.transform.Find("Button_Empty").gameObject.SetActive(true);
			}
		}
		// 各フレームをアクティブに
        else if (beast != null)
        {
            // LG shares the UR frame, and a rarity matching none of these turns all three frames
            // off.
            Beast.RARITY rarity = beast.RarityEnum;
            PlayerDragonFrameR.SetActive(rarity == Beast.RARITY.R);
            PlayerDragonFrameSR.SetActive(rarity == Beast.RARITY.SR);
            PlayerDragonFrameUR.SetActive(rarity == Beast.RARITY.UR || rarity == Beast.RARITY.LG);
        }
	}

	private void enemyDragonTurnStatus(Beast beast)
	{
		// どちらも状態が無いとき、アクティブターンである
		var activeTurnFlag = enemyLatencyHeart == null && enemyReactHeart == null;

		// Unlike the player side, the enemy's button area has no Button or Button_Empty check.
		EnemyButtonRoot.gameObject.SetActive(activeTurnFlag);
		EnemyDragonRoot.gameObject.SetActive(!activeTurnFlag);

		// 準備か反応のどちらか
		EnemyDragonPrepareBadge.gameObject.SetActive(enemyLatencyHeart != null);
		EnemyDragonReactionBadge.gameObject.SetActive(enemyReactHeart != null);

		// 各フレームをアクティブに
		if (!activeTurnFlag && beast != null)
		{
            Beast.RARITY rarity = beast.RarityEnum;
            EnemyDragonFrameR.SetActive(rarity == Beast.RARITY.R);
            EnemyDragonFrameSR.SetActive(rarity == Beast.RARITY.SR);
            EnemyDragonFrameUR.SetActive(rarity == Beast.RARITY.UR || rarity == Beast.RARITY.LG);
		}
	}
}
