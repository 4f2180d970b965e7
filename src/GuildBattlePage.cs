/*
 * Runs the live guild battle screen: it fetches the battle state, hands it to the guild data store
 * and the controller components on this object, then drives them from two polling coroutines until
 * the battle ends or is canceled. BeforeInit either stores the server data under
 * "ParamKeyBeforeInitValue" or redirects to another scene, and Init reads that key except during a
 * tutorial, when local tutorial data is used instead. AfterInit starts AlwaysUpdates and
 * SyncUpdates, which stop once the shared ended flag is set by ExitBattle, CancelBattle or Reload.
 */
using System.Collections;
using System.Collections.Generic;
/// -----
/// 参加待機
/// -----
using System.Linq;
using UnityEngine;

public class GuildBattlePage : BasePage
{
	public GameObject _Debug;

	/// -----
	/// 開始処理（インスペクターでメソッドが登録されるまでは使用不可）
	/// 
	/// TLばとるちぇっくより移植
	/// -----
	private IEnumerator Start()
	{
		if (LocalSetting.GetIsShowBattleDebugButton())
		{
			_Debug.SetActive(true);
		}

		// The page runs the whole BeforeInit, Init, AfterInit sequence itself only when the local
		// battle-start setting is on.
		if (LocalSetting.GetIsBattleStart())
		{
			var param = new Hashtable();
			yield return WhSingletonMonoBehaviour<DataManager>.Instance.RequestReloadData();

			yield return StartCoroutine(this.BeforeInit(param));
			// Outside a tutorial a missing data key means BeforeInit failed or redirected, so Init
			// and AfterInit must not run; in a tutorial the key is never set and the sequence
			// still continues.
			if (!WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial && !param.ContainsKey("ParamKeyBeforeInitValue"))
			{
				yield break;
			}
			yield return StartCoroutine(this.Init(param));
			yield return StartCoroutine(this.AfterInit(param));
		}

		yield return null;
	}

	/// <summary>
	/// Choosing the hurry track here also sets hurryBgmPlayed, so AlwaysUpdate does not fade to the
	/// hurry music again when it was already picked as the page opened.
	/// </summary>
	protected override AudioManager.BGM bgm
	{
		get
		{
			if (this.IsHurry())
			{
				this.hurryBgmPlayed = true;
				return AudioManager.BGM.GuildBattleHurry;
			}
			else
			{
				this.hurryBgmPlayed = false;
				return AudioManager.BGM.GuildBattleNormal;
			}
		}
	}


	protected override BG_KIND GetBgKind()
	{
		return BG_KIND.None;
	}


	public override IEnumerator BeforeInit(Hashtable param)
	{
		// In a tutorial no request is made and the method just yields true, leaving no data in
		// param.
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{

		}
		else
		{
			var coroutine = GuildBattlesApi.Init();
			yield return coroutine.Wait;
			Data returnData = coroutine.Value;
			if (ApiCommon.HasError(returnData))
			{
				// Only callers that set "ParamGoToTitleOnError", such as ExitBattle and Reload,
				// are sent to the title scene on an API error.
				if (param.ContainsKey("ParamGoToTitleOnError") && (bool)param["ParamGoToTitleOnError"])
				{
					param["ParamKeyIsRedirect"] = true;
					yield return
						WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
							"Title", "Prefab/Page/TitlePage", null,
							PageManager.REFRESH_TYPE.Force, false, true
						);
				}

				yield return false;
				yield break;
			}
			else
			{
				// A canceled battle opens the web view with the cancel page URL and reports
				// failure, so this page is not set up.
				if (returnData["_cancel_guild_battle"] != null && returnData["_cancel_guild_battle"].ToBool())
				{
					Debug.LogError("バトル中止");
					var cancelBattleWebViewParam = new Hashtable();
					cancelBattleWebViewParam.Add(
						"UrlString", WhConst.WEB_PAGE_URL_CANCEL_GUILD_BATTLE
					);

					yield return
						WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
							"01_Home", "Prefab/Page/WebViewPage", cancelBattleWebViewParam,
							PageManager.REFRESH_TYPE.Force, false, false
						);

					yield return false;
					yield break;
				}
				// Without a "guild_battle" entry the page marks the redirect in param and moves to
				// the preparation page instead.
				if (returnData["guild_battle"] == null)
				{
					param["ParamKeyIsRedirect"] = true;
					yield return WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
						"01_Home", "Prefab/Page/GuildBattlePreparePage", null,
						PageManager.REFRESH_TYPE.ForcePage, false, true
					);

					yield return false;
					yield break;
				}
				param["ParamKeyBeforeInitValue"] = returnData;
			}
		}

		yield return true;
	}

	private bool IsHurry()
	{
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{
			return false;
		}

		// Without battle data the normal track is chosen.
		if (GuildDataManager.Instance.GuildBattle == null)
		{
			return false;
		}

		return GuildDataManager.Instance.GuildBattle.IsHurrying();
	}


	public override IEnumerator Init(Hashtable param)
	{

		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.LoadingSmall, false);

		_Debug.SetActive(LocalSetting.GetIsShowBattleDebugButton());

		// Records a battle join keyed by the battle's start time converted to Unix time.
		if (GuildDataManager.Instance.GuildBattle != null)
		{
			Setting.GuildBattleLesson.AddBattleJoinCount(
				DateTimeUtil.UnixTime(GuildDataManager.Instance.GuildBattle.StartAt)
			);
		}

		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{

			GuildDataManager.Instance.InitForTutorial();
			yield return StartCoroutine(this.GetComponent<PlayerEnemiesCtrl>().BeforeInitForTutorial());
			yield return StartCoroutine(GameObject.Find("3DObjRoot").GetComponent<BattleEffectCtrl>().BeforeInitForTutorial());

		}
		else
		{
			var data = (Data)param["ParamKeyBeforeInitValue"];

			// ギルド対戦初期情報を再読込
			EnemyGuildUser.Reload(data["enemy_guild_users"].To2DArray());
			// ギルド対戦初期情報を再読込
			GuildDataManager.Instance.Init(data);


			yield return StartCoroutine(this.GetComponent<PlayerEnemiesCtrl>().BeforeInit());
			yield return StartCoroutine(GameObject.Find("3DObjRoot").GetComponent<BattleEffectCtrl>().BeforeInit());

		}

		// Only enabled GuildBattleCtrlBase components are kept; both polling loops drive this
		// list, so it must be filled before AfterInit starts them.
		ctrls = this.gameObject.GetComponents<GuildBattleCtrlBase>()
			.Where(a => a.enabled)
			.ToList();

		foreach (var ctrl in ctrls)
		{
			ctrl.Init();
		}

		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{
			// In a tutorial the header, action buttons and popups are given fixed values instead
			// of server data.
			this.GetComponent<HeaderCtrl>().ManualUpdateForTutorial(TutorialManager.FIRST_PLAYER_BP_VALUE, TutorialManager.FIRST_ENEMY_BP_VALUE);
			this.GetComponent<ActionButtonsCtrl>().ManualUpdateForTutorial(true, 74);
			this.GetComponent<PopupCtrl>().ManualUpdateForTutorial(100, 2);
		}

		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
	}

	private void SendToMetaps()
	{
		var last = Setting.GuildBattleMetaps.LastSentDate;
		var match = User.Me.MatchOnlyTimes();

		// 送信済みの場合
		if (match.StartAt < last)
		{
			return;
		}

		WhSingletonMonoBehaviour<AnalyticsManager>.Instance.TrackEvent(AnalyticsManager.AnalyticsType.GuildBattle, "join");
		Setting.GuildBattleMetaps.LastSentDate = Times.Now;
	}

	public override IEnumerator AfterInit(Hashtable param)
	{
		yield return StartCoroutine(base.AfterInit(param));
		// Tutorials stop here, so no analytics event is sent and neither polling loop starts.
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial) { yield break; }

		// めっちゃ邪道だけどMetapsを送ってしまう
		this.SendToMetaps();

		StartCoroutine(AlwaysUpdates());
		StartCoroutine(SyncUpdates());
	}

	private IEnumerator AlwaysUpdates()
	{

		while (true)
		{
			// AlwaysUpdate runs before the ended check because it can itself end the page through
			// CancelBattle.
			AlwaysUpdate();
			if (ended)
			{
				yield break;
			}

			foreach (var ctrl in ctrls)
			{
				ctrl.AlwaysUpdate();
			}
			// Both loops tick every 0.3 seconds.
			yield return new WaitForSeconds(0.3f);
		}
	}

	private IEnumerator SyncUpdates()
	{
		while (true)
		{
			if (IsNeedExitBattle())
			{
				ExitBattle();
				yield break;
			}

			if (ended)
			{
				yield break;
			}

			// While UI updates are disabled the loop rechecks every frame instead of every 0.3
			// seconds, but the exit and ended checks above still run first.
			if (!GuildDataManager.Instance.EnableUIUpdate)
			{
				yield return null;
				continue;
			}


			foreach (var ctrl in ctrls)
			{
				ctrl.SyncUpdate();
			}
			yield return new WaitForSeconds(0.3f);
		}
	}

	private bool hurryBgmPlayed;

	private void AlwaysUpdate()
	{
		if (IsNeedCancelBattle())
		{
			CancelBattle();
			return;
		}

		// Once the hurry track is playing, only the cancel check is left to do here.
		if (hurryBgmPlayed)
		{
			return;
		}

		// ギルド対戦終了猶予時間となったら
		if (GuildDataManager.Instance.GuildBattle.IsHurrying())
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBgmWithFade(AudioManager.BGM.GuildBattleHurry);
			hurryBgmPlayed = true;
			return;
		}

	}

	private List<GuildBattleCtrlBase> ctrls;

	private bool ended = false;

	/// -----
	/// ページ離脱判定
	/// -----
	public bool IsNeedExitBattle()
	{
		// The ended check keeps a second exit from starting once a page change has begun.
		return !ended && GuildDataManager.Instance.GuildBattle.IsBattleEnd();
	}


	/// -----
	/// ページ離脱処理
	/// -----
	public Coroutine ExitBattle()
	{

		// Setting ended first stops both polling loops on their next pass.
		this.ended = true;
		WhSingletonMonoBehaviour<BlockManager>.Instance.HideAll();

		var param = new Hashtable();
		param["ParamGoToTitleOnError"] = true;

		// 血盟ロビー画面に遷移
		return WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"01_Home", "Prefab/Page/GuildBattlePreparePage", param,
			PageManager.REFRESH_TYPE.Force, true, true
		);
	}


	/// -----
	/// ページ離脱判定（明示的キャンセル判定）
	/// -----
	private bool IsNeedCancelBattle()
	{
		return !ended && GuildDataManager.Instance.IsCanceled;
	}


	/// -----
	/// ページ離脱処理（キャンセルによるページ離脱）
	/// -----
	public Coroutine CancelBattle()
	{
		this.ended = true;
		WhSingletonMonoBehaviour<BlockManager>.Instance.HideAll();

		var param = new Hashtable();
		param.Add("UrlString", WhConst.WEB_PAGE_URL_CANCEL_GUILD_BATTLE);

		return WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"01_Home", "Prefab/Page/WebViewPage", param,
			PageManager.REFRESH_TYPE.Force, true, false
		);
	}


	public void GoHome()
	{
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial) { return; }

		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"HomeQuest", "Prefab/Page/HomeQuestPage", null,
			PageManager.REFRESH_TYPE.Force, false, true
		);
	}

	public void Reload()
	{
		// Reopens this same scene with API errors sent to the title page; setting ended stops the
		// running loops.
		this.ended = true;
		var param = new Hashtable();
		param["ParamGoToTitleOnError"] = true;

		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"GuildBattle", "Prefab/Page/GuildBattlePage", param,
			PageManager.REFRESH_TYPE.Force, false, true
		);
	}

	public void RequestPublish()
	{
		GuildBattlesApi.RequestPublish();
	}


}
