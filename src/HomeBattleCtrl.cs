/*
 * Stages the home-screen boss battle: it swaps between a boss camera rig and a hero camera rig,
 * plays a three-hit boss attack on the hero's shield, and ends either in a loss or a continue,
 * with a separate win sequence. BossAttack is the main coroutine; it spawns one impact object per
 * hit and waits on impactCount, which only OnImpact advances. Timings come from the
 * HomeBossSetting singleton, and visuals come from R or SR sets chosen by the rarity on the
 * HomeBossPage tagged "Home". StartBattle wires the magic circle callbacks, and ShowMagicCircle
 * creates the blackout that the Blackout and camera focus methods later use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeBattleCtrl : MonoBehaviour
{
	[SerializeField]
	private GameObject rootObject;

	[SerializeField]
	private GameObject heroRoot;

	public GameObject camerasForBoss;

	[SerializeField]
	private GameObject camerasForMe;

	public Animator MeAnimator
	{
		get
		{
			return this.meAnimator;
		}
	}

	[SerializeField]
	private Animator meAnimator;

	[SerializeField]
	private ShieldCtrl shieldCtrl;

	[SerializeField]
	private GameObject cameraUpRay;

	[SerializeField]
	private GameObject shieldDamage;

	[SerializeField]
	private GameObject[] bossAttackImpactPrefabsR;

	[SerializeField]
	private GameObject[] bossAttackImpactPrefabsSR;

	[SerializeField]
	private HomeBeastCtrl beastCtrl;

	[SerializeField]
	private GameObject meShadow;

	[SerializeField]
	private Animator magicCircleAnimator;

	[SerializeField]
	private AnimEventMagicCircle animEventMagicCircle;

	[SerializeField]
	private GameObject bossAttackSpireR;

	[SerializeField]
	private GameObject bossAttackSpireSR;

	[SerializeField]
	private GameObject overWrapEffect;

	[SerializeField]
	private GameObject dragonQuad;

	[SerializeField]
	private CamerasForBossCtrl camerasForBossCtrl;

	[SerializeField]
	private GameObject blackoutPrefab;

	private GameObject blackout;

	[SerializeField]
	private GameObject[] explosionBossPrefabsR;

	[SerializeField]
	private GameObject[] explosionBossPrefabsSR;

	/// <summary>
	/// Maps impactCount 1, 2 or 3 to the impact object spawned for that hit; 0 or anything above 3
	/// gives null, and then bossAttackImpactExplosion spawns nothing.
	/// </summary>
	private GameObject CurrentImpact
	{
		get
		{
			if (this.impactCount == 1)
			{
				return this.bossAttackImpact1;
			}
			if (this.impactCount == 2)
			{
				return this.bossAttackImpact2;
			}
			if (this.impactCount == 3)
			{
				return this.bossAttackImpact3;
			}
			return null;
		}
	}

	private GameObject bossAttackImpact1;

	private GameObject bossAttackImpact2;

	private GameObject bossAttackImpact3;

	[SerializeField]
	private GameObject shieldCrashpPrefab;

	[SerializeField]
	private GameObject shieldCrackPiecesPrefab;

	[SerializeField]
	private GameObject heroContinueEffectPrefab;

	[SerializeField]
	private GameObject treasureBoxNormalPrefab;

	[SerializeField]
	private GameObject treasureBoxPremiumPrefab;

	[SerializeField]
	private GameObject dragonDefeatEffectPrefab;

	/// <summary>
	/// Looks up the HomeBossPage on the object tagged "Home" on first use and caches it in
	/// homeBossPage for later calls.
	/// </summary>
	private HomeBossPage HomeBossPage
	{
		get
		{
			return this.homeBossPage ?? (this.homeBossPage = GameObject.FindWithTag("Home").GetComponent<HomeBossPage>());
		}
	}

	/// <summary>
	/// R-rarity bosses get the R spire; every other rarity gets the SR spire.
	/// </summary>
	private GameObject BossAttackSpire
	{
		get
		{
			if (this.HomeBossPage.BossRarity == Beast.RARITY.R)
			{
				return this.bossAttackSpireR;
			}
			return this.bossAttackSpireSR;
		}
	}

	private HomeBossPage homeBossPage;

	/// <summary>
	/// Set at the start of BossAttack; when true the third impact breaks the shield and the attack
	/// ends in a loss.
	/// </summary>
	private bool isEnd;

	/// <summary>
	/// Hits counted by OnImpact in the current attack. BossAttack resets it to 0 and waits for 1, 2
	/// and 3, and it also serves as the prefab index for the next impact.
	/// </summary>
	private int impactCount;

	/// <summary>
	/// Attack strength 0 to 2 rolled in BossAttack; it picks the Level0 to Level2 aura children and
	/// animation states and indexes the explosion prefabs.
	/// </summary>
	private int attackLevel;

	/// <summary>
	/// Cleared by ShowMagicCircle and set only by onShowEndMagicCircle, so ShowMagicCircle waits
	/// until the circle's show animation ends.
	/// </summary>
	private bool isShowEndMagicCircle;

	private bool isCameraShaking;

	/// <summary>
	/// BossAttack passes 0, 1 and 2 here, so each rarity's impact array needs at least three
	/// entries.
	/// </summary>
	private GameObject GetBossAttackImpactPrefab(int impactCount)
	{
		if (this.HomeBossPage.BossRarity == Beast.RARITY.R)
		{
			return this.bossAttackImpactPrefabsR[impactCount];
		}
		return this.bossAttackImpactPrefabsSR[impactCount];
	}

	/// <summary>
	/// Indexed by attackLevel 0 to 2, so each explosion array needs three entries.
	/// </summary>
	private GameObject GetExplosionPrefab(int level)
	{
		if (this.HomeBossPage.BossRarity == Beast.RARITY.R)
		{
			return this.explosionBossPrefabsR[level];
		}
		return this.explosionBossPrefabsSR[level];
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Loads the tutorial boss beast's standing image into the dragon quad's material and ends when
	/// that load coroutine ends.
	/// </summary>
	public IEnumerator InitDragonTutorial()
	{
		Beast beast = Beast.Find(TutorialManager.BOSS_ID);
		yield return base.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(beast, BEAST_PING_TYPE.Stand, this.dragonQuad.renderer.material, -1, -1));
		yield break;
	}

	public IEnumerator InitDragon(UserBoss userBoss)
	{
		yield return base.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(userBoss, BOSS_PING_TYPE.Stand, this.dragonQuad.renderer.material, -1, -1));
		yield break;
	}

	/// <summary>
	/// The callbacks are set only here, so this must run before ShowMagicCircle, whose wait loop
	/// ends only through onShowEndMagicCircle.
	/// </summary>
	public void StartBattle()
	{
		this.animEventMagicCircle.OnCircleOnShowEnd = new System.Action(this.onShowEndMagicCircle);
		this.animEventMagicCircle.OnCircleOnHideEnd = new System.Action(this.onHideEndMagicCircle);
	}

	private void DeleteBeast()
	{
		UnityEngine.Object.Destroy(this.beastCtrl.gameObject);
	}

	public void MyAttackHit(bool isCritical)
	{
		this.beastCtrl.Hit();
	}

	/// <summary>
	/// Both coroutines wait the same configured delay, so the boss camera_up trigger and the
	/// one-second overlay effect begin together.
	/// </summary>
	private void overWrap()
	{
		base.StartCoroutine(this.cameraUp());
		base.StartCoroutine(this.overWrapEffectOn());
	}

	private IEnumerator cameraUp()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyDragonAnimFromOverWrap);
		this.beastCtrl.CameraUp();
		yield break;
	}

	private IEnumerator overWrapEffectOn()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyDragonAnimFromOverWrap);
		this.overWrapEffect.SetActive(true);
		yield return new WaitForSeconds(1f);
		this.overWrapEffect.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Shows the spire, turns on its Aura and Aurap children for the level, and plays the matching
	/// state on the three Energy animators; for attackLevel 2 it finds "Aura_Level2" and plays
	/// "Energy_Level2". BossAttack waits on this coroutine, so the trailing wait holds the boss
	/// view before the guard starts.
	/// </summary>
	private IEnumerator attackSpire(int attackLevel)
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyDragonSpireFromCutin);
		this.BossAttackSpire.SetActive(true);
		this.BossAttackSpire.transform.Find(string.Format("Aura_Level{0}", attackLevel)).gameObject.SetActive(true);
		this.BossAttackSpire.transform.Find(string.Format("Aurap_Level{0}", attackLevel)).gameObject.SetActive(true);
		this.BossAttackSpire.transform.Find("J_EnegyAttack_ROOT/J_EnegyAttack_root/J_EnegyAttack01/Energy").GetComponent<Animator>().Play(string.Format("Energy_Level{0}", attackLevel));
		this.BossAttackSpire.transform.Find("J_EnegyAttack_ROOT/J_EnegyAttack_root/J_EnegyAttack02/Energy").GetComponent<Animator>().Play(string.Format("Energy_Level{0}", attackLevel));
		this.BossAttackSpire.transform.Find("J_EnegyAttack_ROOT/J_EnegyAttack_root/J_EnegyAttack03/Energy").GetComponent<Animator>().Play(string.Format("Energy_Level{0}", attackLevel));
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_003, 1f);
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.TimeCameraChangeFromDragonAttackSpire);
		yield break;
	}

	/// <summary>
	/// Runs one boss attack: zoom in on the boss, roll a level, show the spire, raise the shield,
	/// then spawn three impacts, each waiting for the previous hit to be counted by OnImpact. After
	/// the third hit it plays either the loss or the continue ending.
	/// </summary>
	public IEnumerator BossAttack(bool isEnd)
	{
		this.isEnd = isEnd;
		this.camerasForBossCtrl.ChangeFieldOfViewSmooth(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.FIELD_OF_VIEW_FOR_BOSS_NEAR, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DURATION_FIELD_OF_VIEW_DEFAULT_TO_NEAR);
		this.overWrap();
		// Gives 0 to 99. When ending, levels 0, 1 and 2 have 20, 30 and 50 percent chances;
		// otherwise 50, 30 and 20. For example, rate 65 gives level 2 when ending and level 1
		// otherwise.
		int rate = UnityEngine.Random.Range(0, 100);
		if (isEnd)
		{
			if (rate < 20)
			{
				this.attackLevel = 0;
			}
			else if (rate < 50)
			{
				this.attackLevel = 1;
			}
			else
			{
				this.attackLevel = 2;
			}
		}
		else if (rate < 50)
		{
			this.attackLevel = 0;
		}
		else if (rate < 80)
		{
			this.attackLevel = 1;
		}
		else
		{
			this.attackLevel = 2;
		}
		// Started without waiting, so ShowGionBossAttackTurn runs alongside the spire.
		base.StartCoroutine(this.HomeBossPage.ShowGionBossAttackTurn(this.attackLevel));
		yield return base.StartCoroutine(this.attackSpire(this.attackLevel));
		this.meAnimator.SetTrigger("guard_start");
		this.shieldCtrl.ShowShield();
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.TimeDragonAttachImpactFromFocusMe);
		// Reset so the first impact uses prefab index 0 and the wait loops count only this
		// attack's hits.
		this.impactCount = 0;
		this.bossAttackImpact1 = WhCommon.AddChild(this.heroRoot, this.GetBossAttackImpactPrefab(this.impactCount));
		this.bossAttackImpact1.transform.Find("J_EnergyImpact_ROOT1/J_EnergyImpact01/EnergyImpact").gameObject.GetComponent<Animator>().Play(string.Format("EnergyImpact_Level{0}", this.attackLevel));
		this.bossAttackImpact1.GetComponent<Animator>().speed = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.SpeedAttackImpact;
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_004, 1f);
		// Polls each frame with no timeout, so the attack does not go on until OnImpact is called.
		while (this.impactCount < 1)
		{
			yield return null;
		}
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.TimeSecondImpactFromFirstImpact);
		// impactCount is 1 here, so the second impact uses prefab index 1; the third uses index 2
		// in the same way.
		this.bossAttackImpact2 = WhCommon.AddChild(this.heroRoot, this.GetBossAttackImpactPrefab(this.impactCount));
		this.bossAttackImpact2.transform.Find("J_EnergyImpact_ROOT1/J_EnergyImpact01/EnergyImpact").gameObject.GetComponent<Animator>().Play(string.Format("EnergyImpact_Level{0}", this.attackLevel));
		this.bossAttackImpact2.GetComponent<Animator>().speed = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.SpeedAttackImpact;
		while (this.impactCount < 2)
		{
			yield return null;
		}
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.TimeThirdImpactFromSecondImpact);
		this.bossAttackImpact3 = WhCommon.AddChild(this.heroRoot, this.GetBossAttackImpactPrefab(this.impactCount));
		this.bossAttackImpact3.transform.Find("J_EnergyImpact_ROOT1/J_EnergyImpact01/EnergyImpact").gameObject.GetComponent<Animator>().Play(string.Format("EnergyImpact_Level{0}", this.attackLevel));
		this.bossAttackImpact3.GetComponent<Animator>().speed = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.SpeedAttackImpact;
		// slowStart may lower Time.timeScale before the last hit, and OnImpact sets it back to 1
		// when the count reaches 3.
		base.StartCoroutine(this.slowStart());
		while (this.impactCount < 3)
		{
			yield return null;
		}
		// Loss: ends the magic circle, plays the hero's lose animation, brightens the blackout,
		// and later shows the lose screen; the spire and impacts are left in place.
		if (isEnd)
		{
			yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyAnimLoseFromThirdImpact);
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_006, 1f);
			this.magicCircleAnimator.SetTrigger("end");
			this.meAnimator.SetTrigger("lose");
			this.cameraUpRay.SetActive(false);
			this.BlackoutDarkToBright();
			base.StartCoroutine(this.HomeBossPage.ShowGionLose());
			yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyCutinLoseFromAnimLose);
			this.HomeBossPage.ShowLose();
		}
		else
		{
			// Continue: fades the shield, returns to the boss camera, turns off the spire and its
			// aura children, and destroys the three impact objects before the next attack.
			yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyAnimContinueFromThirdImpact);
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_005, 1f);
			this.shieldCtrl.FadeOut();
			this.meAnimator.SetTrigger("continue");
			this.cameraUpRay.SetActive(false);
			this.BlackoutDarkToGloomy();
			base.StartCoroutine(this.HomeBossPage.ShowGionContinue());
			base.StartCoroutine(this.cameraShake(this.camerasForMe, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.BossCameraShake_RangeX_4, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.BossCameraShake_RangeY_4, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.BossCameraShake_Duration_4));
			yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyCutinContinueFromAnimContinue);
			this.HomeBossPage.ShowContinue();
			yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyCameraChangeFromCutinContinue);
			this.HomeBossPage.ActiveCardRoot();
			this.focusCameraBoss();
			this.meAnimator.SetTrigger("continue_to_start");
			base.StartCoroutine(this.HomeBossPage.ShowContinueBonus(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DELEY_CONTINUE_BONUS_NEXT));
			// attackSpire only ever turns aura children on, so they are turned off here; otherwise
			// a later attack at another level would show two auras.
			this.BossAttackSpire.transform.Find(string.Format("Aura_Level{0}", this.attackLevel)).gameObject.SetActive(false);
			this.BossAttackSpire.transform.Find(string.Format("Aurap_Level{0}", this.attackLevel)).gameObject.SetActive(false);
			this.BossAttackSpire.SetActive(false);
			UnityEngine.Object.Destroy(this.bossAttackImpact1);
			UnityEngine.Object.Destroy(this.bossAttackImpact2);
			UnityEngine.Object.Destroy(this.bossAttackImpact3);
		}
		yield break;
	}

	/// <summary>
	/// Each call counts one hit and starts its effects, and the new count is what releases
	/// BossAttack's wait loops.
	/// </summary>
	public void OnImpact()
	{
		this.impactCount++;
		base.StartCoroutine(this.impactEffect());
		if (this.impactCount == 3)
		{
			UnityEngine.Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Does nothing unless the setting enables it. Otherwise, after 0.05 s it slows global time,
	/// which also stretches every WaitForSeconds in this class until OnImpact restores the scale.
	/// </summary>
	private IEnumerator slowStart()
	{
		if (!WhSingletonMonoBehaviour<HomeBossSetting>.Instance.IsSlowDragonAttachImpact)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.05f);
		UnityEngine.Time.timeScale = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.TimeScaleDragonAttachImpact;
		yield break;
	}

	private IEnumerator slowEnd()
	{
		UnityEngine.Time.timeScale = 1f;
		yield return null;
		yield break;
	}

	/// <summary>
	/// Starts the explosion at once. After the hit-effect delay it shakes the hero cameras with
	/// per-hit ranges, shows crack pieces and a red flash. Only the third hit of an ending attack
	/// breaks the shield; other hits pass impactCount - 1 (0 to 2) to ShowGionBossAttackHit and
	/// impactCount to the shield.
	/// </summary>
	private IEnumerator impactEffect()
	{
		base.StartCoroutine(this.bossAttackImpactExplosion(this.impactCount));
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.Deley_HitEffect_FromImpact);
		base.StartCoroutine(this.cameraShake(this.camerasForMe, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.BossCameraShake_RangeX(this.impactCount), WhSingletonMonoBehaviour<HomeBossSetting>.Instance.BossCameraShake_RangeY(this.impactCount), WhSingletonMonoBehaviour<HomeBossSetting>.Instance.BossCameraShake_Duration(this.impactCount)));
		base.StartCoroutine(this.hitCrack());
		this.HomeBossPage.HitScreenRed();
		if (this.impactCount == 3 && this.isEnd)
		{
			base.StartCoroutine(this.shieldChashEffect());
			base.StartCoroutine(this.HomeBossPage.ShowGionBreakShield());
			this.shieldCtrl.CrashHit();
		}
		else
		{
			base.StartCoroutine(this.HomeBossPage.ShowGionBossAttackHit(this.impactCount - 1));
			this.shieldCtrl.Hit(this.impactCount);
		}
		yield break;
	}

	/// <summary>
	/// Spawns crack pieces under the hero at the prefab's own local position and removes them half
	/// a second later.
	/// </summary>
	private IEnumerator hitCrack()
	{
		GameObject crack = WhCommon.AddChild(this.heroRoot, this.shieldCrackPiecesPrefab, this.shieldCrackPiecesPrefab.transform.localPosition);
		yield return new WaitForSeconds(0.5f);
		UnityEngine.Object.Destroy(crack);
		yield break;
	}

	/// <summary>
	/// Moves the hero root to local x -100; focusCameraMe puts it back at 0. HomeBeastCtrl forwards
	/// its OnCameraNear here.
	/// </summary>
	public void OnCameraNear()
	{
		TransformExt.SetLocalX(this.heroRoot.transform, -100f);
	}

	public void OnContinueEffect()
	{
		base.StartCoroutine(this.showHeroContinueEffect());
	}

	private IEnumerator shieldChashEffect()
	{
		GameObject chashp = WhCommon.AddChild(this.heroRoot, this.shieldCrashpPrefab);
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(chashp);
		yield break;
	}

	private IEnumerator showHeroContinueEffect()
	{
		GameObject effect = WhCommon.AddChild(this.heroRoot, this.heroContinueEffectPrefab, this.heroContinueEffectPrefab.transform.localPosition);
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(effect);
		yield break;
	}

	/// <summary>
	/// Spawns the explosion for attackLevel under rootObject at the world position of the current
	/// impact's energy joint, starts the shield damage flash toward it, and destroys it after one
	/// second.
	/// </summary>
	private IEnumerator bossAttackImpactExplosion(int impactCount)
	{
		GameObject explosion = null;
		string exploPath = string.Format("J_EnergyImpact_ROOT1/J_EnergyImpact01", impactCount);
		if (this.CurrentImpact != null)
		{
			explosion = WhCommon.AddChildWorldPos(this.rootObject, this.GetExplosionPrefab(this.attackLevel), this.CurrentImpact.transform.Find(exploPath).gameObject.transform.position);
			base.StartCoroutine(this.showShieldDamage(explosion.transform.position));
		}
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Destroy(explosion);
		yield break;
	}

	/// <summary>
	/// Turns the shield damage object toward the explosion point and shows it for 0.333 s after the
	/// hit-effect delay.
	/// </summary>
	private IEnumerator showShieldDamage(Vector3 pos)
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.Deley_HitEffect_FromImpact);
		this.shieldDamage.transform.LookAt(pos);
		this.shieldDamage.SetActive(true);
		yield return new WaitForSeconds(0.333f);
		this.shieldDamage.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Switches to the boss cameras at their default field of view, shows the up effect, and moves
	/// the hero to local z -8. Both focus methods turn the blackout 180 degrees about Y, so its
	/// facing flips with each switch, and both need the blackout from ShowMagicCircle.
	/// </summary>
	private void focusCameraBoss()
	{
		this.camerasForBossCtrl.ChangeFieldOfView(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.FIELD_OF_VIEW_FOR_BOSS_DEFAULT);
		this.showUpEffect();
		TransformExt.SetLocalZ(this.heroRoot.transform, -8f);
		this.camerasForBoss.SetActive(true);
		this.camerasForMe.SetActive(false);
		this.blackout.transform.Rotate(new Vector3(0f, 180f, 0f));
	}

	private void focusCameraMe()
	{
		this.hideUpEffect();
		TransformExt.SetLocalX(this.heroRoot.transform, 0f);
		TransformExt.SetLocalZ(this.heroRoot.transform, -6.93677f);
		this.cameraUpRay.SetActive(true);
		this.camerasForBoss.SetActive(false);
		this.camerasForMe.SetActive(true);
		this.blackout.transform.Rotate(new Vector3(0f, 180f, 0f));
	}

	/// <summary>
	/// Starts the guard phase: switches to the hero cameras, hides the attack-turn banner and the
	/// spire, and resets the boss camera animation.
	/// </summary>
	public void OnGuardStart()
	{
		this.focusCameraMe();
		this.HomeBossPage.HideGionBossAttackTurn();
		this.BossAttackSpire.SetActive(false);
		this.beastCtrl.CameraDefault();
	}

	public void DragonStartToIdle()
	{
		this.beastCtrl.StartToIdle();
	}

	public void MeStandToBattleStart()
	{
		this.meAnimator.SetTrigger("battle_start");
	}

	/// <summary>
	/// Hides the hero shadow, starts the circle, and creates a blackout scaled by 10 at local z -5
	/// under rootObject, then waits for the show-end callback. The blackout stays until
	/// onHideEndMagicCircle destroys it.
	/// </summary>
	public IEnumerator ShowMagicCircle()
	{
		this.isShowEndMagicCircle = false;
		this.meShadow.SetActive(false);
		this.magicCircleAnimator.SetTrigger("start");
		this.blackout = WhCommon.AddChild(this.rootObject, this.blackoutPrefab);
		this.blackout.transform.localScale = new Vector3(10f, 10f, 10f);
		TransformExt.SetLocalZ(this.blackout.transform, -5f);
		while (!this.isShowEndMagicCircle)
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Each Blackout method plays a fade state on the "Blackout" child of the current blackout
	/// instance.
	/// </summary>
	public void BlackoutGloomyToDark()
	{
		this.blackout.transform.Find("Blackout").GetComponent<Animator>().Play("FadeGloomyToDark");
	}

	public void BlackoutDarkToGloomy()
	{
		this.blackout.transform.Find("Blackout").GetComponent<Animator>().Play("FadeDarkToGloomy");
	}

	public void BlackoutDarkToBright()
	{
		this.blackout.transform.Find("Blackout").GetComponent<Animator>().Play("FadeDarkToBright");
	}

	private void showUpEffect()
	{
		this.magicCircleAnimator.transform.Find("upeffect2").gameObject.SetActive(true);
	}

	private void hideUpEffect()
	{
		this.magicCircleAnimator.transform.Find("upeffect2").gameObject.SetActive(false);
	}

	private void onShowEndMagicCircle()
	{
		this.isShowEndMagicCircle = true;
	}

	/// <summary>
	/// Restores the shadow and destroys the blackout; after this the Blackout and focus methods
	/// have no blackout to work on until ShowMagicCircle runs again.
	/// </summary>
	private void onHideEndMagicCircle()
	{
		this.meShadow.SetActive(true);
		UnityEngine.Object.Destroy(this.blackout);
	}

	/// <summary>
	/// Shakes the boss camera rig using the Me shake settings.
	/// </summary>
	public void ShakeBossCamera()
	{
		base.StartCoroutine(this.cameraShake(this.camerasForBoss, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.MeCameraShake_RangeX, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.MeCameraShake_RangeY, WhSingletonMonoBehaviour<HomeBossSetting>.Instance.MeCameraShake_Duration));
	}

	/// <summary>
	/// Waits for the boss's defeat animation to report its end, hides the boss and brightens the
	/// blackout. One second later it plays the win music and the hero's Victory pose. It then moves
	/// the hero camera rig's parent under HeroCamera1, zeroes its local transform and disables its
	/// controller so it stays there.
	/// </summary>
	public IEnumerator WinEffect()
	{
		base.StartCoroutine(this.dragonDefeatEffect());
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Boss_012, 1f);
		yield return base.StartCoroutine(this.beastCtrl.Defeat());
		this.beastCtrl.gameObject.SetActive(false);
		this.BlackoutDarkToBright();
		yield return new WaitForSeconds(1f);
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM.BeastBattleWin);
		this.meAnimator.Play("Victory");
		Transform camerasForMeCtrl = this.camerasForMe.transform.parent;
		camerasForMeCtrl.GetComponent<CamerasForMeCtrl>().enabled = false;
		// The path is resolved from the transform of the HomeBattleCtrl that FindObjectOfType
		// returns.
		camerasForMeCtrl.parent = UnityEngine.Object.FindObjectOfType<HomeBattleCtrl>().transform.Find("Root/HeroRoot/HeroBattle/PosRoot/HeroCamera1").transform;
		camerasForMeCtrl.localPosition = new Vector3(0f, 0f, 0f);
		camerasForMeCtrl.localEulerAngles = new Vector3(0f, 0f, 0f);
		this.setCameraFieldOfView(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.WinCameraFieldOfView);
		yield return null;
		yield return null;
		this.focusCameraMe();
		this.cameraUpRay.SetActive(false);
		this.meShadow.SetActive(true);
		this.magicCircleAnimator.gameObject.SetActive(false);
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyCutinWinFromHeroAnim);
		yield break;
	}

	public IEnumerator dragonDefeatEffect()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeBossSetting>.Instance.DeleyDragonDefeatEffect);
		WhCommon.AddChild(this.rootObject, this.dragonDefeatEffectPrefab);
		yield break;
	}

	/// <summary>
	/// Applies one field of view to the four layered cameras under the hero rig; each named child
	/// must exist.
	/// </summary>
	private void setCameraFieldOfView(float fieldOfView)
	{
		this.camerasForMe.transform.Find("1_BGCamera").GetComponent<Camera>().fieldOfView = fieldOfView;
		this.camerasForMe.transform.Find("2_AfterBGCamera").GetComponent<Camera>().fieldOfView = fieldOfView;
		this.camerasForMe.transform.Find("3_EnemyCamera").GetComponent<Camera>().fieldOfView = fieldOfView;
		this.camerasForMe.transform.Find("4_AfterEnemyCamera").GetComponent<Camera>().fieldOfView = fieldOfView;
	}

	/// <summary>
	/// Saves the target's local position and shakes it with iTween. It waits duration plus 0.1 s
	/// and then until the shield stops animating, then stops iTween and puts the saved position
	/// back.
	/// </summary>
	private IEnumerator cameraShake(GameObject target, float rangeX, float rangeY, float duration)
	{
		this.isCameraShaking = true;
		Vector3 beforePos = target.transform.localPosition;
		iTween.ShakePosition(target, new Vector3(rangeX, rangeY, 0f), duration);
		yield return new WaitForSeconds(duration + 0.1f);
		while (this.shieldCtrl.IsAnimating)
		{
			yield return null;
		}
		iTween.Stop();
		target.transform.localPosition = beforePos;
		this.isCameraShaking = false;
		yield break;
	}
}
