/*
 * Drives the capture-event widget on the home quest page: a point bar toward the next reward, that
 * reward's icon, and a fever panel with remaining time, combo count and point scale. Init wires an
 * AsyncChanger whose callback turns a point total into a bar rate and spots when a reward
 * threshold is crossed; Sync pushes the user's current points into it. AlwaysUpdate runs each tick
 * and compares live fever state with isFevering, so start and end effects fire once per change.
 * When the event is gone it restores the item frame height and deactivates the widget.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class CaptureEventComponent : HomeQuestComponentBase {
	[SerializeField]
	private GameObject _ThumbCardCtrlPrefab;
	[SerializeField]
	private GameObject _ThumbBeastCtrlPrefab;
	[SerializeField]
	private GameObject _EventInfoRoot;
	[SerializeField]
	private UILabel _TotalCapturePLabel;
	[SerializeField]
	private UIProgressBar _ProgressBar;
	[SerializeField]
	private AsyncChanger _ProgressBarAsyncChanger;
	[SerializeField]
	private UILabel _NextRewardAmountLabel;
	[SerializeField]
	private UITexture _NextRewardIconTexture;
	[SerializeField]
	private GameObject _NextRewardIconThumbRoot;
	[SerializeField]
	private GameObject _FeverInfoRoot;
	[SerializeField]
	private UILabel _FeverRemainTimeLabel;
	[SerializeField]
	private UIProgressBar _FeverRemainTimeBar;
	[SerializeField]
	private GameObject _FeverComboChanceBalloon;
	[SerializeField]
	private GameObject _FeverComboWaitBalloon;
	[SerializeField]
	private SpriteLabel _ComboNumBigLabel;
	[SerializeField]
	private SpriteLabel _ComboNumLabel;
	[SerializeField]
	private SpriteLabel _ComboFactorLabel;
	[SerializeField]
	private GameObject _ComboFactorMax;
	[SerializeField]
	private GameObject _FeverFriendInfoRoot;
	[SerializeField]
	private UILabel _FeverFriendInfoLabel;
	[SerializeField]
	private GameObject _ShowEventInfoButton;

	[SerializeField]
	private GameObject _CaptureEventFeverTimePrefab;
	[SerializeField]
	private GameObject _HomeFever01Prefab;
	private GameObject _HomeFever01 = null;	// おしゃれエフェクト

	[SerializeField]
	private GameObject _CaptureEventFeverChainPrefab;

	/// <summary>
	/// Bar rate from the previous callback; a lower new rate means the bar wrapped past a reward
	/// threshold.
	/// </summary>
	private float prevProgressValue = 0;
	
	private HomeQuestPage _homeQuestPage;
	private GameObject _homeCtrl;
	
	/// <summary>
	/// Lets the callback ignore rate drops during the first second after Init.
	/// </summary>
	private float timeAtInit;
	
	private bool isFevering;
	
	public override void Init()
	{
		transform.localPosition = new Vector3(-185, 430, 0);
		
		_homeQuestPage = FindObjectOfType<HomeQuestPage>();
		_homeCtrl = GameObject.Find("HomeCtrl2");
		// Set to 170 to make room for this widget; AlwaysUpdate puts it back at 270 when the event
		// ends.
		_homeQuestPage.GetComponent<ExpFrameCtrl>().ItemFrame.transform.SetLocalY(170);

		timeAtInit = Time.time;
		
		_ProgressBarAsyncChanger.InitInt(0.5f, (_self, point) => {
			// Walks the rewards in list order, so they must be ascending by Point:
			// rewardSteppedPoint ends as the last threshold at or below point,
			// nextRewardSteppedPoint as the first above it.
			int rewardSteppedPoint = 0;
			int nextRewardSteppedPoint = 0;
			foreach(var captureReward in CaptureEvent.CurrentEvent().CaptureRewardsOfUser()) {
				if(point < captureReward.Point) {
					nextRewardSteppedPoint = captureReward.Point;
					break;
				}
				rewardSteppedPoint = captureReward.Point;
			}
			// Zero means point is past every listed reward, so steps then repeat every loop
			// reward's Point. With rewards at 100 and 300, a loop size of 200 and point 750: count
			// = 450/200 + 1 = 3 by integer division, next = 900, previous = 700, so the rate is
			// 50/200 = 0.25.
			if(nextRewardSteppedPoint == 0) {
				var subLoopSize = CaptureEvent.CurrentEvent().CaptureRewardOfUserLoop().Point;
				var captureLoopCount = ((point - rewardSteppedPoint) / subLoopSize) +1;
				nextRewardSteppedPoint = rewardSteppedPoint + (subLoopSize * captureLoopCount);
				rewardSteppedPoint = rewardSteppedPoint + (subLoopSize * (captureLoopCount -1));
			}

			float progressbarRate =  (float)(point - rewardSteppedPoint) / (float)(nextRewardSteppedPoint - rewardSteppedPoint);
			_ProgressBar.value = progressbarRate;
			_TotalCapturePLabel.text = point.ToString();
			
			// A falling rate after the first second means a threshold was just passed, so the
			// message for the reached step plays and the icon moves on to the following reward.
			if(progressbarRate < prevProgressValue && Time.time - timeAtInit > 1f) {
				var prevCaptureReward = User.Me.UserCapture.PrevCaptureReward();
				if( prevCaptureReward != null) {
					_homeQuestPage.HomeLiminaCtrl.PlayHomeStory(string.Format("{0}メダルP達成！\n{1}をGET♪\nこの調子でガンバロー！！", rewardSteppedPoint, prevCaptureReward.Label()), 0);
				}
				setNextRewardIcon();
			}
			prevProgressValue = progressbarRate;
		}, null);
		_ProgressBarAsyncChanger.ChangeNow(User.Me.UserCapture.CapturePoint());

		_ShowEventInfoButton.SetActive(!User.Me.InBattle);

		// Records a fever already running at Init, so AlwaysUpdate does not start the effect
		// again.
		if(User.Me.UserCapture.IsFever()) {
			isFevering = true;
			showFeverEffect();
		} else {
			isFevering = false;
		}

		setNextRewardIcon();
		Sync();
	}

	public override void Sync()
	{
		_ProgressBarAsyncChanger.ValueInt = User.Me.UserCapture.CapturePoint();		
	}

	/// <summary>
	/// Clears both the texture and any thumbnail children first, since only one of the three reward
	/// kinds is drawn and a leftover would stay visible.
	/// </summary>
	private void setNextRewardIcon()
	{
		_NextRewardIconTexture.mainTexture = null;
				
		foreach(Transform childTransform in _NextRewardIconThumbRoot.transform) {
			Destroy(childTransform.gameObject);
		}
		
		var nextCaptureReward = User.Me.UserCapture.NextCaptureReward();
		_NextRewardAmountLabel.text = string.Format("x{0}",  nextCaptureReward.Amount.ToString());

		if(nextCaptureReward.IsItem()) {
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(nextCaptureReward.Item, ICON_PING_TYPE.Small, _NextRewardIconTexture));
		} else if(nextCaptureReward.IsCard()) {
			GameObject cardObject = NGUITools.AddChild(_NextRewardIconThumbRoot, _ThumbCardCtrlPrefab);
			cardObject.GetComponent<ThumbCardCtrl>().Init(nextCaptureReward.Card, ThumbCardCtrl.DISPLAY_TYPE.CardKind, ThumbCardCtrl.DECK_ICON.None);
			cardObject.transform.localPosition = new Vector3(2,8,0);
			cardObject.transform.localScale = new Vector3(0.6f, 0.6f);
			
		} else if(nextCaptureReward.IsBeast()) {
			GameObject beastObject = NGUITools.AddChild(_NextRewardIconThumbRoot, _ThumbBeastCtrlPrefab);
			beastObject.GetComponent<ThumbBeastCtrl>().Init(nextCaptureReward.Beast, ThumbBeastCtrl.DECK_ICON.None);
			beastObject.transform.localPosition = new Vector3(2,0,0);
			beastObject.transform.localScale = new Vector3(0.55f, 0.55f);
		}
	}
	
	public override void AlwaysUpdate()
	{
		// The fever effect gets its end trigger and is destroyed two seconds later so the
		// animation can play out; the item frame returns to 270 before the widget hides.
		if(CaptureEvent.CurrentEvent() == null) {
			if(_HomeFever01 != null) {
				_HomeFever01.GetComponent<Animator>().SetTrigger("ToEnd");
				Destroy(_HomeFever01, 2.0f);			
				_HomeFever01 = null;
			}
			_homeQuestPage.GetComponent<ExpFrameCtrl>().ItemFrame.transform.SetLocalY(270);
			gameObject.SetActive(false);
		}
		
		_ShowEventInfoButton.SetActive(!User.Me.InBattle);

		
		var userCapture = User.Me.UserCapture;
		if(userCapture.IsFever()) {
			_FeverInfoRoot.SetActive(true);

			if(!isFevering) {
				showFeverEffect();
			}
			isFevering = true;
			
			var feverTo = userCapture.FeverTo.Value;
			var now = Times.Now;
			var remainMin = (feverTo-now).Minutes;
			var remainSec = (feverTo-now).Seconds;
			
			var remainSeconds = (feverTo-now).TotalSeconds;
			_FeverRemainTimeLabel.text = string.Format("あと{0}:{1:00}", remainMin, remainSec);
			// Full at 300 seconds or more, linear below; 150 seconds left gives 0.5.
			_FeverRemainTimeBar.value = Mathf.Min(1, (float)remainSeconds / 300f);
			// The wait balloon shows when this user made the last combo; otherwise, including no
			// combo yet, the chance balloon shows.
			if(userCapture.LastComboUserId != null && userCapture.LastComboUserId == User.Me.Id) {
				_FeverComboChanceBalloon.SetActive(false);
				_FeverComboWaitBalloon.SetActive(true);
			} else {
				_FeverComboChanceBalloon.SetActive(true);
				_FeverComboWaitBalloon.SetActive(false);
			}
			
			var comboCount = userCapture.Combo;
			// Counts under 100 use the big label; 100 and up switch to the smaller one.
			if(comboCount < 100) {
				_ComboNumBigLabel.gameObject.SetActive(true);
				_ComboNumLabel.gameObject.SetActive(false);
				_ComboNumBigLabel.text = userCapture.Combo.ToString();
			} else {
				_ComboNumBigLabel.gameObject.SetActive(false);
				_ComboNumLabel.gameObject.SetActive(true);
				_ComboNumLabel.text = userCapture.Combo.ToString();
			}

			var comboGuildUser = User.Me.JoinedGuild().GuildUsers.Where(a => a.UserId == userCapture.LastComboUserId).FirstOrDefaultSafe();
			if(comboGuildUser != null) {
				_FeverFriendInfoRoot.SetActive(true);
				_FeverFriendInfoLabel.text = string.Format("{0}がコンボ!", comboGuildUser.Label);
			} else {
				_FeverFriendInfoRoot.SetActive(false);
			}
			
			_ComboFactorLabel.text = userCapture.ActualPointScale().ToString();
			if(userCapture.IsMaxScale) {
				_ComboFactorMax.SetActive(true);
			} else {
				_ComboFactorMax.SetActive(false);
			}
		} else {
			_FeverInfoRoot.SetActive(false);
			
			// Runs only on the tick fever ends: normal BGM returns and the effect fades out as in
			// the no-event case.
			if(isFevering) {
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM.HomeNormal);
				if(_HomeFever01 != null) {
					_HomeFever01.GetComponent<Animator>().SetTrigger("ToEnd");
					Destroy(_HomeFever01, 2.0f);
					_HomeFever01 = null;
				}
			}
			isFevering = false;
		}
	}

	public void OnClickShowEventInfoButton()
	{
		var om = new Hashtable();
		om.Add("UrlString", WhConst.WEB_PAGE_URL_CAPTURE_INDEX);
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/WebViewPage", om, PageManager.REFRESH_TYPE.ForcePage);
	}

	private void showFeverEffect()
	{
		var from = User.Me.UserCapture.FeverAt;
		if(from == null) {
			return;
		}

		_HomeFever01 = WhCommon.AddChild(_homeCtrl, _HomeFever01Prefab);
		
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM.HomeFever);

		// The FirstComboAt text is stored in Setting, so the fever-time popup appears once per
		// distinct value while repeat calls only recreate the effect and music.
		var fromStr = User.Me.UserCapture.FirstComboAt.ToString();
		if(fromStr == Setting.CaptureEvent.FeverAt) {
			return;
		}
		Setting.CaptureEvent.FeverAt = fromStr;

		WhCommon.AddChild(transform.parent.gameObject, _CaptureEventFeverTimePrefab);
	}

	/// <summary>
	/// Adds the chain effect beside this widget during fever unless this user made the last combo;
	/// a null last combo user also passes.
	/// </summary>
	public void ShowFeverChainEffect()
	{
		if(User.Me.UserCapture.IsFever()) {
			var comboUserId = User.Me.UserCapture.LastComboUserId;
			if(comboUserId != User.Me.Id || comboUserId == null) {
				WhCommon.AddChild(transform.parent.gameObject, _CaptureEventFeverChainPrefab);
			}
		}
	}
}
