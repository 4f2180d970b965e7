/*
 * Runs a popup with two tabs, one showing drop-rate panels for the current bosses and one showing
 * slime cards, plus a devil character who types out a tip. Init starts the fade-in, wires the
 * slime scroll view's centering callback, fills the currency labels and starts initWithBossCheck,
 * which may refetch home data before opening a tab. Each tab's contents are built once, on first
 * open, and changeTab then only switches visibility. Closing goes through FadeOut and then
 * EndFadeOut, which jumps to the boss select page only when OnClickBoss set isGoBoss first. Only
 * one typing coroutine runs at a time, and each new line stops the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniLinq;

public class HomeDevilPopup : BasePopup {
	/// <summary>
	/// Indexes into FadeTweeners: slot 0 is the fade-in and slot 1 is the fade-out, so the
	/// component order on this object must match.
	/// </summary>
	private int VISIBLE = 0;
	private int INVISIBLE = 1;
	private TAB_STATUS tabStatus;
	[SerializeField] private UILabel haveFangLabel;
	[SerializeField] private UILabel havePennyLabel;
	[SerializeField] private UITexture bg;
	[SerializeField] private Animator devilAnimator;
	[SerializeField] private UILabel devilBalloonLabel;
	[SerializeField] private GameObject itemSlimePrefab;
	[SerializeField] private GameObject dragonDropRateCtrlPrefab;
	[SerializeField] private GameObject tabBossOn;
	[SerializeField] private GameObject tabSlimeOn;
	[SerializeField] private UIGrid gridSlime;
	[SerializeField] private UIDragScrollView slimeDragger;
	[SerializeField] private UILabel slimePagerLabel;
	[SerializeField] private GameObject slimeRoot;
	[SerializeField] private UIScrollView slimeScrollView;
	[SerializeField] private GameObject arrowLeft;
	[SerializeField] private GameObject arrowRight;
	private float slimeBaseLeftX;
	/// <summary>
	/// Counts the slime cards built, one per card; it is the pager's denominator and decides when
	/// the right arrow hides.
	/// </summary>
	private int slimeTotalPage;

	[SerializeField] private GameObject bossDropRateRoot;
	[SerializeField] private GameObject[] bossDropRates;
	[SerializeField] private GameObject bossBattleButton;
	[SerializeField] private GameObject closeButton;
	[SerializeField] private Vector3 closeButtonCenterPosition;
	[SerializeField] private GameObject satanTrappingRateEffect;


	private UITweener[] fadeTweeners;
	/// <summary>
	/// Fetched lazily from this object's own UITweener components and cached after the first
	/// access.
	/// </summary>
	private UITweener[] FadeTweeners {
		get {
			if (fadeTweeners == null) {
				fadeTweeners = this.GetComponents<UITweener>();
			}
			return fadeTweeners;
		}
	}

	private List<InfoItemSlimeCtrl> infoItemSlimeCtrls = new List<InfoItemSlimeCtrl>();
	private List<DragonDropRateCtrl> dragonDropRateCtrls = new List<DragonDropRateCtrl>();

	/// <summary>
	/// False until the first line is spoken; the first line plays the "action" trigger and later
	/// lines play "comment".
	/// </summary>
	private bool devilCommented;
	public override void Init(Hashtable param) {
		// The load runs as a coroutine on the download manager, so it belongs to that object and
		// not to this popup.
		ImageDownloadManager.Instance.StartCoroutine(ImageDownloadManager.Instance.LoadTexture(BackGroundUtil.HomeHeaderBgKind, bg, -1, -1));
		FadeTweeners[VISIBLE].ResetToBeginning();
		FadeTweeners[VISIBLE].PlayForward ();

		// The grid's UICenterOnChild drives snapping, and its onCenter fires onCenterSlime each
		// time a card settles in the middle.
		slimeScrollView.centerOnChild = gridSlime.GetComponent<UICenterOnChild>();
		slimeScrollView.centerOnChild.onCenter = onCenterSlime;
		slimeBaseLeftX = slimeScrollView.transform.localPosition.x;

		updateLabels();

		// The hashtable must hold a Param under the "Param" key, because a missing entry gives
		// null and the next line dereferences it.
		var p = (Param)param["Param"];
		// Opened from the boss select page: the battle button is hidden because the user came from
		// there, and close moves to the centre slot.
		if(p.isFromHomeBossSelectPage == true) {
			bossBattleButton.SetActive(false);
			closeButton.transform.localPosition = closeButtonCenterPosition;
		}

		StartCoroutine(initWithBossCheck(p));
	}

	private IEnumerator initWithBossCheck(Param popupParam) {
		// With no cached bosses, home data is reloaded first. If the API reports an error, or
		// bosses are still empty after the reload, the popup destroys itself and no tab is opened.
		if (UserBoss.CurrentUserBosses().Count == 0)
		{
			Coroutine<Data> homeInitCoroutine = HomeApi.Init();
			yield return homeInitCoroutine.Wait;
			Data data = homeInitCoroutine.Value;
			if (ApiCommon.HasError(data))
			{
				Destroy(this.gameObject);
				yield break;
			}
			else if (UserBoss.CurrentUserBosses().Count == 0)
			{
				Destroy(gameObject);
				yield break;
			}
		}

		// Until the devil mini tutorial has been seen, the requested tab is ignored and Boss is
		// forced, with the tutorial starting after that tab is built.
		if (Setting.User.IsShowedMiniTutorial(Setting.User.MiniTutorialType.Devil)) {
			yield return PopupManager.Instance.StartCoroutine(changeTab(popupParam.tabStatus));
		} else {
			yield return PopupManager.Instance.StartCoroutine(changeTab(TAB_STATUS.Boss));
			StoryManager.Instance.StartMiniTutorial(Setting.User.MiniTutorialType.Devil);
		}
	}

	/// <summary>
	/// Fang shows the HomePoint amount; it is refreshed again after a home point effect.
	/// </summary>
	private void updateLabels() {
		haveFangLabel.text = User.Me.Amount(Item.Types.HomePoint).ToString();
		havePennyLabel.text = User.Me.Amount(Item.Types.Penny).ToString();
	}

	public void FadeOut() {
		// Slime models are hidden before the fade-out tween is restarted.
		HideSlimes ();
		FadeTweeners[INVISIBLE].ResetToBeginning();
		FadeTweeners[INVISIBLE].PlayForward ();
	}
	private bool isGoBoss = false;
	public void EndFadeOut() {
		// isGoBoss is set only by OnClickBoss, so other closes skip the navigation and only call
		// OnClickClose.
		if (isGoBoss) {
			Hashtable newParam = new Hashtable ();
			PageManager.Instance.GoScene ("HomeBossSelect", "Prefab/Page/HomeBossSelectPage", newParam, PageManager.REFRESH_TYPE.ForcePage, false, true);
		}
        OnClickClose();
	}

	private bool isInitSlime = false;
	private bool isInitBossDropRate = false;

	/// <summary>
	/// Clears any earlier panels, then adds one panel per current boss into the fixed bossDropRates
	/// slots, stopping at three. For example, five bosses fill slots 0 to 2 and the rest are not
	/// shown.
	/// </summary>
	private void initBossDropRate() {
		if(dragonDropRateCtrls.Count > 0) {
			foreach(var dragonDropRate in dragonDropRateCtrls) {
				Destroy(dragonDropRate.gameObject);
			}
			dragonDropRateCtrls.Clear();
		}

		List<UserBoss> userBosses = UserBoss.CurrentUserBosses();
	 	for(int i = 0; i < userBosses.Count; i++) {
			if (i >= 3)
				break;

			GameObject dropRateObj = NGUITools.AddChild(bossDropRates[i], dragonDropRateCtrlPrefab);
			var dropRateCtrl = dropRateObj.GetComponent<DragonDropRateCtrl>();
			dragonDropRateCtrls.Add(dropRateCtrl);
			StartCoroutine(initDropRateCtrl(dropRateCtrl, userBosses[i], i));
		}
	}

	private IEnumerator initDropRateCtrl(DragonDropRateCtrl dragonDropRateCtrl, UserBoss userBoss, int index) {
		// Init is deferred by one frame after the prefab instance is added under its slot.
		yield return null;
		dragonDropRateCtrl.Init(userBoss, index);
	}

	private IEnumerator initGridSlime() {
		Dictionary<int, GameObject> slimeObjectDict = new Dictionary<int, GameObject>();

		// ハロウィンアセット対応
		Makeover makeover = Makeover.FindsInTerm().Where(x => x.IsSlimeOver()).FirstOrDefaultSafe();

		// When a slime makeover is in its term, the three slime objects come from the Halloween
		// bundle. The bundle is unloaded whether or not loading succeeded.
		if(makeover != null) {
			IAssetBundlePath assetBundlePath = new AssetBundlePath_Halloween();
			Coroutine<bool> loadCoroutine = AssetsBundleLoaderFactory.Instance.LoadAssetBundle( assetBundlePath );
			yield return loadCoroutine.Wait;

			bool loadSuccess = loadCoroutine.Value;
			if( !loadSuccess ) {
				Debug.LogError( "AssetBundleLoaderFactory LoadAssetBundle error" );
			} else {
				AssetsLoader loader = AssetsBundleLoaderFactory.Instance.GetAssetLoader( assetBundlePath );

				slimeObjectDict[1] = loader.LoadGameObjectImmidiatlyFromAssetBundle<AssetBundlePath_Halloween.ResourceType>( AssetBundlePath_Halloween.ResourceType.asset_EnSlime01_GameObject );
				slimeObjectDict[2] = loader.LoadGameObjectImmidiatlyFromAssetBundle<AssetBundlePath_Halloween.ResourceType>( AssetBundlePath_Halloween.ResourceType.asset_EnSlime02_GameObject );
				slimeObjectDict[3] = loader.LoadGameObjectImmidiatlyFromAssetBundle<AssetBundlePath_Halloween.ResourceType>( AssetBundlePath_Halloween.ResourceType.asset_EnSlime03_GameObject );
			}
			AssetsBundleLoaderFactory.Instance.UnloadAssetBundle( assetBundlePath );
		}

		// Empty after a failed bundle load or with no makeover: default prefabs are added under
		// slimeRoot, and id 2 loads "HomeQuest/Enemy/EnSlime02".
		if(slimeObjectDict.Count == 0) {
			slimeObjectDict[1] = WhCommon.AddChild (slimeRoot, ResourceUtil.LoadPrefab (string.Format ("HomeQuest/Enemy/EnSlime{0:00}", 1)));
			slimeObjectDict[2] = WhCommon.AddChild (slimeRoot, ResourceUtil.LoadPrefab (string.Format ("HomeQuest/Enemy/EnSlime{0:00}", 2)));
			slimeObjectDict[3] = WhCommon.AddChild (slimeRoot, ResourceUtil.LoadPrefab (string.Format ("HomeQuest/Enemy/EnSlime{0:00}", 3)));
		}

		foreach (var slime in Slime.Models) {
			// Groups 4 and 5 get no card. Every other slime's Id must be 1, 2 or 3 to be found in
			// slimeObjectDict.
			if (slime.SlimeGroupId == 4 || slime.SlimeGroupId == 5) continue;

			var itemObj = NGUITools.AddChild (gridSlime.gameObject, itemSlimePrefab);
			var infoItemSlimeCtrl = itemObj.GetComponent<InfoItemSlimeCtrl>();
			infoItemSlimeCtrl.Init(slime, slimeObjectDict[slime.Id]);
			// The "_<Id>" suffix is parsed back by onCenterSlime as the page number, so ids also
			// act as 1-based card positions.
			itemObj.name = "slime_" + slime.Id;
			slimeTotalPage++;
			infoItemSlimeCtrls.Add(infoItemSlimeCtrl);
		}

		slimePagerLabel.text = "1/" + slimeTotalPage;
	}

	public enum TAB_STATUS {
		Boss,
		Slime,
	}

	public void OnClickTabBoss() {
		PopupManager.Instance.StartCoroutine(changeTab(TAB_STATUS.Boss));
	}

	public void OnClickTabSlime() {
		PopupManager.Instance.StartCoroutine(changeTab(TAB_STATUS.Slime));
	}

	/// <summary>
	/// The tab is recorded first. Each init flag is set before its build, so a second switch during
	/// the slime load does not build the grid twice.
	/// </summary>
	private IEnumerator changeTab(TAB_STATUS status) {
		tabStatus = status;

		if(status == TAB_STATUS.Slime && !isInitSlime) {
			isInitSlime = true;
			yield return PopupManager.Instance.StartCoroutine(initGridSlime());
		}
		if(status == TAB_STATUS.Boss && !isInitBossDropRate) {
			isInitBossDropRate = true;
			initBossDropRate();
		}

		bossDropRateRoot.SetActive(status == TAB_STATUS.Boss);
		slimeRoot.SetActive(status == TAB_STATUS.Slime);

		bossDropRateRoot.SetActive(status == TAB_STATUS.Boss);
		slimeDragger.gameObject.SetActive(status == TAB_STATUS.Slime);

		tabBossOn.SetActive(status == TAB_STATUS.Boss);
		tabSlimeOn.SetActive(status == TAB_STATUS.Slime);

		slimePagerLabel.gameObject.SetActive(status == TAB_STATUS.Slime);

		// The slime tab re-lays out the grid and talks about the current card. The boss tab always
		// shows one fixed line.
		if(status == TAB_STATUS.Slime) {
			gridSlime.Reposition ();
			talkDevilSlime();
		}else{
			talkDevil("ドラゴンを仲間にしたいニャら\n卵ドロップ率を上げるのニャ");
		}
	}

	/// <summary>
	/// 1-based page, used as currentSlimePage - 1 into infoItemSlimeCtrls.
	/// </summary>
	private int currentSlimePage = 1;
	private void onCenterSlime(GameObject obj) {
		// For example, "slime_2" with three cards gives page 2, the label "2 / 3", and both arrows
		// shown.
		var slimeIndex = int.Parse(obj.name.Split('_')[1]);
		slimePagerLabel.text = string.Format ("{0} / {1}", slimeIndex, slimeTotalPage);
		// The devil only starts a new line when the centred page actually changes.
		if(currentSlimePage != slimeIndex) {
			currentSlimePage = slimeIndex;
			talkDevilSlime();
		}
		arrowLeft.SetActive(slimeIndex != 1);
		arrowRight.SetActive(slimeIndex != slimeTotalPage);
	}

	public void OnClickBoss() {
		isGoBoss = true;
		FadeOut();
	}

	public void HideSlimes() {
		foreach(var slime in infoItemSlimeCtrls) {
			slime.HideSlime();
		}
	}

	/// <summary>
	/// The line depends on the centred card's group, 1 to 3. Any other group leaves the balloon
	/// unchanged.
	/// </summary>
	private void talkDevilSlime() {
		if(infoItemSlimeCtrls[currentSlimePage - 1].Slime.SlimeGroupId == 1) {
			talkDevil("ガチャPを稼ぎたいニャら\nこいつのレベルを上げるのニャ");
		} else if(infoItemSlimeCtrls[currentSlimePage - 1].Slime.SlimeGroupId == 2) {
			talkDevil("ギルをもっと稼ぎたいニャら\nこいつのレベルを上げるのニャ");
		} else if(infoItemSlimeCtrls[currentSlimePage - 1].Slime.SlimeGroupId == 3) {
			talkDevil("APを早く回復したいニャら\nこいつのレベルを上げるのニャ");
		}
	}

	public void UseHomePointEffect(Vector3 worldPos) {
		// Labels refresh 0.7 seconds after the effect starts.
		updateInfo(worldPos, 0.7f);
	}

	private Coroutine updateInfo(Vector3 worldPos, float delay) {
		return StartCoroutine(updateInfoImpl(worldPos, delay));
	}

	private IEnumerator updateInfoImpl(Vector3 worldPos, float delay) {
		// Input is blocked while the effect plays. After the delay, the currency labels, every
		// drop-rate panel and every slime card re-read their values before input is released.
		BlockManager.Instance.Show();
		WhCommon.AddChildWorldPos(gameObject, satanTrappingRateEffect, worldPos);
		AudioManager.Instance.PlayUiSE(AudioManager.UI_SE.Potential, 1);
		yield return new WaitForSeconds(delay);
		updateLabels();
		foreach(var dropRateCtrl in dragonDropRateCtrls) {
			dropRateCtrl.UpdateLabels();
		}
		foreach(var infoItemSlimeCtrl in infoItemSlimeCtrls) {
			infoItemSlimeCtrl.UpdateLabels();
		}
		BlockManager.Instance.Hide();
	}

	/// <summary>
	/// Handle to the running typing coroutine, so that a newer line can stop it.
	/// </summary>
	private IEnumerator _talkDevil;
	private void talkDevil(string story) {
		if(_talkDevil != null) {
			StopCoroutine(_talkDevil);
			_talkDevil = null;
		}
		_talkDevil = talkDevilImpl(story);
		StartCoroutine(_talkDevil);
	}

	private IEnumerator talkDevilImpl(string story) {
		// Clears the balloon, then appends one character from story every 0.02 s. A 30-character
		// line takes about 0.6 s, and the loop ends when the label is as long as story.
		devilBalloonLabel.text = string.Empty;
		if(devilCommented) {
			devilAnimator.SetTrigger ("comment");
		} else {
			devilCommented = true;
			devilAnimator.SetTrigger ("action");
		}

		while (devilBalloonLabel.text.Length < story.Length) {
			devilBalloonLabel.text += story.Substring (devilBalloonLabel.text.Length, 1);
			yield return new WaitForSeconds (0.02f);
		}
	}

    /// <summary>
    /// Passed in Init's hashtable under the "Param" key.
    /// </summary>
    public class Param {
        public TAB_STATUS tabStatus;
        public bool isFromHomeBossSelectPage;
    }
}
