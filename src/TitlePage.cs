using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>　アプリ起動ページ</summary>
public partial class TitlePage : BasePage {
	[SerializeField] private GameObject ForceTutorialStartButton;
	[SerializeField] private GameObject SelectUserIdButton;
	[SerializeField] private GameObject SelectUrlButton;
	[SerializeField] private UILabel versionLabel;

	[SerializeField] private DownloadProgressCtrl downloadProgressCtrl;

	[SerializeField] [Header("InputUrl")]
	private GameObject UrlBox;

	[SerializeField] private UILabel UrlLabel;
	[SerializeField] private UIInput UrlInput;

	protected override BG_KIND GetBgKind() {
		return BG_KIND.None;
	}

	protected override AudioManager.BGM bgm {
		get { return AudioManager.BGM.Title; }
	}

	private void Start() {
		StartBGM();

		versionLabel.text = "ver. " + ApplicationUtil.GetAppVersion();

		// 開発用Start
		ForceTutorialStartButton.SetActive(LocalSetting.GetCanForceStartTutorial());
		SelectUserIdButton.SetActive(LocalSetting.GetCanSelectUserId());
		SelectUrlButton.SetActive(LocalSetting.GetShowDebugInfo());
	}

	public void ShowInputUrl() {
		this.UrlInput.isSelected = true;
	}

	public void SubmitInputUrl() {
		this.UrlLabel.text = this.UrlInput.value;
		this.InputUrlUpDate();
	}

	private void InputUrlUpDate() {
		string[] urlStrSplit = this.UrlLabel.text.Split('\n');
		WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.InputUrl = "http://" + urlStrSplit[0] + "/";
		if (urlStrSplit.Length >= 2) {
			WhSingletonMonoBehaviour<PubSubManager>.Instance.InputUrl = "http://" + urlStrSplit[1] + ".pubsub.example/";
		}
	}

	public void NormalStart() {
		StartCoroutine(normalStartImpl());
	}

	public void ForceTutorialStart() {
		Debug.Log("clear user info");
		Setting.User.DeleteUserKey();
		Setting.User.DeleteTutorialProgress();
	}

	public void SelectUserIdAndStart() {
		StartCoroutine(selectUserIdAndStartImpl());
	}

	public void SelectUrl() {
		var urlTypes = new List<WhConst.UrlType>((WhConst.UrlType[]) System.Enum.GetValues(typeof(WhConst.UrlType)));
		urlTypes.Remove(WhConst.UrlType.Release);
		var urlTypeStrings = new List<string>();
		urlTypes.ForEach(a => urlTypeStrings.Add(System.Enum.GetName(typeof(WhConst.UrlType), a)));
		var picker = new Picker();
		picker.show(urlTypeStrings.ToArray(), val => {
			var urlType = urlTypes[(int) val];
			WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.ChangeUrlType(urlType);
			WhSingletonMonoBehaviour<PubSubManager>.Instance.ChangeUrlType(urlType);

			if (urlType == WhConst.UrlType.InputURL) {
				UrlBox.gameObject.SetActive(LocalSetting.GetShowDebugInfo());
				this.InputUrlUpDate();
			}
			else {
				UrlBox.gameObject.SetActive(false);
			}
		});
	}

	public void OnClickTransfer() {
		var param = new Hashtable();
		param["UrlString"] = WhConst.WEB_PAGE_URL_TRANSFER;	// WebViewPageに表示するURL
		param["FullScreen"] = true; // WebViewPageをフルスクリーン表示にするか
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"Transfer",
			"Prefab/Page/WebViewPage",
			param,
			PageManager.REFRESH_TYPE.Force,
			true,
			true
			);
	}

	private IEnumerator selectUserIdAndStartImpl() {
		var coroutine = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.PostApiConnect("init/test_users");
		yield return coroutine.Wait;

		if (ApiCommon.HasError(coroutine.Value)) yield break;

		var users = coroutine.Value["users"].As<List<User>>();
		var userLabels = users.Select(u => u.Label).ToList();

		var selected = false;
		var picker = new Picker();
		picker.show(userLabels.ToArray(), val => {
			var userId = users[(int) val].Id;
			WhSingletonMonoBehaviour<SettingManager>.Instance.UseUserId = true;
			WhSingletonMonoBehaviour<SettingManager>.Instance.UserId = userId;
			selected = true;
		});

		while (!selected) yield return null;
		StartCoroutine(normalStartImpl(true));
	}

	private IEnumerator normalStartImpl(bool idSelected = false) {
		if (!idSelected && !Setting.User.ExistsUserKey) // 初回起動
		{
			//ユーザー登録
			Coroutine<bool> coroutine = this.StartCoroutine<bool>(userRegister());
			yield return coroutine.Wait;
			if (!coroutine.Value) yield break;

			// チュートリアル開始
			WhSingletonMonoBehaviour<TutorialManager>.Instance.StartTutorial();
		}
		else {
			// ユーザーデータ取得
			var requestDataCoroutine = WhSingletonMonoBehaviour<DataManager>.Instance.RequestReloadData();
			yield return requestDataCoroutine.Wait;
			if (ApiCommon.HasError(requestDataCoroutine.Value)) yield break;

			var justKicked = requestDataCoroutine.Value["just_kicked"].ToBool();

			// 実際との価格の差異を修正
			WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
			yield return StartCoroutine(WhSingletonMonoBehaviour<PurchaseManager>.Instance.PreParePurchase());
			WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

			//リソースダウンロード
			var downloadInitialResoucesCoroutine = this.StartCoroutine<bool>(downloadInitialResources());
			yield return downloadInitialResoucesCoroutine.Wait;
			if (!downloadInitialResoucesCoroutine.Value) yield break;

			if (!idSelected && !User.Me.IsTutorialFinished()) // チュートリアル終了してない
			{
				WhSingletonMonoBehaviour<TutorialManager>.Instance.StartTutorial();
			}
			else {
				StartGuildBattleScheduleLocalNotifications();
				StartRegisterPushNotifications();

				//　ローディング表示
				WhSingletonMonoBehaviour<WhLoadingManager>.Instance
					.Show(WhLoading.LoadingType.LoadingSmall, true);

				WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

				yield return StartCoroutine(LoadThumbImages());

				WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DeleteBannerDirectroy();

				yield return new WaitForSeconds(0.4f);

				// ローディング非表示
				WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

				// タイトルページからページ移動
				var param = new Hashtable();
				param["ParamFromTitle"] = new HomeQuestPage.ParamFromTitle(justKicked);
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
					"HomeQuest",
					"Prefab/Page/HomeQuestPage",
					param);
			}
		}
	}

	private IEnumerator userRegister() {
		User.OS userOs = User.OS.Ios;
		#if (UNITY_ANDROID)
		userOs = User.OS.And;
		#endif
		var tutorialStartCoroutine = UsersApi.TutorialStart(userOs, null, null);

		yield return tutorialStartCoroutine.Wait;

		if (ApiCommon.HasError(tutorialStartCoroutine.Value)) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("初期通信に失敗しました。アプリを再起動してください", null);
			yield return false;
			yield break;
		}

		Setting.User.UserKey = tutorialStartCoroutine.Value["key"].ToString();

		// 実際との価格の差異を修正
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		yield return StartCoroutine(WhSingletonMonoBehaviour<PurchaseManager>.Instance.PreParePurchase());
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

		//リソースダウンロード
		var downloadInitialResoucesCoroutine = this.StartCoroutine<bool>(downloadInitialResources());
		yield return downloadInitialResoucesCoroutine.Wait;
		if (!downloadInitialResoucesCoroutine.Value) {
			yield return false;
			yield break;
		}

		yield return true;
	}

	/// <summary> ローカル通知の登録 </summary>
	private void StartGuildBattleScheduleLocalNotifications() {
		WhSingletonMonoBehaviour<NotificationManager>.Instance.UpdateGuildBattleLocalNotifications();
	}

	/// <summary> プッシュ通知の登録 </summary>
	private void StartRegisterPushNotifications() {
		WhSingletonMonoBehaviour<NotificationManager>.Instance.RegisterDeviceForPushNotification();
	}

	/// <summary>　今持ってるカード全員とビーストをロードする　</summary>
	private IEnumerator LoadThumbImages() {
		if (User.Me == null) yield break;

		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTextures(User.Me.UserCards.Select(a => a.Card).ToList(),
			CARD_PING_TYPE.Combined, -1, -1, null));
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTextures(User.Me.UserBeasts.Select(a => a.Beast).ToList(),
			BEAST_PING_TYPE.Combined, -1, -1, null));

		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTextures(Item.ItemsHasIcon,
			ICON_PING_TYPE.Small, -1, -1, null));
	}

}
