/*
 * Builds and runs the home mission popup, which has two tabs: ongoing missions and completed
 * missions. On first open, Init loads the background and banners, fades the popup in, and builds
 * the challenge list. Building that list puts missions whose reward is waiting above the ongoing
 * missions. It then claims all rewards in one server call and plays the achieve effects and story.
 * The done tab asks the server for completed missions the first time it is opened. The two
 * initialized flags make each list build only once per popup instance. The reward rows are shared
 * state between the tabs: switching to the done tab destroys them.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class HomeMissionListPopup : BasePopup {

	#region public Method
	public void OnClickGoChallenge() {
		StartCoroutine(showChallengeList());
	}

	public void OnClickGoDone() {
		StartCoroutine(showDoneList());
	}

	public void OnClickGoPresent() {
		// Goes to the present page and then fades this popup out. The rookie banner below changes
		// scene without fading.
		PageManager.Instance.GoScene("01_Home", "Prefab/Page/PresentPage", null, PageManager.REFRESH_TYPE.Force, false, true);

		FadeOut();
	}

	public void OnClickRookieBanner() {
		PageManager.Instance.GoScene("01_Home", "Prefab/Page/RookieMissionPage", null, PageManager.REFRESH_TYPE.Force, false, true);
	}
	#endregion

	#region Private Variables
	/// <summary>
	/// Indexes into FadeTweeners: the first UITweener component fades the popup in and the second
	/// fades it out. This depends on the order of the components on the GameObject.
	/// </summary>
	private int VISIBLE = 0;
	private int INVISIBLE = 1;
	#endregion

	#region SerializeField
	[SerializeField] private UITexture bg;
	[SerializeField] private GameObject challengeRoot;
	[SerializeField] private GameObject doneRoot;
	[SerializeField] private UITable tableChallenge;
	[SerializeField] private UITable tableDone;
	[SerializeField] private GameObject challengeButton;
	[SerializeField] private GameObject doneButton;
	[SerializeField] private GameObject goPresentButton;
	[SerializeField] private GameObject missionComplete;
	[SerializeField] private UITweener titleChallengeTweener;
	[SerializeField] private UISprite titleDoneSprite;
	[SerializeField] private UITexture rookieMissionBannerChallenge;
	[SerializeField] private UITexture rookieMissionBannerDone;
	#endregion

	private bool isMissionChallengeInitialized = false;
	private bool isMissionDoneInitialized = false;
	private bool isMissionComplete = false;
	private bool isRequestWait = false;
	/// <summary>
	/// The reward rows built by showChallengeList. showDoneList destroys and clears them. The list
	/// is not rebuilt after that, so switching back to the challenge tab shows no reward rows.
	/// </summary>
	private List<HomeMissionListItemCtrl> rewardMissionCtrls = new List<HomeMissionListItemCtrl>();
	private List<UserMission> completedUserMissions = new List<UserMission>();
	
	/// <summary>
	/// Set by whichever story balloon is created first. showChallengeList checks it so the
	/// completion story is not stacked on top of the achieve story.
	/// </summary>
	private GameObject homeStory;
	private UITweener[] fadeTweeners;
	/// <summary>
	/// Fetches the tweener components once, on first access, and caches them.
	/// </summary>
	private UITweener[] FadeTweeners {
		get {
			if (fadeTweeners == null) {
				fadeTweeners = GetComponents<UITweener>();
			}

			return fadeTweeners;
		}
	}

	#region BasePopup オーバーライド
	public override void Init (Hashtable param) {
		base.Init (param);

		InitRookieMissionBanners();

		// ホーム背景セット
		ImageDownloadManager.Instance.StartCoroutine(ImageDownloadManager.Instance.LoadTexture(BackGroundUtil.HomeHeaderBgKind, this.bg));

		// チャレンジリスト表示
		StartCoroutine(showChallengeList());

		// Resets before playing so the fade-in starts from its beginning even if the tween ran
		// earlier.
		FadeTweeners[VISIBLE].ResetToBeginning();
		FadeTweeners[VISIBLE].PlayForward();
	}
	#endregion

	public void FadeOut() {
		FadeTweeners[INVISIBLE].ResetToBeginning();
		FadeTweeners[INVISIBLE].PlayForward();
	}

	/// <summary>
	/// Closes the popup through the base class. Nothing else here calls it, so it is meant to run
	/// once the fade-out has finished.
	/// </summary>
	public void EndFadeOut() {
		OnClickClose();
	}

	#region Private Method
	// 新規ユーザ向けミッションのバナーまわりの初期化
	private void InitRookieMissionBanners() {
		// ミッション一覧のバナーを使います
		var isMy = (UserMission.MyRookieMissions().Count > 0);
		// The banner copies on both tabs are shown only when the user has rookie missions and a
		// MissionList banner exists. If no banner exists, they are hidden again.
		rookieMissionBannerChallenge.gameObject.SetActive(isMy);
		rookieMissionBannerDone.gameObject.SetActive(isMy);
		if (isMy) {
			var banner = Banner.FindByKind(Banner.KIND.MissionList).FirstOrDefaultSafe();
			if (banner != null) {
				ImageDownloadManager.Instance.StartCoroutine(ImageDownloadManager.Instance.LoadTexture(banner, rookieMissionBannerChallenge));
				ImageDownloadManager.Instance.StartCoroutine(ImageDownloadManager.Instance.LoadTexture(banner, rookieMissionBannerDone));
			} else {
				rookieMissionBannerChallenge.gameObject.SetActive(false);
				rookieMissionBannerDone.gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region Corourtine
	// 報酬のあるミッションすべてに対して、達成更新のAPIを投げます
	// 達成アニメーション実行前に課金APIが終わってしまうと、ミッションチェックに上手く反応しないので一旦ブロックします
	private IEnumerator checkRewards(List<HomeMissionListItemCtrl> rewardMissionCtrls) {
		// 達成報酬チェックが入る前にミニチュートリアルを差し止めます
		yield return StoryManager.Instance.StartMiniTutorial(Setting.User.MiniTutorialType.Mission);

		// Queries the rewards again instead of counting the rows passed in. Bingo-panel rewards
		// are excluded in both places, so the two sets match.
		var userMissionRewards = UserMissionReward.FindByUserId(User.Me.Id).Where(a => !a.Mission.IsBingoPanel).ToList();

		if (userMissionRewards.Count > 0) {
			Debug.Log(userMissionRewards.Count + "個の達成ミッション");

			// Blocks input and shows the loading indicator while every pending reward is claimed
			// in one call. Both are hidden again whether or not the call succeeds.
			BlockManager.Instance.Show();
			WhLoadingManager.Instance.Show();

			var accept_all_mission_reward_coroutine = HomeApi.AcceptAllMissionReward(null, null);
			yield return accept_all_mission_reward_coroutine.Wait;

			WhLoadingManager.Instance.Hide();
			BlockManager.Instance.Hide();
			Debug.Log("すべてのミッション報酬をプレゼントへ送信完了");

			// Effects and the congratulation story play only when the call returns no error. On
			// failure the rows stay as they are and no message is shown.
			if (!ApiCommon.HasError(accept_all_mission_reward_coroutine.Value)) {
				StartCoroutine(achieveEffect(rewardMissionCtrls));

				showAchieveLimina();
			}
		}
	}
	/// <summary>
	/// Always switches the visible root to the challenge tab. The rows are built only on the first
	/// call; later calls just reposition the table.
	/// </summary>
	private IEnumerator showChallengeList() {
		challengeRoot.SetActive(true);
		doneRoot.SetActive(false);

		if (!isMissionChallengeInitialized) {
			isMissionChallengeInitialized = true;

			// Missions with an Id above this saved value are flagged new. For example, with a
			// saved value of 10 and missions 9, 12 and 15, missions 12 and 15 are new and the
			// saved value becomes 15. On the next open none of them is new.
			var lastMissionId = Setting.Home.LastCheckedUserMissionId;
			var maxMissionId = 0;
			
			// One counter names both reward rows and mission rows. With two rewards, the rows are
			// mission_000 and mission_001, and the ongoing missions continue from mission_002, so
			// the table order follows the names.
			var rewardPosY = 0;
			rewardMissionCtrls = new List<HomeMissionListItemCtrl>();
			// Rookie missions come first (true sorts before false when descending), then missions
			// sort by ascending MissionId. The same order is used for the ongoing list below.
			var userMissionRewards = UserMissionReward.FindByUserId(User.Me.Id)
				.Where(a => !a.Mission.IsBingoPanel)
				.OrderByDescending(a => a.Mission.IsRookie)
				.ThenBy(a => a.MissionId)
				.ToList();

			foreach (var userMissionReward in userMissionRewards) {
				var rewardMissionObj = NGUITools.AddChild(tableChallenge.gameObject, ResourceUtil.LoadPrefab("Prefab/HomeQuest/Popup/HomeMissionListItemCtrl"));
				rewardMissionObj.name = string.Format("mission_{0:000}", rewardPosY);
				var rewardMissionCtrl = rewardMissionObj.GetComponent<HomeMissionListItemCtrl>();
				rewardMissionCtrl.InitReward(userMissionReward);
				rewardMissionCtrls.Add(rewardMissionCtrl);

				rewardPosY++;
			}

			tableChallenge.Reposition();
			
			// 達成していないものを前詰めで作る
			var missionCtrls = new List<HomeMissionListItemCtrl>();
			var userMissions = User.Me.UserMissionsWithoutBingoMission
				.OrderByDescending(a => a.Mission.IsRookie)
				.ThenBy(a => a.MissionId)
				.ToList();

			// No ongoing missions means everything is done. The completion marker still waits
			// until no reward rows remain.
			if (userMissions.Count == 0) {
				isMissionComplete = true;
			}

			foreach (var userMission in userMissions) {
				var missionObj = NGUITools.AddChild(tableChallenge.gameObject, ResourceUtil.LoadPrefab("Prefab/HomeQuest/Popup/HomeMissionListItemCtrl"));
				missionObj.name = string.Format("mission_{0:000}", rewardPosY);
				var missionCtrl = missionObj.GetComponent<HomeMissionListItemCtrl>();
				var isNew = false;
				if (userMission.Id > lastMissionId) {
					isNew = true;
					if (userMission.Id > maxMissionId) {
						maxMissionId = userMission.Id;
					}
				}

				missionCtrl.InitMission(userMission, isNew, false);
				missionCtrls.Add(missionCtrl);

				rewardPosY++;
			}

			tableChallenge.Reposition();

			// 最後にチェックしたミッションを更新
			if (maxMissionId > Setting.Home.LastCheckedUserMissionId) {
				Setting.Home.LastCheckedUserMissionId = maxMissionId;
			}
			// Waits briefly so the new rows exist before the reward claim and effects start.
			yield return new WaitForSeconds(0.1f);
			yield return StartCoroutine(checkRewards(rewardMissionCtrls));
		}
		else {
			tableChallenge.Reposition();
		}

		// The "complete" marker shows only when nothing is ongoing and there are no reward rows.
		// The completion story is skipped if the achieve story was already created.
		missionComplete.SetActive(isMissionComplete && rewardMissionCtrls.Count == 0);
		if (isMissionComplete && homeStory == null) {
			showCompleteLimina();
		}
	}

	private void showAchieveLimina() {

		// ホームストーリー
		var homeStoryPrehab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/HomeStoryOnPopup");
		// Parented to the popup itself at a fixed offset. The achieve story therefore stays
		// visible even after switching to the done tab.
		homeStory = WhCommon.AddChild(this.gameObject, homeStoryPrehab, new Vector3(0f, 520f, -300f));
		homeStory.GetComponent<HomeStoryCtrl>().PlayAndStay("ミッション達成おめでとう〜♪\n報酬はプレゼントから受け取れるよ♪");

		titleChallengeTweener.ResetToBeginning();
		titleChallengeTweener.PlayForward();
		// Hides the done title while the challenge title tween plays. The present button appears
		// only after a successful claim.
		titleDoneSprite.alpha = 0;

		goPresentButton.SetActive(true);
	}

	private void showCompleteLimina() {
		// ホームストーリー
		var homeStoryPrehab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/HomeStoryOnPopup");
		// Parented under challengeRoot, so this balloon hides together with the challenge tab.
		homeStory = WhCommon.AddChild(challengeRoot.gameObject, homeStoryPrehab, new Vector3(0f, -780f, -300f));
		var nextMissionDateTime = Mission.NextMissionDateTime();

		// With no next-mission time, the message only asks the player to wait. Otherwise it prints
		// the time with the custom format month月day日hour:minutes.
		if (!nextMissionDateTime.HasValue) {
			homeStory.GetComponent<HomeStoryCtrl>().PlayAndStay("全ミッション達成おめでとう〜♪\n次のミッションが追加されるまで待っててね♪");
		}
		else {
			var date = nextMissionDateTime.Value;
			homeStory.GetComponent<HomeStoryCtrl>().PlayAndStay(string.Format(
				"全ミッション達成おめでとう〜♪\n次のミッションは{0}に追加されるよ♪", 
				date.ToString("M月d日H:mm")));
		}
	}

	// 新規ミッション灯火演出と新規報酬ミッションのアチーブエフェクト
	private IEnumerator achieveEffect(List<HomeMissionListItemCtrl> missionCtrls) {				
		//報酬ミッションのグローバルアチーブエフェクト
		foreach (var rewardMissionCtrl in rewardMissionCtrls) {
			// Starts each row's effect in a staggered way, 0.2 s apart. The loop runs over the
			// field list, while the final wait uses the count of the list passed in. With three
			// rows, the loop takes 0.6 s and then waits 0.2 × 3 + 1 = 1.6 s before repositioning.
			StartCoroutine(rewardMissionCtrl.CheckAchieveAndEffect());
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(0.2f * missionCtrls.Count + 1);
		
		tableChallenge.Reposition();
	}
	
	private IEnumerator showDoneList() {	
		// 最初のクエスト表示で1回呼びます
		if (!isMissionDoneInitialized) {
			
			// Polls this flag each frame until one of the two callbacks clears it. On error,
			// completedUserMissions keeps its previous value, which is empty on the first call.
			isRequestWait = true;
			HomeApi.CompletedMissions(data => {
				isRequestWait = false;
				completedUserMissions = data["completed_missions"].As<List<UserMission>>();
				return null;
			}, (data, e) => {
				isRequestWait = false;
				return null;
			});
			while (isRequestWait) { yield return null; }
		}
		
		// Reward rows are destroyed on every switch to this tab, even if the done list was already
		// built.
		foreach (var rewardMissionCtrl in rewardMissionCtrls) {
			Destroy(rewardMissionCtrl.gameObject);
		}
		rewardMissionCtrls.Clear();
		
		challengeRoot.SetActive(false);
		doneRoot.SetActive(true);

		// Set even when the request failed, so a failed load is not retried while this popup stays
		// open.
		if (!isMissionDoneInitialized) {
			isMissionDoneInitialized = true;
			int index = 0;
			foreach(var um in completedUserMissions){
				// Only missions with DeletedAt set get a row. The index counts shown rows only, so
				// names have no gaps.
				if(um.DeletedAt != null){
					GameObject obj = NGUITools.AddChild(tableDone.gameObject, ResourceUtil.LoadPrefab("Prefab/HomeQuest/Popup/HomeMissionListItemCtrl"));
					obj.name = string.Format("mission_{0:000}", index);
					var hmItemCtrl = obj.GetComponent<HomeMissionListItemCtrl>();
					hmItemCtrl.InitMission(um, false, true);
					index++;
				}
			}
		}
		// Waits one frame so the newly added rows are in place before the table repositions them.
		yield return null;	
		tableDone.Reposition();
	}
	#endregion
}
