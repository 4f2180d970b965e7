/*
 * Runs the login reward popup. Init reads a list of user login rewards from the parameter table
 * and starts one coroutine. That coroutine shows the campaign reward (if any), then the normal
 * reward (if any), then destroys the popup. Each stage is an iterator wrapped by StartCoroutine,
 * so the caller's yield waits for it to finish. commonSettingImpl fills the event or normal widget
 * set with banner, current reward, received count, next reward and next milestone. Stages advance
 * through the public ShowWaiting, TouchWaiting and EndWaiting flags: each is set true and then
 * polled every frame until it is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusPopup : BasePopup
{
	/// <summary>
	/// Key under which Init expects a List&lt;UserLoginReward&gt; in the parameter Hashtable; the
	/// value is cast directly, so any other type throws InvalidCastException.
	/// </summary>
	public const string USER_LOGIN_REWARDS = "userLoginRewards";
	public const string SHOW_RESIGN_POPUP = "showResginPopup";
	/// <summary>
	/// Prefabs added under the reward roots when a reward is a card or a beast; each
	/// commonSettingImpl call adds new children rather than reusing old ones.
	/// </summary>
	[SerializeField] private GameObject ThumbCardCtrlPrefab;
	[SerializeField] private GameObject ThumbBeastCtrlPrefab;
	
	/// <summary>
	/// Event (campaign) widget set, filled by commonSettingImpl when isCampaign is true and
	/// animated by initEventLoginBonusImpl.
	/// </summary>
	[SerializeField] private GameObject EventLoginBonusRoot;
	[SerializeField] private GameObject EventLoginBonusBanner;
	[SerializeField] private GameObject EventLoginBonusBalloonLabel;
	[SerializeField] private GameObject EventLoginBonusBalloonNextLabel;
	[SerializeField] private GameObject EventLoginBonusItemRoot;
	[SerializeField] private GameObject EventLoginBonusItemImage;
	[SerializeField] private GameObject EventLoginBonusItemLabel;
	[SerializeField] private GameObject EventLoginBonusReceivedCountLabel;
	[SerializeField] private GameObject EventLoginBonusNextItemRoot;
	[SerializeField] private GameObject EventLoginBonusNextItemHeader;
	[SerializeField] private GameObject EventLoginBonusNextItemImageRoot;
	[SerializeField] private GameObject EventLoginBonusNextItemImage;
	[SerializeField] private GameObject EventLoginBonusNextItemLabel;
	[SerializeField] private GameObject EventLoginBonusNextItemLabel2;
	[SerializeField] private GameObject EventLoginBonusCongratulations;
	[SerializeField] private GameObject EventLoginBonusNextMilestoneItemRoot;
	[SerializeField] private GameObject EventLoginBonusNextMilestoneItemHeader;
	[SerializeField] private GameObject EventLoginBonusNextMilestoneItemImageRoot;
	[SerializeField] private GameObject EventLoginBonusNextMilestoneItemImage;
	[SerializeField] private GameObject EventLoginBonusNextMilestoneRemainLabel;
	[SerializeField] private GameObject EventLoginBonusNextMilestoneItemLabel;
	
	/// <summary>
	/// Extra info panel shown after some campaign rewards; its title texture is loaded during the
	/// campaign stage and the other three before its Animator is enabled.
	/// </summary>
	[SerializeField] private GameObject EventLoginBonusInfoRoot;
	[SerializeField] private GameObject EventLoginBonusInfoTitleTexture;
	[SerializeField] private GameObject EventLoginBonusInfoTopTexture;
	[SerializeField] private GameObject EventLoginBonusInfoBottomTexture;
	[SerializeField] private GameObject EventLoginBonusInfoTextTexture;
	
	/// <summary>
	/// Normal widget set, the counterpart of the event set, used when isCampaign is false.
	/// </summary>
	[SerializeField] private GameObject NormalLoginBonusRoot;
	[SerializeField] private GameObject NormalLoginBonusBanner;
	[SerializeField] private GameObject NormalLoginBonusBalloonLabel;
	[SerializeField] private GameObject NormalLoginBonusBalloonNextLabel;
	[SerializeField] private GameObject NormalLoginBonusItemRoot;
	[SerializeField] private GameObject NormalLoginBonusItemImage;
	[SerializeField] private GameObject NormalLoginBonusItemLabel;
	[SerializeField] private GameObject NormalLoginBonusReceivedCountLabel;
	[SerializeField] private GameObject NormalLoginBonusNextItemRoot;
	[SerializeField] private GameObject NormalLoginBonusNextItemHeader;
	[SerializeField] private GameObject NormalLoginBonusNextItemImageRoot;
	[SerializeField] private GameObject NormalLoginBonusNextItemImage;
	[SerializeField] private GameObject NormalLoginBonusNextItemLabel;
	[SerializeField] private GameObject NormalLoginBonusNextMilestoneItemRoot;
	[SerializeField] private GameObject NormalLoginBonusNextMilestoneItemHeader;
	[SerializeField] private GameObject NormalLoginBonusNextMilestoneItemImageRoot;
	[SerializeField] private GameObject NormalLoginBonusNextMilestoneItemImage;
	[SerializeField] private GameObject NormalLoginBonusNextMilestoneRemainLabel;
	[SerializeField] private GameObject NormalLoginBonusNextMilestoneItemLabel;
	/// <summary>
	/// Overlay faded in by its TweenAlpha at the start of showLoginBonuses.
	/// </summary>
	[SerializeField] private GameObject TouchBlock;

	/// <summary>
	/// Handshake flags: a stage sets one true and then polls it once per frame, resuming only once
	/// it is false. This class clears only TouchWaiting (in OnClickClose); ShowWaiting and
	/// EndWaiting are public, so other components can clear them.
	/// </summary>
	public bool ShowWaiting;
	public bool TouchWaiting;
	public bool EndWaiting;
	
	/// <summary>
	/// Card thumbnail layout: orbBigSize and orbBigLocalPositionY place the current reward's card,
	/// while orbSize and the orbLocalPosition pair place next and milestone cards; beast thumbnails
	/// are not rescaled or moved.
	/// </summary>
	[SerializeField] private float orbSize = 1.2f;
	[SerializeField] private float orbBigSize = 1.4f;
	[SerializeField] private float orbLocalPositionX = 5.0f;
	[SerializeField] private float orbLocalPositionY = 30.0f;
	[SerializeField] private float orbBigLocalPositionY = 20.0f;
	
	public override void Init(Hashtable param)
	{
		base.Init(param);

		// A missing key gives a null list, and the lookup loops below then throw
		// NullReferenceException.
		List<UserLoginReward> userLoginRewards = (List<UserLoginReward>)param[USER_LOGIN_REWARDS];
		StartCoroutine(showLoginBonuses(userLoginRewards));
	}

	private IEnumerator showLoginBonuses(List<UserLoginReward> userLoginRewards)
	{
		// The touch block fades in before any reward is shown and is not faded back here; the
		// popup is destroyed at the end instead.
		TouchBlock.GetComponent<TweenAlpha>().PlayForward();
		// At most one campaign and one normal reward are shown, since each lookup returns the
		// first match in list order.
		UserLoginReward userCampaignLoginReward = getUserCampaignLoginBonus(userLoginRewards);
		UserLoginReward userNormalLoginReward = getUserNormalLoginBonus(userLoginRewards);
		
		if (userCampaignLoginReward != null)
		{
			// Yielding the returned Coroutine waits until the whole campaign sequence, including
			// its optional info panel, has ended, so the normal reward never overlaps it.
			yield return initEventLoginBonus(userCampaignLoginReward);
		}

		if (userNormalLoginReward != null)
		{
			yield return initNormalLoginBonus(userNormalLoginReward);
		}

		// Reached after both stages, or straight away when neither reward type is present.
		PopupManager.Instance.DestroyPopup(gameObject);
	}

	/// <summary>
	/// Wraps the iterator in StartCoroutine so the caller can yield on the returned Coroutine and
	/// wait for it to complete.
	/// </summary>
	private Coroutine initEventLoginBonus(UserLoginReward userCampaignLoginReward)
	{
		return StartCoroutine(initEventLoginBonusImpl(userCampaignLoginReward));
	}
	
	private IEnumerator initEventLoginBonusImpl(UserLoginReward userCampaignLoginReward)
	{
		
		// The info title texture is loaded first, and the info root starts its TweenAlpha before
		// the reward panel is filled.
		UITexture infoTitle = EventLoginBonusInfoTitleTexture.GetComponent<UITexture>();
		yield return StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(userCampaignLoginReward.LoginReward,
													  LOGIN_PING_TYPE.InfoTitle,
													  infoTitle)
		);
		EventLoginBonusInfoRoot.GetComponent<TweenAlpha>().Play();
		// Set before commonSetting so that the wait below covers the show animation started when
		// the Animator is enabled.
		ShowWaiting = true;
		yield return commonSetting(true, userCampaignLoginReward);
		
		// The root becomes opaque 0.3 s after setup, and its Animator is enabled 0.2 s after that,
		// so the show animation starts on a visible panel.
		yield return new WaitForSeconds(0.3f);
		EventLoginBonusRoot.GetComponent<UIWidget>().alpha = 1.0f;
		
		yield return new WaitForSeconds(0.2f);
		EventLoginBonusRoot.GetComponent<Animator>().enabled = true;
		while (ShowWaiting)
		{
			yield return null;
		}
		
		// Waits for the player's tap: OnClickClose clears TouchWaiting.
		TouchWaiting = true;
		while (TouchWaiting)
		{
			yield return null;
		}

		// EndWaiting is raised before the "End" trigger, so the flag is already true when the end
		// animation runs.
		EndWaiting = true;
		EventLoginBonusRoot.GetComponent<Animator>().SetTrigger("End");
		while (EndWaiting)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.3f);
		LoginRewardItem loginRewardItem = userCampaignLoginReward.CurrentLoginRewardItem();
		// The info panel follows only when this is not the final reward and either Counter is 1 or
		// it is a milestone reward; a final reward never shows it.
		if (!loginRewardItem.IsLast()) 
		{
			if (loginRewardItem.Counter == 1 || loginRewardItem.IsMilestoneLoginRewardItem())
			{
				yield return initEventLoginBonusInfo(userCampaignLoginReward);
			}
		}
	}

	private Coroutine initEventLoginBonusInfo(UserLoginReward userLoginReward)
	{
		return StartCoroutine(initEventLoginBonusInfoImpl(userLoginReward));
	}
	
	/// <summary>
	/// Uses the same show, touch and end handshake as the reward panel, but on
	/// EventLoginBonusInfoRoot; the top, bottom and text textures are loaded one after another
	/// before the Animator is enabled.
	/// </summary>
	private IEnumerator initEventLoginBonusInfoImpl(UserLoginReward userCampaignLoginReward)
	{
		ShowWaiting = true;
		
		UITexture infoTop = EventLoginBonusInfoTopTexture.GetComponent<UITexture>();
		yield return StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(userCampaignLoginReward.LoginReward,
													  LOGIN_PING_TYPE.InfoTop,
													  infoTop)
		);

		UITexture infoBottom = EventLoginBonusInfoBottomTexture.GetComponent<UITexture>();
		yield return StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(userCampaignLoginReward.LoginReward,
													  LOGIN_PING_TYPE.InfoBottom,
													  infoBottom)
		);
		
		UITexture infoText = EventLoginBonusInfoTextTexture.GetComponent<UITexture>();
		yield return StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(userCampaignLoginReward.LoginReward,
													  LOGIN_PING_TYPE.InfoText,
													  infoText)
		);

		EventLoginBonusInfoRoot.GetComponent<Animator>().enabled = true;
		while (ShowWaiting)
		{
			yield return null;
		}
		
		TouchWaiting = true;
		while (TouchWaiting)
		{
			yield return null;
		}

		EndWaiting = true;
		EventLoginBonusInfoRoot.GetComponent<Animator>().SetTrigger("End");
		while (EndWaiting)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.3f);
		EventLoginBonusInfoRoot.SetActive(false);
	}

	private Coroutine initNormalLoginBonus(UserLoginReward userNormalLoginReward)
	{
		return StartCoroutine(initNormalLoginBonusImpl(userNormalLoginReward));
	}
	
	private IEnumerator initNormalLoginBonusImpl(UserLoginReward userNormalLoginReward)
	{
		// Unlike the campaign stage, ShowWaiting is raised before setup, and both event panels are
		// hidden first, so only the normal panel is visible.
		ShowWaiting = true;
		EventLoginBonusRoot.SetActive(false);
		EventLoginBonusInfoRoot.SetActive(false);
		
		yield return commonSetting(false, userNormalLoginReward);
		
		yield return new WaitForSeconds(0.3f);
		NormalLoginBonusRoot.GetComponent<UIWidget>().alpha = 1.0f;
		
		yield return new WaitForSeconds(0.2f);
		NormalLoginBonusRoot.GetComponent<Animator>().enabled = true;
		while (ShowWaiting)
		{
			yield return null;
		}
		
		TouchWaiting = true;
		while (TouchWaiting)
		{
			yield return null;
		}
		
		EndWaiting = true;
		NormalLoginBonusRoot.GetComponent<Animator>().SetTrigger("End");
		while (EndWaiting)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.3f);
		NormalLoginBonusRoot.SetActive(false);
	}
	
	private Coroutine commonSetting(bool isCampaign, UserLoginReward userLoginReward)
	{
		return StartCoroutine(commonSettingImpl(isCampaign, userLoginReward));
	}
	
	/// <summary>
	/// Picks the event or normal widget set by isCampaign, writes the balloon texts, then loads the
	/// banner and fills three slots in order: current reward, next reward and next milestone
	/// reward. Each slot shows an item icon with label and amount, a card thumbnail with its label
	/// split at ']', or a beast thumbnail. Returns early when no later reward exists, or when the
	/// milestone slot would be empty or repeat the next slot.
	/// </summary>
	private IEnumerator commonSettingImpl(bool isCampaign, UserLoginReward userLoginReward)
	{
		GameObject loginBonusBanner = null;
		GameObject loginBonusItemImage = null;
		GameObject loginBonusItemLabel = null;
		GameObject loginBonusItemRoot = null;
		GameObject loginBonusReceivedCountLabel = null;
		GameObject loginBonusNextItemRoot = null;
		GameObject loginBonusNextItemHeader = null;
		GameObject loginBonusNextItemImage = null;
		GameObject loginBonusNextItemLabel = null;
		GameObject loginBonusNextMilestoneItemRoot = null;
		GameObject loginBonusNextMilestoneItemHeader = null;
		GameObject loginBonusNextMilestoneItemImage = null;
		GameObject loginBonusNextMilestoneRemainLabel = null;
		GameObject loginBonusNextMilestoneItemLabel = null;
		
		LoginRewardItem loginRewardItem = userLoginReward.CurrentLoginRewardItem();
		if (isCampaign)
		{
			loginBonusBanner = EventLoginBonusBanner;
			loginBonusItemImage = EventLoginBonusItemImage;
			loginBonusItemLabel = EventLoginBonusItemLabel;
			loginBonusItemRoot = EventLoginBonusItemRoot;
			loginBonusReceivedCountLabel = EventLoginBonusReceivedCountLabel;
			loginBonusNextItemRoot = EventLoginBonusNextItemRoot;
			loginBonusNextItemImage = EventLoginBonusNextItemImage;
			loginBonusNextItemLabel = EventLoginBonusNextItemLabel;
			loginBonusNextMilestoneItemRoot = EventLoginBonusNextMilestoneItemRoot;
			loginBonusNextMilestoneItemImage = EventLoginBonusNextMilestoneItemImage;
			loginBonusNextMilestoneRemainLabel = EventLoginBonusNextMilestoneRemainLabel;
			loginBonusNextMilestoneItemLabel = EventLoginBonusNextMilestoneItemLabel;
			
			// Balloon text uses NGUI color tags and inserts userLoginReward.Counter.
			EventLoginBonusBalloonLabel.GetComponent<UILabel>().text
				= string.Format("[3c2500]ありがとう！[-][ef4847]{0}日目[-][3c2500]の報酬だよ♪[-]",
				                userLoginReward.Counter);
			// For the final campaign reward, the next-item slot shows the congratulations object
			// instead of the next-item labels.
			if (loginRewardItem.IsLast())
			{
				EventLoginBonusBalloonNextLabel.GetComponent<UILabel>().text = "[3c2500]最後までよくがんばったね！[-]";
				EventLoginBonusNextItemRoot.SetActive(true);
				EventLoginBonusNextItemLabel.SetActive(false);
				EventLoginBonusNextItemLabel2.SetActive(false);
				EventLoginBonusCongratulations.SetActive(true);
			}
			else
			{
				EventLoginBonusBalloonNextLabel.GetComponent<UILabel>().text = "[3c2500]毎日ログインでURに進化しよ♪[-]";
			}
		}
		else
		{
			loginBonusBanner = NormalLoginBonusBanner;
			loginBonusItemImage = NormalLoginBonusItemImage;
			loginBonusItemLabel = NormalLoginBonusItemLabel;
			loginBonusItemRoot = NormalLoginBonusItemRoot;
			loginBonusReceivedCountLabel = NormalLoginBonusReceivedCountLabel;
			loginBonusNextItemRoot = NormalLoginBonusNextItemRoot;
			loginBonusNextItemImage = NormalLoginBonusNextItemImage;
			loginBonusNextItemLabel = NormalLoginBonusNextItemLabel;
			loginBonusNextMilestoneItemRoot = NormalLoginBonusNextMilestoneItemRoot;
			loginBonusNextMilestoneItemImage = NormalLoginBonusNextMilestoneItemImage;
			loginBonusNextMilestoneRemainLabel = NormalLoginBonusNextMilestoneRemainLabel;
			loginBonusNextMilestoneItemLabel = NormalLoginBonusNextMilestoneItemLabel;
			
			NormalLoginBonusBalloonLabel.GetComponent<UILabel>().text
				= string.Format("[3c2500]ログインありがとうございます！[-]");
			NormalLoginBonusBalloonNextLabel.GetComponent<UILabel>().text = "[3c2500]こちらをプレゼントいたします♪[-]";
		}

		UITexture banner = loginBonusBanner.GetComponent<UITexture>();
		yield return StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(userLoginReward.LoginReward, 
													  LOGIN_PING_TYPE.Banner, 
													  banner)
		);

		// Only these three kinds are handled; if none matches, the slot gets no icon, thumbnail or
		// label text.
		if (loginRewardItem.IsItem())
		{
			loginBonusItemImage.SetActive(true);
			UITexture itemIcon = loginBonusItemImage.GetComponent<UITexture>();
			yield return StartCoroutine(
				ImageDownloadManager.Instance.LoadTexture(loginRewardItem.Item,
														  ICON_PING_TYPE.Small,
														  itemIcon)
			);
			loginBonusItemLabel.GetComponent<UILabel>().text = loginRewardItem.Item.Label + "\n" +
				loginRewardItem.Amount + loginRewardItem.Item.Unit;
		}
		else if (loginRewardItem.IsCard())
		{
			// NGUITools.AddChild parents a new thumbnail under the item root; the current reward
			// uses the big scale and Y offset.
			GameObject thumbCardCtrl = NGUITools.AddChild(loginBonusItemRoot, ThumbCardCtrlPrefab);
			thumbCardCtrl.GetComponent<ThumbCardCtrl>().Init(loginRewardItem.Card, 
															 ThumbCardCtrl.DISPLAY_TYPE.CardKind,
															 ThumbCardCtrl.DECK_ICON.None);
			thumbCardCtrl.transform.SetLocalScaleX(orbBigSize);
			thumbCardCtrl.transform.SetLocalScaleY(orbBigSize);
			thumbCardCtrl.transform.SetLocalY(orbBigLocalPositionY);
			
			// The label is broken after the first ']': for example "A]B" becomes "A]", a newline,
			// then "B"; text after any second ']' is not used.
			if (loginRewardItem.Card.Label.IndexOf("]") >= 0)
			{
				string[] cardName = loginRewardItem.Card.Label.Split(new char[] { ']' });
				loginBonusItemLabel.GetComponent<UILabel>().text = cardName[0] + "]" + "\n" + cardName[1];
			
			}
			else
			{
				loginBonusItemLabel.GetComponent<UILabel>().text = loginRewardItem.Card.Label;
			}
		}
		else if (loginRewardItem.IsBeast())
		{
			GameObject thumbBeastCtrl = NGUITools.AddChild(loginBonusItemRoot, ThumbBeastCtrlPrefab);
			thumbBeastCtrl.GetComponent<ThumbBeastCtrl>().Init(loginRewardItem.Beast, 
															   ThumbBeastCtrl.DECK_ICON.None);
			loginBonusItemLabel.GetComponent<UILabel>().text = loginRewardItem.Beast.Label;
		}
		
		// A Counter of 0 is passed as loopEnd to the next-reward lookups and also changes how the
		// remaining count below is computed.
		bool loopEnd = userLoginReward.Counter == 0;
		// The early exit needs all three conditions: final reward, no next reward and no next
		// milestone; the received count is still written and the milestone slot hidden.
		if (loginRewardItem.IsLast() 
		    && loginRewardItem.NextLoginRewardItem(loopEnd) == null 
		    && loginRewardItem.NextMilestoneLoginRewardItem() == null)
		{
			loginBonusReceivedCountLabel.GetComponent<UILabel>().text = userLoginReward.Counter.ToString();
			loginBonusNextMilestoneItemRoot.SetActive(false);
			yield break ;
		}
		else
		{
			loginBonusReceivedCountLabel.GetComponent<UILabel>().text = userLoginReward.Counter.ToString();
			
			// The next reward fills the next slot; cards there use the normal orb scale and both
			// local offsets.
			LoginRewardItem nextLoginRewardItem = loginRewardItem.NextLoginRewardItem(loopEnd);
			UITexture nextItemIcon = loginBonusNextItemImage.GetComponent<UITexture>();
			if (nextLoginRewardItem.IsItem())
			{
				loginBonusNextItemImage.SetActive(true);
				Item item = nextLoginRewardItem.Item;
				yield return StartCoroutine(
					ImageDownloadManager.Instance.LoadTexture(item, ICON_PING_TYPE.Small, nextItemIcon)
				);
				loginBonusNextItemLabel.GetComponent<UILabel>().text
					= item.Label + "\n" + nextLoginRewardItem.Amount + item.Unit;
			
			}
			else if (nextLoginRewardItem.IsCard())
			{
				GameObject thumbCardCtrl = NGUITools.AddChild(loginBonusNextItemRoot, ThumbCardCtrlPrefab);
				thumbCardCtrl.GetComponent<ThumbCardCtrl>().Init(nextLoginRewardItem.Card, 
																 ThumbCardCtrl.DISPLAY_TYPE.CardKind,
																 ThumbCardCtrl.DECK_ICON.None);
				thumbCardCtrl.transform.SetLocalScaleX(orbSize);
				thumbCardCtrl.transform.SetLocalScaleY(orbSize);
				thumbCardCtrl.transform.SetLocalX(orbLocalPositionX);
				thumbCardCtrl.transform.SetLocalY(orbLocalPositionY);
				if (nextLoginRewardItem.Card.Label.IndexOf("]") >= 0)
				{
					string[] cardName = nextLoginRewardItem.Card.Label.Split(new char[] { ']' });
					loginBonusNextItemLabel.GetComponent<UILabel>().text = cardName[0] + "]" + "\n" + cardName[1];
				
				}
				else
				{
					loginBonusNextItemLabel.GetComponent<UILabel>().text = nextLoginRewardItem.Card.Label;
				}
			}
			else if (loginRewardItem.NextLoginRewardItem(loopEnd).IsBeast())
			{
				GameObject thumbBeastCtrl = NGUITools.AddChild(loginBonusNextItemRoot, ThumbBeastCtrlPrefab);
				thumbBeastCtrl.GetComponent<ThumbBeastCtrl>().Init(nextLoginRewardItem.Beast, 
																   ThumbBeastCtrl.DECK_ICON.None);
				loginBonusNextItemLabel.GetComponent<UILabel>().text = nextLoginRewardItem.Beast.Label;
			}
			
			LoginRewardItem nextMilestoneLoginRewardItem = loginRewardItem.NextMilestoneLoginRewardItem();
			UITexture nextMilestoneItemIcon = loginBonusNextMilestoneItemImage.GetComponent<UITexture>();
			// The milestone slot is hidden and the next slot moved to x = 0 when there is no
			// milestone, and also when the next reward is the milestone itself (same Counter), so
			// the same reward is not shown twice.
			if (nextMilestoneLoginRewardItem == null)
			{
				loginBonusNextItemRoot.transform.SetLocalX(0);
				loginBonusNextMilestoneItemRoot.SetActive(false);
				yield break ;
			}
			else if (nextLoginRewardItem.Counter == nextMilestoneLoginRewardItem.Counter)
			{
				loginBonusNextItemRoot.transform.SetLocalX(0);
				loginBonusNextMilestoneItemRoot.SetActive(false);
				yield break ;
			}
			else
			{
				// The remaining count is the milestone Counter minus the current Counter, e.g. 7 −
				// 3 = 4 gives "あと4回でGET!!"; when loopEnd is true it is the milestone Counter
				// itself, e.g. 7.
				int remainNum
					= !loopEnd ? (nextMilestoneLoginRewardItem.Counter - loginRewardItem.Counter) : nextMilestoneLoginRewardItem.Counter;
				loginBonusNextMilestoneRemainLabel.GetComponent<UILabel>().text
					= string.Format("あと{0}回でGET!!", remainNum);

				if (nextMilestoneLoginRewardItem.IsItem())
				{
					loginBonusNextMilestoneItemImage.SetActive(true);
					Item item = nextMilestoneLoginRewardItem.Item;
					yield return StartCoroutine(
						ImageDownloadManager.Instance.LoadTexture(item, ICON_PING_TYPE.Small, nextMilestoneItemIcon)
					);
					loginBonusNextMilestoneItemLabel.GetComponent<UILabel>().text = item.Label + "\n" +
						nextMilestoneLoginRewardItem.Amount + item.Unit;
				
				}
				else if (nextMilestoneLoginRewardItem.IsCard())
				{
					GameObject thumbCardCtrl = NGUITools.AddChild(loginBonusNextMilestoneItemRoot, ThumbCardCtrlPrefab);
					thumbCardCtrl.GetComponent<ThumbCardCtrl>().Init(nextMilestoneLoginRewardItem.Card, 
			                                                         ThumbCardCtrl.DISPLAY_TYPE.CardKind,
			                                                         ThumbCardCtrl.DECK_ICON.None);
					thumbCardCtrl.transform.SetLocalScaleX(orbSize);
					thumbCardCtrl.transform.SetLocalScaleY(orbSize);
					thumbCardCtrl.transform.SetLocalX(orbLocalPositionX);
					thumbCardCtrl.transform.SetLocalY(orbLocalPositionY);
					if (nextMilestoneLoginRewardItem.Card.Label.IndexOf("]") >= 0)
					{
						string[] cardName = nextMilestoneLoginRewardItem.Card.Label.Split(new char[] { ']' });
						loginBonusNextMilestoneItemLabel.GetComponent<UILabel>().text = cardName[0] + "]" + "\n" + cardName[1];
					
					}
					else
					{
						loginBonusNextMilestoneItemLabel.GetComponent<UILabel>().text = nextMilestoneLoginRewardItem.Card.Label;
					}
				}
				else if (nextMilestoneLoginRewardItem.IsBeast())
				{
					GameObject thumbBeastCtrl = NGUITools.AddChild(loginBonusNextMilestoneItemRoot, ThumbBeastCtrlPrefab);
					thumbBeastCtrl.GetComponent<ThumbBeastCtrl>().Init(nextMilestoneLoginRewardItem.Beast, 
																	   ThumbBeastCtrl.DECK_ICON.None);
					loginBonusNextMilestoneItemLabel.GetComponent<UILabel>().text = nextMilestoneLoginRewardItem.Beast.Label;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first reward whose LoginReward.IsCampaign is true, or null for an empty list or
	/// no match.
	/// </summary>
	private UserLoginReward getUserCampaignLoginBonus(List<UserLoginReward> userLoginRewards)
	{
		foreach (UserLoginReward userLoginReward in userLoginRewards)
		{
			if (userLoginReward.LoginReward.IsCampaign)
			{
				return userLoginReward;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same as getUserCampaignLoginBonus but matches IsNormal; a reward flagged both ways is
	/// returned by both lookups.
	/// </summary>
	private UserLoginReward getUserNormalLoginBonus(List<UserLoginReward> userLoginRewards)
	{
		foreach (UserLoginReward userLoginReward in userLoginRewards)
		{
			if (userLoginReward.LoginReward.IsNormal)
			{
				return userLoginReward;
			}
		}
		return null;
	}

	/// <summary>
	/// Does not destroy the popup; it only clears TouchWaiting, which lets the current panel play
	/// its end animation. showLoginBonuses destroys the popup after the last stage.
	/// </summary>
	public override void OnClickClose()
	{
		TouchWaiting = false;
	}
}
