/*
 * Replays a finished home boss battle as animation. Init builds the cards, per-turn damage logs
 * and HP from one of four sources: a Param result, fixed tutorial data, or one of two test setups.
 * It then starts the timed intro coroutines. Each tap goes through OnTap, which advances
 * currentTurnCount and runs attack. attack launches one ef2DAttack per card and waits on the
 * isAttackHits and isAllAttackEnd flags, which OnAttackEffectHit and the last card's effect set.
 * After the final turn the page either shows the win and waits for a tap, or plays the dragon's
 * turn and changes scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HomeBossPage : BasePage
{
	/// <summary>
	/// Battle result passed in under the Hashtable key "bossParam" and kept in bossParam. Scene
	/// changes forward it wrapped in HomeQuestPage.ParamFromBoss. The tutorial branch builds one
	/// with a null userBoss and an empty reward list.
	/// </summary>
	public class Param
	{
		public UserBoss userBoss;

		public List<Card> cards;

		public string friendName;

		public bool isDefeated;

		/// <summary>
		/// One entry per player turn, and the count sets maxTurnCount. Each entry's singleDamages
		/// is read by card position, so it needs a value for every card.
		/// </summary>
		public List<BossBattleLog> logs;

		public int exp;

		public bool isLevelup;

		public int homePoint;

		public int penny;

		public List<BossReward> bossRewards;

		public Param(UserBoss userBoss, List<Card> cards, string friendName, bool isDefeated, List<BossBattleLog> logs, int exp, bool isLevelup, int homePoint, int penny, List<BossReward> bossRewards)
		{
			this.userBoss = userBoss;
			this.cards = cards;
			this.friendName = friendName;
			this.isDefeated = isDefeated;
			this.logs = logs;
			this.exp = exp;
			this.isLevelup = isLevelup;
			this.homePoint = homePoint;
			this.penny = penny;
			this.bossRewards = bossRewards;
		}
	}

	[SerializeField]
	private ThumbCardCtrl[] ThumbCardCtrls;

	[SerializeField]
	private AsyncChanger asyncRedHp;

	[SerializeField]
	private UISlider blueHpSlider;

	[SerializeField]
	private GameObject cardRoot;

	[SerializeField]
	private UISprite balloonHelperSprite;

	[SerializeField]
	private UILabel balloonHelperLabel;

	[SerializeField]
	private GameObject winLabel;

	[SerializeField]
	private UILabel dragonNameLabel;

	[SerializeField]
	private UILabel dragonLevelLabel;

	[SerializeField]
	private SpriteLabel dropRateLabel;

	[SerializeField]
	private UISprite rarityIcon;

	public GameObject AgainLabel;

	public GameObject TapLabel;

	[SerializeField]
	private GameObject cutinRoot;

	[SerializeField]
	private GameObject ef2DAttacksRoot;

	[SerializeField]
	private GameObject bossInfo;

	[SerializeField]
	private Animator bossInfoAnimator;

	[SerializeField]
	private Animator cardRootAnimator;

	[SerializeField]
	private Material[] dragonTurnMats;

	/// <summary>
	/// Init instantiates these in order into ef2DAttacks, so element i is the attack effect for
	/// thumbnail slot i.
	/// </summary>
	[SerializeField]
	private GameObject[] ef2DAttackPrefabs;

	[SerializeField]
	private GameObject damagePrefab;

	[SerializeField]
	private GameObject cutinDragonTurnPrefab;

	[SerializeField]
	private GameObject cutinContinuePrefab;

	[SerializeField]
	private GameObject cutinLosePrefab;

	[SerializeField]
	private GameObject tapAlertPrefab;

	[SerializeField]
	private GameObject explotionPrefab;

	[SerializeField]
	private GameObject explotionCriticalPrefab;

	[SerializeField]
	private GameObject cutinWinPrefab;

	[SerializeField]
	private GameObject uiBattleStartEffectPrefab;

	[SerializeField]
	private GameObject uiContinueBonusPrefab;

	[SerializeField]
	private GameObject uiGionHeroAttackSummonPrefab;

	[SerializeField]
	private GameObject uiGionHeroAttackHitPrefab;

	[SerializeField]
	private GameObject uiGionBossAttackTurnPrefab;

	[SerializeField]
	private GameObject uiGionBossAttackHitPrefab;

	[SerializeField]
	private GameObject uiGionBreakShieldPrefab;

	[SerializeField]
	private GameObject uiGionLosePrefab;

	[SerializeField]
	private GameObject uiGionContinuePrefab;

	[SerializeField]
	private GameObject uiAfter2DCamera14Root;

	private UITweener[] hitRedTweeners;

	private Param bossParam;

	private List<GameObject> ef2DAttacks = new List<GameObject>();

	private List<Card> bossBattleCards = new List<Card>();

	private List<BossBattleLog> bossBattleLogs = new List<BossBattleLog>();

	private GameObject tapAlert;

	private string friendName = string.Empty;

	/// <summary>
	/// Number of battle cards. An index equal to cardCount - 1 marks the last card, which is routed
	/// to slot 4, or effect path 5.
	/// </summary>
	private int cardCount;

	private List<Card> atlasCards;

	private bool isDefeated;

	private UserBoss userBoss;

	/// <summary>
	/// Starts at the boss HP before the replayed turns and is lowered by Damage, never below zero.
	/// </summary>
	private int currentHp;

	private int maxHp;

	/// <summary>
	/// Gate for OnTap. It opens when the tap alert appears or after a win, and attack closes it as
	/// soon as it starts.
	/// </summary>
	private bool canTap;

	/// <summary>
	/// Set once the last logged turn has played, or from the test params. While it is true, a tap
	/// leaves for HomeQuest instead of attacking.
	/// </summary>
	private bool isEnd;

	private bool isAttacking;

	private bool isDragonDead;

	/// <summary>
	/// Turns started so far. OnTap increments it before attack, so attack reads
	/// logs[currentTurnCount - 1], while ShowContinueBonus and ActiveCardRoot read the upcoming
	/// logs[currentTurnCount].
	/// </summary>
	private int currentTurnCount;

	private int maxTurnCount;

	private GameObject continueBonus;

	/// <summary>
	/// One flag per slot. ef2DAttack clears its own flag and polls it each frame until
	/// OnAttackEffectHit sets it.
	/// </summary>
	private bool[] isAttackHits = new bool[5];

	private static int CARD_HEIGHT = 128;

	private static int CARD_WIDTH = 128;

	/// <summary>
	/// Set by the ef2DAttack on path 5 (the last card) when it hits. attack waits on it before the
	/// turn continues.
	/// </summary>
	private bool isAllAttackEnd;

	private GameObject gionBossAttackTurn;

	/// <summary>
	/// Looks up the scene's HomeBattleCtrl with FindObjectOfType on first use and caches it. While
	/// none exists, the lookup is repeated on each access.
	/// </summary>
	private HomeBattleCtrl HomeBattleCtrl
	{
		get
		{
			if (homeBattleCtrl == null)
			{
				homeBattleCtrl = UnityEngine.Object.FindObjectOfType<HomeBattleCtrl>();
			}
			return homeBattleCtrl;
		}
	}

	/// <summary>
	/// Found on first use from the child "Root/HitScreenRed". hitScreenRed uses elements 0 and 1,
	/// so that object needs at least two UITweener components.
	/// </summary>
	private UITweener[] HitRedTweeners
	{
		get
		{
			if (hitRedTweeners == null)
			{
				hitRedTweeners = base.transform.Find("Root/HitScreenRed").GetComponents<UITweener>();
			}
			return hitRedTweeners;
		}
	}

	protected override AudioManager.BGM bgm
	{
		get
		{
			return AudioManager.BGM.BeastBattleNormal;
		}
	}

	/// <summary>
	/// Returns R during the tutorial, where userBoss is null, instead of reading the boss.
	/// </summary>
	public Beast.RARITY BossRarity
	{
		get
		{
			if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
			{
				return Beast.RARITY.R;
			}
			return userBoss.Boss.Beast.RarityEnum;
		}
	}

	protected override BG_KIND GetBgKind()
	{
		return BG_KIND.None;
	}

	private HomeBattleCtrl homeBattleCtrl;

	private void Start()
	{
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// Creates the attack effects, then fills the battle state from the tutorial, "test_normal",
	/// "test_dragon" or "bossParam" source. Every source except test_dragon then sets the helper
	/// balloon and both HP bars, and starts the intro coroutines.
	/// </summary>
	public override IEnumerator Init(Hashtable param = null)
	{
		yield return StartCoroutine(base.Init(param));
		GameObject[] prefabs = ef2DAttackPrefabs;
		// Each effect starts inactive, and ef2DAttack turns it on only for its own attack.
		for (int i = 0; i < prefabs.Length; i++)
		{
			GameObject pref = prefabs[i];
			GameObject obj = WhCommon.AddChild(ef2DAttacksRoot, pref);
			obj.SetActive(false);
			ef2DAttacks.Add(obj);
		}
		// Fixed tutorial data: two cards and two turns with chain counts 1 and 2, each dealing 74
		// + 133 = 207. That makes 414 against 300 HP, so Damage clamps the boss at zero and the
		// battle ends as a win.
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{
			bossBattleCards.Add(User.Me.LeaderCard);
			bossBattleCards.Add(Card.Find(TutorialManager.HELPER_CARD_ID));
			isDefeated = true;
			bossBattleLogs = new List<BossBattleLog>();
			currentHp = 300;
			maxHp = 300;
			for (int j = 0; j < 2; j++)
			{
				BossBattleLog item = new BossBattleLog();
				item.singleDamages = new List<int>();
				item.singleDamages.Add(74);
				item.singleDamages.Add(133);
				item.chainCount = j + 1;
				item.chainRate = BossChainAttackFactor.AttackRateByChain(j + 1);
				bossBattleLogs.Add(item);
			}
			List<BossReward> bossRewards = new List<BossReward>();
			bossParam = new Param(null, bossBattleCards, "助っ人召喚士", isDefeated, bossBattleLogs, 20, false, 0, 0, bossRewards);
			friendName = bossParam.friendName;
			// Both counts come from the two logs, and the two cards match the two damages in each
			// log.
			maxTurnCount = bossBattleLogs.Count;
			cardCount = bossBattleLogs.Count;
			dragonNameLabel.text = "レッドドラゴン";
			dragonLevelLabel.text = "Lv.20";
			dropRateLabel.text = 99 + "%";
			SetRarity(2);
			yield return StartCoroutine(HomeBattleCtrl.InitDragonTutorial());
		}
		else if (param["test_normal"] != null)
		{
			// Outside the tutorial, param is indexed directly, so it must not be null. This test
			// branch builds fake turns from "turnCount", "orbCount" and "startChain".
			isDefeated = (bool)param["isDefeated"];
			maxTurnCount = (int)param["turnCount"];
			cardCount = (int)param["orbCount"];
			cardCount++;
			friendName = "キング";
			// Uses SR cards at evolution step 1 as fake battle cards. The list needs at least as
			// many models as the loop below takes.
			List<Card> models = Card.Models.Where((Card a) => a.RarityEnum == Card.RARITY.SR && a.EvolStep == 1).ToList();
			for (int k = 0; k < cardCount; k++)
			{
				bossBattleCards.Add(models[k]);
			}
			cardCount++;
			userBoss = UserBoss.Where((UserBoss a) => a.Boss.Beast.RarityEnum == Beast.RARITY.SR).FirstOrDefaultSafe();
			int startChain = (int)param["startChain"];
			int totalDamage = 0;
			// Each fake turn raises the chain by one from startChain. Every entry gets a random
			// damage, and since integer UnityEngine.Random.Range excludes its upper bound, each
			// value is 800 to 1199.
			for (int l = 0; l < maxTurnCount; l++)
			{
				int chain = startChain + l;
				BossBattleLog bossBattleLog = new BossBattleLog();
				bossBattleLog.singleDamages = new List<int>();
				bossBattleLog.chainCount = chain;
				bossBattleLog.chainRate = BossChainAttackFactor.AttackRateByChain(chain);
				int num = 0;
				for (int m = 0; m < cardCount; m++)
				{
					int num2 = UnityEngine.Random.Range(800, 1200);
					num += num2;
					bossBattleLog.singleDamages.Add(num2);
				}
				bossBattleLog.totalDamage = num;
				totalDamage += num;
				bossBattleLogs.Add(bossBattleLog);
			}
			dragonNameLabel.text = "レッドドラゴン";
			dragonLevelLabel.text = "Lv.20";
			dropRateLabel.text = "25%";
			SetRarity(2);
			// HP is set 2000 below the total of all fake damage. For example, 2 turns of 3 hits
			// near 1000 sum to about 6000, giving about 4000 HP.
			currentHp = totalDamage - 2000;
			maxHp = totalDamage - 2000;
			yield return StartCoroutine(HomeBattleCtrl.InitDragonTutorial());
		}
		else if (param["test_dragon"] != null)
		{
			// Dragon-only test: loads the first SR boss, skips the player setup and runs just the
			// dragon's turn. The yield break skips the shared setup below.
			userBoss = UserBoss.Where((UserBoss a) => a.Boss.Beast.RarityEnum == Beast.RARITY.SR).FirstOrDefaultSafe();
			isEnd = (bool)param["isEnd"];
			yield return StartCoroutine(HomeBattleCtrl.InitDragon(userBoss));
			StartCoroutine(testDragonTurn());
			yield break;
		}
		else
		{
			// Normal path: every label, card, log and HP value comes from the Param built by the
			// caller.
			bossParam = (Param)param["bossParam"];
			friendName = bossParam.friendName;
			userBoss = bossParam.userBoss;
			dragonNameLabel.text = userBoss.Boss.Label;
			dragonLevelLabel.text = "Lv." + userBoss.Level;
			dropRateLabel.text = userBoss.DropRate.ToString() + "%";
			SetRarity(userBoss.Boss.Beast.Rarity);
			bossBattleCards = bossParam.cards;
			isDefeated = bossParam.isDefeated;
			if (isDefeated)
			{
				Setting.Home.NeedShowTreasureEffect = true;
			}
			cardCount = bossBattleCards.Count;
			bossBattleLogs = bossParam.logs;
			maxTurnCount = bossBattleLogs.Count;
			// userBoss.Hp holds the HP after the battle, so the logged damage is added back to
			// replay from the starting value. For example, Hp 500 after turns dealing 1200 and 800
			// starts the bar at 2500.
			currentHp = userBoss.Hp;
			foreach (BossBattleLog bossBattleLog2 in bossBattleLogs)
			{
				currentHp += bossBattleLog2.totalDamage;
			}
			maxHp = userBoss.MaxHp;
			yield return StartCoroutine(HomeBattleCtrl.InitDragon(userBoss));
		}
		balloonHelperLabel.text = string.Format("{0}が駆けつけた！", friendName);
		// The balloon sprite is sized from the label plus a 50 unit margin, so its width follows
		// the friend name.
		balloonHelperSprite.width = balloonHelperLabel.width + 50;
		updateBossBlueHp(currentHp);
		// The callback turns the animated integer HP into a slider fraction of maxHp on the
		// changer's own object.
		asyncRedHp.InitInt(currentHp, 0.5f, delegate(GameObject _self, int hp)
		{
			_self.GetComponent<UISlider>().value = (float)hp / (float)maxHp;
		});
		// These coroutines run side by side. Each waits its own HomeBossSetting delay, so those
		// values decide what appears first, not the call order.
		StartCoroutine(ShowBattleUserCards());
		// First tap prompt. currentTurnCount is still 0 here, so it reads logs[0].
		StartCoroutine(ShowContinueBonus(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DELEY_CONTINUE_BONUS_FIRST));
		HomeBattleCtrl.StartBattle();
		StartCoroutine(dragonStartToIdle());
		StartCoroutine(dragonStartToInfoIn());
		StartCoroutine(meStandToBattleStart());
		StartCoroutine(showMagicCircle());
	}

	/// <summary>
	/// Builds the sprite name from the number, e.g. 2 gives "rarity_r2".
	/// </summary>
	private void SetRarity(int rarity)
	{
		rarityIcon.spriteName = string.Format("rarity_r{0}", rarity);
	}

	/// <summary>
	/// After the idle delay, turns the card root animator on for a fixed two seconds, then disables
	/// it again.
	/// </summary>
	private IEnumerator dragonStartToIdle()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyDragonStartToIdle);
		HomeBattleCtrl.DragonStartToIdle();
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyCardRootStartFromInfoAppear);
		cardRootAnimator.enabled = true;
		yield return new WaitForSeconds(2f);
		cardRootAnimator.enabled = false;
	}

	/// <summary>
	/// Shows the boss info panel and runs its animator for two seconds, then disables the animator.
	/// </summary>
	private IEnumerator dragonStartToInfoIn()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyInfoAppearFromStart);
		bossInfo.SetActive(true);
		bossInfoAnimator.enabled = true;
		yield return new WaitForSeconds(2f);
		bossInfoAnimator.enabled = false;
	}

	private IEnumerator meStandToBattleStart()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyMeStandToBattleStart);
		HomeBattleCtrl.MeStandToBattleStart();
	}

	private IEnumerator showMagicCircle()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyShowMagicCircle);
		StartCoroutine(HomeBattleCtrl.ShowMagicCircle());
	}

	/// <summary>
	/// Two passes over the cards. The first shows every thumbnail at once. The second loads each
	/// card's Stand512 texture onto the hero stand of the matching effect, waiting for each
	/// download before the next. For example, three cards use slots 0, 1 and 4.
	/// </summary>
	public IEnumerator ShowBattleUserCards()
	{
		int index = 0;
		foreach (Card c in bossBattleCards)
		{
			if (index == cardCount - 1)
			{
				index = 4;
			}
			ThumbCardCtrls[index].gameObject.SetActive(true);
			ThumbCardCtrls[index].Init(c, ThumbCardCtrl.DISPLAY_TYPE.CardKind);
			index++;
		}
		index = 0;
		foreach (Card c2 in bossBattleCards)
		{
			if (index == cardCount - 1)
			{
				index = 4;
			}
			// The node name uses the letter for slot index + 1, e.g. slot 1 gives
			// "LC_StartFlashB_Grp/EiyuB" and slot 4 gives the "E" nodes.
			GameObject stand = ef2DAttacks[index].transform.Find(string.Format("LC_StartFlash{0}_Grp/Eiyu{0}", rootPatternName(index + 1))).gameObject;
			yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(c2, CARD_PING_TYPE.Stand512, stand.renderer.material));
			index++;
		}
	}

	/// <summary>
	/// The chain bonus panel appears only when the upcoming turn continues a chain (chainCount
	/// above 1). It shows chainCount - 1 and chainRate. The method then places the tap alert, which
	/// OnTap destroys, and opens the tap gate.
	/// </summary>
	public IEnumerator ShowContinueBonus(float deley)
	{
		yield return new WaitForSeconds(deley);
		if (bossBattleLogs[currentTurnCount].chainCount > 1)
		{
			continueBonus = WhCommon.AddChild(base.Root, uiContinueBonusPrefab);
			continueBonus.transform.Find("ContinueCount/Number").GetComponent<SpriteLabel>().text = string.Format(":{0}+", bossBattleLogs[currentTurnCount].chainCount - 1);
			continueBonus.transform.Find("DamageBonus/Number").GetComponent<SpriteLabel>().text = string.Format("#{0}%", bossBattleLogs[currentTurnCount].chainRate);
			yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyTapAlertFromContinueBonus);
		}
		tapAlert = WhCommon.AddChild(cutinRoot, tapAlertPrefab, new Vector3(0f, -185f, 0f));
		canTap = true;
	}

	/// <summary>
	/// Plays the panel's "out" trigger and destroys it 0.167 s later. Destroyed Unity objects
	/// compare equal to null, so a later call, or one made when no bonus was shown, returns at
	/// once.
	/// </summary>
	private IEnumerator hideContinueBonus()
	{
		if (continueBonus == null)
		{
			yield break;
		}
		continueBonus.GetComponent<Animator>().SetTrigger("out");
		yield return new WaitForSeconds(0.167f);
		UnityEngine.Object.Destroy(continueBonus);
	}

	/// <summary>
	/// Maps 1 to 4 to the letters A to D. Any other value, including 5, gives "E".
	/// </summary>
	private string rootPatternName(int rootId)
	{
		if (rootId == 1)
		{
			return "A";
		}
		if (rootId == 2)
		{
			return "B";
		}
		if (rootId == 3)
		{
			return "C";
		}
		if (rootId == 4)
		{
			return "D";
		}
		return "E";
	}

	private void OnCreateCardAtlas(UIAtlas atlas)
	{
		int num = 0;
		foreach (Card atlasCard in atlasCards)
		{
			if (num == cardCount - 1)
			{
				num = 4;
			}
			num++;
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// With the gate open, a tap after the battle has ended leaves for HomeQuest and passes
	/// bossParam along. Otherwise it clears the prompt and bonus, advances the turn and starts the
	/// next attack.
	/// </summary>
	public void OnTap()
	{
		if (!canTap)
		{
			return;
		}
		if (isEnd)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("ParamFromBoss", new HomeQuestPage.ParamFromBoss(bossParam));
			WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("HomeQuest", "Prefab/Page/HomeQuestPage", hashtable, PageManager.REFRESH_TYPE.Force, false, true);
			return;
		}
		UnityEngine.Object.Destroy(tapAlert);
		StartCoroutine(hideContinueBonus());
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_013);
		StartCoroutine(showUiBattleStartEffect());
		// This must come before attack, which reads the log at currentTurnCount - 1.
		// StartCoroutine runs attack up to its first yield, so canTap is already false before this
		// method returns, and a second tap is ignored.
		currentTurnCount++;
		StartCoroutine(attack());
	}

	private IEnumerator showUiBattleStartEffect()
	{
		GameObject effect = WhCommon.AddChild(base.Root, uiBattleStartEffectPrefab, new Vector3(0f, -185f, 0f));
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(effect);
	}

	private IEnumerator summonStart()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyAmineSummonStart);
		HomeBattleCtrl.MeAnimator.SetTrigger("summon_start");
	}

	/// <summary>
	/// Replays one player turn. It launches one 2D attack per card, spaced by TimeBetween2DAttack,
	/// waits for the last card's hit, then plays either the win or the dragon's turn.
	/// </summary>
	private IEnumerator attack()
	{
		canTap = false;
		StartCoroutine(summonStart());
		HomeBattleCtrl.BlackoutGloomyToDark();
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DurationSummonStartAnim);
		bool isCritical = false;
		isAllAttackEnd = false;
		for (int i = 0; i < bossBattleCards.Count; i++)
		{
			// Card i deals singleDamages[i] of this turn's log. isCritical is false here, so
			// ef2DAttack picks the normal explosion prefab.
			StartCoroutine(ef2DAttack(i, bossBattleLogs[currentTurnCount - 1].singleDamages[i], isCritical));
			yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.TimeBetween2DAttack);
		}
		// Polls each frame until the effect on path 5 sets isAllAttackEnd.
		while (!isAllAttackEnd)
		{
			yield return null;
		}
		HomeBattleCtrl.BlackoutDarkToGloomy();
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyMeSummonEnd);
		HomeBattleCtrl.MeAnimator.SetTrigger("summon_end");
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DurationSummonEndAnim);
		// The turn that reaches the number of logs ends the battle.
		if (currentTurnCount == maxTurnCount)
		{
			isEnd = true;
		}
		// Winning end: the red bar catches up and the win effect and cutin play. canTap then
		// reopens, so the next tap goes to HomeQuest through OnTap. In the tutorial,
		// TutorialManager resumes instead and the gate stays closed.
		if (isEnd && isDefeated)
		{
			bossInfo.SetActive(false);
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_009);
			asyncRedHp.ValueInt = currentHp;
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(HomeBattleCtrl.WinEffect());
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_009);
			WhCommon.AddChild(cutinRoot, cutinWinPrefab, new Vector3(0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.CutinWinPosY));
			if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
			{
				WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume();
				yield break;
			}
			canTap = true;
		}
		else
		{
			// Otherwise the dragon attacks. On the final turn this is a loss and the page moves on
			// to HomeBossSelect. On earlier turns the boss panel returns, but this branch does not
			// reopen canTap.
			asyncRedHp.ValueInt = currentHp;
			yield return StartCoroutine(dragonTurn());
			if (isEnd)
			{
				yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyGoHomeFromCutinLose);
				Hashtable param = new Hashtable();
				param.Add("ParamFromBoss", new HomeQuestPage.ParamFromBoss(bossParam));
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("HomeBossSelect", "Prefab/Page/HomeBossSelectPage", param, PageManager.REFRESH_TYPE.ForcePage, false, true);
			}
			else
			{
				bossInfo.SetActive(true);
			}
		}
		// In the tutorial, each non-winning turn hands control back to TutorialManager.
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{
			WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume();
		}
	}

	/// <summary>
	/// attackLevel 2 plays "go_big" and any other value plays "go_small". The object stays until
	/// HideGionBossAttackTurn destroys it.
	/// </summary>
	public IEnumerator ShowGionBossAttackTurn(int attackLevel)
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DELEY_BOSS_ATTACK_TURN);
		gionBossAttackTurn = WhCommon.AddChild(uiAfter2DCamera14Root, uiGionBossAttackTurnPrefab);
		if (attackLevel == 2)
		{
			gionBossAttackTurn.GetComponent<Animator>().Play("go_big");
		}
		else
		{
			gionBossAttackTurn.GetComponent<Animator>().Play("go_small");
		}
	}

	public void HideGionBossAttackTurn()
	{
		UnityEngine.Object.Destroy(gionBossAttackTurn);
	}

	/// <summary>
	/// Shows the card panel again with the same slot rule, last card in slot 4. Each card's
	/// "10_Aura" child lights up when the upcoming turn's chainCount is above 1.
	/// </summary>
	public void ActiveCardRoot()
	{
		cardRoot.SetActive(true);
		for (int i = 0; i < bossBattleCards.Count; i++)
		{
			if (i == bossBattleCards.Count - 1)
			{
				ThumbCardCtrls[4].gameObject.SetActive(true);
				if (bossBattleLogs[currentTurnCount].chainCount > 1)
				{
					ThumbCardCtrls[4].transform.Find("10_Aura").gameObject.SetActive(true);
				}
			}
			else
			{
				ThumbCardCtrls[i].gameObject.SetActive(true);
				if (bossBattleLogs[currentTurnCount].chainCount > 1)
				{
					ThumbCardCtrls[i].transform.Find("10_Aura").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Hides the cards and boss info, darkens the scene, and waits until HomeBattleCtrl.BossAttack
	/// finishes, passing it isEnd.
	/// </summary>
	private IEnumerator dragonTurn()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyDragonAttackStartFromAttackEnd);
		cardRoot.SetActive(false);
		bossInfo.SetActive(false);
		HomeBattleCtrl.BlackoutGloomyToDark();
		yield return StartCoroutine(HomeBattleCtrl.BossAttack(isEnd));
	}

	/// <summary>
	/// After its setting delay, places the lose overlay with the position and Z rotation from
	/// HomeBossSetting, and destroys it 2 s later.
	/// </summary>
	public IEnumerator ShowGionLose()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DELEY_LOSE_GION);
		GameObject gion = WhCommon.AddChild(uiAfter2DCamera14Root, uiGionLosePrefab, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.POSITION_LOSE_GION);
		gion.transform.localEulerAngles = new Vector3(0f, 0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ROTATION_Z_LOSE_GION);
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(gion);
	}

	public void ShowLose()
	{
		StartCoroutine(showLoseImpl());
	}

	/// <summary>
	/// Plays the lose sound, hides the boss info and adds the lose cutin at PosY_CutinLose, then
	/// waits DurationCutin.
	/// </summary>
	private IEnumerator showLoseImpl()
	{
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_008);
		bossInfo.SetActive(false);
		WhCommon.AddChild(cutinRoot, cutinLosePrefab, new Vector3(0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.PosY_CutinLose));
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DurationCutin);
	}

	public IEnumerator ShowGionContinue()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DELEY_CONTINUE_GION);
		GameObject gion = WhCommon.AddChild(uiAfter2DCamera14Root, uiGionContinuePrefab, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.POSITION_CONTINUE_GION);
		gion.transform.localEulerAngles = new Vector3(0f, 0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ROTATION_Z_CONTINUE_GION);
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(gion);
	}

	public void ShowContinue()
	{
		StartCoroutine(showContinueImpl());
	}

	/// <summary>
	/// Adds the continue cutin with its setting position and rotation, and destroys it after
	/// DurationCutin.
	/// </summary>
	private IEnumerator showContinueImpl()
	{
		GameObject cutin = WhCommon.AddChild(cutinRoot, cutinContinuePrefab, new Vector3(0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.PosY_CutinContinue));
		cutin.transform.localEulerAngles = new Vector3(0f, 0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ROTATION_Z_CUTIN_CONTINUE);
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DurationCutin);
		UnityEngine.Object.Destroy(cutin);
	}

	/// <summary>
	/// index is the slot (pathId - 1). The card's thumbnail disappears TimeCardDisableFrom2DAttack
	/// after its attack starts.
	/// </summary>
	private IEnumerator cardDisable(int index)
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.TimeCardDisableFrom2DAttack);
		ThumbCardCtrls[index].gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs one card's attack effect. It maps the card to path 1 to 5 and shows one of two random
	/// routes, then waits for the hit signal and applies damage and effects. Finally it resets the
	/// effect object, so the next turn can reuse it.
	/// </summary>
	private IEnumerator ef2DAttack(int index, int damage, bool isCritical)
	{
		int pathId = index;
		// The last card uses path 5 and the others index + 1. For example, with three cards,
		// indices 0, 1, 2 give paths 1, 2, 5.
		if (index == cardCount - 1)
		{
			pathId = 5;
		}
		else
		{
			pathId = index + 1;
		}
		StartCoroutine(cardDisable(pathId - 1));
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_001);
		GameObject effect = ef2DAttacks[pathId - 1];
		string unSelectRoot = string.Empty;
		// Range(0, 100) yields 0 to 99, so routes A and B are each picked half the time.
		int rate = UnityEngine.Random.Range(0, 100);
		if (rate < 50)
		{
			unSelectRoot = "A";
		}
		else
		{
			unSelectRoot = "B";
		}
		// With pathId 3 and route B, the two paths are "Unit03RootB" and
		// "J_Unit03_ROOT/J_Unit03RootB".
		string unSelectRootPath = string.Format("Unit{0:00}Root{1}", pathId, unSelectRoot);
		string unSelectParticlePath = string.Format("J_Unit{0:00}_ROOT/J_Unit{1:00}Root{2}", pathId, pathId, unSelectRoot);
		effect.SetActive(true);
		effect.transform.Find(unSelectRootPath).gameObject.SetActive(true);
		effect.transform.Find(unSelectParticlePath).gameObject.SetActive(true);
		effect.GetComponent<Animator>().Play("Ef2DAttack");
		StartCoroutine(showGionHeroAttackSummon(pathId - 1));
		// The flag is cleared before the wait, so a flag left set by the previous turn cannot end
		// the wait early.
		isAttackHits[pathId - 1] = false;
		while (!isAttackHits[pathId - 1])
		{
			yield return null;
		}
		HomeBattleCtrl.ShakeBossCamera();
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_010);
		Damage(damage, pathId - 1);
		StartCoroutine(showGionHeroAttackHit(pathId - 1));
		HomeBattleCtrl.MyAttackHit(isCritical);
		GameObject prefab = ((!isCritical) ? explotionPrefab : explotionCriticalPrefab);
		GameObject explosion = WhCommon.AddChild(effect.transform.Find(unSelectParticlePath).gameObject, prefab);
		// Only the last card releases attack's wait, and it does so at its hit, before this effect
		// is cleaned up.
		if (pathId == 5)
		{
			isAllAttackEnd = true;
		}
		// Turning the route nodes back off leaves the effect in its starting state for the next
		// turn.
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.Disable2DAttackFromExplosion);
		UnityEngine.Object.Destroy(explosion);
		effect.transform.Find(unSelectRootPath).gameObject.SetActive(false);
		effect.transform.Find(unSelectParticlePath).gameObject.SetActive(false);
		effect.SetActive(false);
	}

	/// <summary>
	/// Sets the flag that ef2DAttack polls. index is the slot 0 to 4, that is pathId - 1.
	/// </summary>
	public void OnAttackEffectHit(int index)
	{
		isAttackHits[index] = true;
	}

	/// <summary>
	/// Lowers currentHp by damage, clamped at zero (e.g. 100 HP and 133 damage gives 0), moves the
	/// blue bar and shows the damage number.
	/// </summary>
	public void Damage(int damage, int index)
	{
		int num = currentHp - damage;
		num = ((num >= 0) ? num : 0);
		currentHp = num;
		updateBossBlueHp(num);
		StartCoroutine(damageEffect(damage, index));
	}

	private IEnumerator damageEffect(int damage, int index)
	{
		// The horizontal offset is random within plus or minus DamagePosXRange, with the integer
		// upper bound excluded.
		int posX = UnityEngine.Random.Range(-WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DamagePosXRange, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DamagePosXRange);
		int posY = UnityEngine.Random.Range(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DamagePosYRangeMin, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DamagePosYRangeMin);
		GameObject effext = WhCommon.AddChild(uiAfter2DCamera14Root, damagePrefab, new Vector3(posX, posY, 0f));
		effext.transform.Find("Number").GetComponent<SpriteLabel>().text = damage.ToString();
		effext.GetComponent<Animator>().Play("Damage");
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Destroy(effext);
	}

	/// <summary>
	/// Divides by maxHp, so Init sets maxHp before the first call.
	/// </summary>
	private void updateBossBlueHp(int hp)
	{
		blueHpSlider.value = (float)hp / (float)maxHp;
	}

	/// <summary>
	/// Used only by the test_dragon branch. It starts the stand and magic circle without the intro
	/// delays, then runs the dragon's turn.
	/// </summary>
	private IEnumerator testDragonTurn()
	{
		HomeBattleCtrl.MeStandToBattleStart();
		StartCoroutine(HomeBattleCtrl.ShowMagicCircle());
		yield return StartCoroutine(dragonTurn());
	}

	public void HitScreenRed()
	{
		StartCoroutine(hitScreenRed());
	}

	/// <summary>
	/// Plays tweener 0 from its start, waits its duration, then plays tweener 1, so the two run
	/// back to back.
	/// </summary>
	private IEnumerator hitScreenRed()
	{
		HitRedTweeners[0].ResetToBeginning();
		HitRedTweeners[0].Play(true);
		yield return new WaitForSeconds(HitRedTweeners[0].duration);
		HitRedTweeners[1].ResetToBeginning();
		HitRedTweeners[1].Play(true);
	}

	/// <summary>
	/// Position and Z rotation come from per-slot arrays in HomeBossSetting, indexed by slot 0 to
	/// 4. The overlay is destroyed after 1 s.
	/// </summary>
	private IEnumerator showGionHeroAttackHit(int index)
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DELEY_HERO_ATTACK_HIT);
		GameObject gion = WhCommon.AddChild(uiAfter2DCamera14Root, uiGionHeroAttackHitPrefab, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.POSITION_HERO_ATTACK_HIT[index]);
		gion.transform.localEulerAngles = new Vector3(0f, 0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ROTATION_Z_HERO_ATTACK_HIT[index]);
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Destroy(gion);
	}

	/// <summary>
	/// Appears 0.2 s after the attack starts, placed from the per-slot summon arrays, and is
	/// destroyed 2 s later.
	/// </summary>
	private IEnumerator showGionHeroAttackSummon(int index)
	{
		yield return new WaitForSeconds(0.2f);
		GameObject gion = WhCommon.AddChild(uiAfter2DCamera14Root, uiGionHeroAttackSummonPrefab, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.POSITION_HERO_ATTACK_SUMMON[index]);
		gion.transform.localEulerAngles = new Vector3(0f, 0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ROTATION_Z_HERO_ATTACK_SUMMON[index]);
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(gion);
	}

	/// <summary>
	/// Shows at once, with no delay, placed from the per-index boss hit arrays, and is destroyed
	/// after 2 s.
	/// </summary>
	public IEnumerator ShowGionBossAttackHit(int index)
	{
		GameObject gion = WhCommon.AddChild(uiAfter2DCamera14Root, uiGionBossAttackHitPrefab, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.POSITION_BOSS_ATTACK_HIT[index]);
		gion.transform.localEulerAngles = new Vector3(0f, 0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ROTATION_Z_BOSS_ATTACK_HIT[index]);
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(gion);
	}

	/// <summary>
	/// After its setting delay, the shield break overlay shows for 2 s and is then destroyed.
	/// </summary>
	public IEnumerator ShowGionBreakShield()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DELEY_BREAK_SHIELD);
		GameObject gion = WhCommon.AddChild(uiAfter2DCamera14Root, uiGionBreakShieldPrefab, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.POSITION_BREAK_SHIELD);
		gion.transform.localEulerAngles = new Vector3(0f, 0f, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ROTATION_Z_BREAK_SHIELD);
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(gion);
	}

	/// <summary>
	/// Returns the Param set in Init. It is null after either test branch, which never assigns it.
	/// </summary>
	public Param GetBossParam()
	{
		return bossParam;
	}
}
