/*
 * Plays the visual and audio sequence of a guild-battle skill turn: it clears any effect still
 * running, poses 3D enemy figures as targets, plays combo cut-ins, then either a 3D skill
 * animation with per-target hit reactions or a 2D particle effect, and finally buff and debuff
 * badges. startEffect is the entry point, and startEffectImpl runs these phases in order as nested
 * coroutines, keeping each running enumerator in a field so that a new call or Skip3DEffect can
 * stop it. Timing comes mostly from _SkillEffectTimingSetting, and settings components on the
 * loaded effect prefab can override it. Shared flags tie the coroutines together:
 * Wait3DEffectEnumerator and the static SkillEffectWaiting are polled every frame, and cameraReset
 * holds the teardown for the last 3D effect. Separate entry points play the heart (dragon)
 * preparation and invocation cut-ins, and these block input and UI updates until they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Every sequence here runs as a coroutine started on this MonoBehaviour, so deactivating or
/// destroying its GameObject stops whatever effect is in progress part-way through.
/// </summary>
public class BattleEffectCtrl : MonoBehaviour
{
	public const string BEAST_CUTIN_ROOT = "Battle/BattleSkill/Beast/";

	public const string CUTIN_RESOURCE_ROOT = "Battle/Cutin/";

	public const string COMMON_RESOURCE_ROOT = "Battle/Common/";

	public const string SKILL_RESOURCE_ROOT = "Prefab/Guild/Effect/Skill/";

	/// <summary>
	/// startEffectImpl turns CameraRoot and DataRoot on for the length of an effect, and
	/// reset3DStatus turns them off. DataRoot is also the parent of the instantiated 3D skill
	/// effect, and InvokeHeartReadyImpl toggles it around the dragon preparation cut-in.
	/// </summary>
	public GameObject CameraRoot;

	public GameObject DataRoot;

	/// <summary>
	/// Plays the root UI states (escape, return, BP count-up, dragon prepare). phase2Impl and
	/// InvokeHeartReadyImpl enable it before calling Play.
	/// </summary>
	public Animator RootAnimator;

	/// <summary>
	/// Indexed by display slot 0 to 4. effect2DPhase1 calls BlinkCtrl.Reborn on the entry for a
	/// heal target whose value is negative.
	/// </summary>
	[SerializeField]
	private GameObject[] Players;

	/// <summary>
	/// Anchor objects for the player side, one per display slot. buffEffectPosition reads them to
	/// place 2D skill and buff effects.
	/// </summary>
	[SerializeField]
	private GameObject[] PlayerEfGenes;

	[SerializeField]
	private GameObject[] PlayerGaugeEfGenes;

	/// <summary>
	/// Anchor objects for the enemy side, indexed like PlayerEfGenes. buffEffectPosition picks from
	/// this array when isEnemy is true.
	/// </summary>
	[SerializeField]
	private GameObject[] EnemyEfGenes;

	[SerializeField]
	private GameObject[] EnemyGaugeEfGenes;

	/// <summary>
	/// Anchors used when the target count is odd. Entry i holds the i-th target in list order. The
	/// inner-fire layouts always use entries 1 and 2 of this array.
	/// </summary>
	[SerializeField]
	private GameObject[] oddEnemyPositions;

	/// <summary>
	/// Anchors used when the target count is even. With the matching damageXPosEven, this array is
	/// the reason an even count never uses more than four slots in the tables here.
	/// </summary>
	[SerializeField]
	private GameObject[] evenEnemyPositions;

	/// <summary>
	/// Hidden enemy figures are re-parented here by hideTargetEnemies, so an appear method must
	/// re-parent each figure onto a position anchor before it shows up.
	/// </summary>
	[SerializeField]
	private Transform enemyShelter;

	/// <summary>
	/// 3D enemy figures. In normal play they are indexed by the enemy display number taken from the
	/// damage target key. In all-front and test modes they are indexed by target order. Each figure
	/// must have a RotateControl/Chara child with a renderer and an Animator, and phase2Impl also
	/// needs a DamageEmitter child.
	/// </summary>
	[SerializeField]
	private GameObject[] stgEnemies;

	[SerializeField]
	private GameObject ScrollView;

	/// <summary>
	/// Parent for cut-ins, the skill name, damage labels and BP light particles. Unlike the skill
	/// and buff roots below, startEffectImpl does not clear its children.
	/// </summary>
	[SerializeField]
	private GameObject _13UIEffectRoot;

	/// <summary>
	/// startEffectImpl destroys every child of this root and of the buff root at the start of each
	/// effect, so 2D effects left over from an interrupted turn never pile up.
	/// </summary>
	[SerializeField]
	private GameObject _13UISkillEffectRoot;

	[SerializeField]
	private GameObject _13UIBuffEffectRoot;

	[SerializeField]
	private GameObject BPEffect;

	[SerializeField]
	private GameObject VSEffect;

	/// <summary>
	/// Holds the delays, wait times and bezier points that pace every phase. Fixed literals in the
	/// methods cover only the few timings not stored here.
	/// </summary>
	public SkillEffectTimingSetting _SkillEffectTimingSetting = new SkillEffectTimingSetting();

	[SerializeField]
	private GameObject SkillNamePrefab;

	[SerializeField]
	private GameObject DamagePlayerSkillPrefab;

	[SerializeField]
	private GameObject DamagePlayerSkillSmallPrefab;

	[SerializeField]
	private GameObject _2DEffectMaskPrefab;

	/// <summary>
	/// A public static flag that phase2Impl sets true and then polls. Nothing in this class sets it
	/// false, so the 3D skill animation only moves on once other code clears it.
	/// </summary>
	public static bool SkillEffectWaiting = false;

	/// <summary>
	/// When true, setComboCutinFace waits three extra frames after the face textures load, before
	/// the cut-in Animator is enabled.
	/// </summary>
	[Header("カットイン時に顔画像ロードから3フレ待つかどうか")]
	[SerializeField]
	public bool WaitCutinFaceLoad = true;

	/// <summary>
	/// Opens the window in which Skip3DEffect acts. phase2Impl sets it after the 3D effect becomes
	/// visible and clears it when the hits and the UI delay are done.
	/// </summary>
	private bool enable3DSkillEffectSKip = false;

	/// <summary>
	/// Each running enumerator is stored so that startEffectImpl can stop it before a new effect
	/// starts. The 3D one is also stopped by Skip3DEffect. showBuffEffect and effect2DPhase3 reset
	/// their own fields when they finish normally.
	/// </summary>
	private IEnumerator _3DEffectEnumerator;

	private IEnumerator _2DEffectEnumerator;

	private IEnumerator buffEffectEnumerator;

	private IEnumerator buffEffectImplEnumerator;

	private string[] enemyNames = new string[6] { "03", "01", "02", "03", "04", "05" };

	/// <summary>
	/// getComboCountAnimationName checks these patterns, longest first, against the end of the
	/// combo count written as digits.
	/// </summary>
	private Regex reg4 = new Regex("999$");

	private Regex reg3 = new Regex("99$");

	private Regex reg2 = new Regex("9$");

	/// <summary>
	/// There is one row per target count, and phase2Impl reads row enemyCount-1. A false entry is
	/// skipped with no wait, so only the number of true entries in a row matters, and row k holds
	/// exactly k+1 of them. A count of zero never reaches this table, and any count above five
	/// would fall outside it.
	/// </summary>
	private bool[][] hitEffectActiveIndexes = new bool[5][]
	{
		new bool[5] { true, false, false, false, false },
		new bool[5] { true, false, false, true, false },
		new bool[5] { true, false, true, false, true },
		new bool[5] { true, true, true, true, false },
		new bool[5] { true, true, true, true, true }
	};

	/// <summary>
	/// Horizontal slots for the small damage labels, taken by hit order.
	/// getNguiPositionFrom3DPosition subtracts 360, so for an odd count the second hit gets 480 -
	/// 360 = 120.
	/// </summary>
	private int[] damageXPosOdd = new int[5] { 360, 480, 240, 600, 120 };

	private int[] damageXPosEven = new int[4] { 288, 432, 144, 576 };

	/// <summary>
	/// The current skill name label. showSkillName sets it after a delay, and hideSkillName,
	/// Skip3DEffect and startEffectImpl clear it.
	/// </summary>
	private GameObject skillName;

	private GameObject _2DEffectMask;

	/// <summary>
	/// Handshake between startEffectImpl and phase2Impl. The outer coroutine sets it true and polls
	/// it every frame, and it is cleared when phase2Impl finishes or when Skip3DEffect stops it.
	/// </summary>
	private bool Wait3DEffectEnumerator = false;

	/// <summary>
	/// Teardown for the 3D skill effect instantiated by phase2Impl. reset3DStatus runs it once and
	/// then clears it, so the same object is never destroyed twice.
	/// </summary>
	private Action cameraReset;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ShowBPandVSEffect()
	{
		BPEffect.SetActive(true);
		VSEffect.SetActive(true);
	}

	/// <summary>
	/// onlyVSHide leaves the BP effect on screen. The heart cut-ins use this so that only the VS
	/// effect is hidden while they play.
	/// </summary>
	public void HidesBPandVSEffect(bool onlyVSHide = false)
	{
		if (!onlyVSHide)
		{
			BPEffect.SetActive(false);
		}
		VSEffect.SetActive(false);
	}

	/// <summary>
	/// Loads the leader card images of the enemy front users into the figures, in list order and
	/// one at a time, at 256x256. In all-front mode nothing is loaded here, because
	/// appearTargetEnemiesForAllFront loads the textures for each effect.
	/// </summary>
	public IEnumerator BeforeInit()
	{
		if (!GuildDataManager.Instance.IsAllFront())
		{
			int no = 0;
			foreach (GuildUser gu in GuildDataManager.Instance.EnemyFrontGuildUsers)
			{
				// The figure index is the position in EnemyFrontGuildUsers, so that list must not
				// hold more entries than stgEnemies has figures.
				yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.Stand512, stgEnemies[no].transform.Find("RotateControl/Chara").renderer.material, 256, 256));
				no++;
			}
		}
	}

	/// <summary>
	/// Fills figures 0 to 4 with the image of the card found by id 5, one after another, at
	/// 512x512.
	/// </summary>
	public IEnumerator BeforeInitForTutorial()
	{
		int no = 0;
		while (no < 5)
		{
			Card c = Card.Find(5);
			yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(c, CARD_PING_TYPE.Stand512, stgEnemies[no].transform.Find("RotateControl/Chara").renderer.material, 512, 512));
			no++;
		}
	}

	/// <summary>
	/// Does nothing outside the window opened by phase2Impl. Inside it, the method stops the 3D
	/// coroutine, drops the skill name, and clears Wait3DEffectEnumerator so startEffectImpl moves
	/// on at once. The 3D effect object stays in place until reset3DStatus runs cameraReset.
	/// </summary>
	public void Skip3DEffect()
	{
		if (enable3DSkillEffectSKip)
		{
			enable3DSkillEffectSKip = false;
			if (_3DEffectEnumerator != null)
			{
				StopCoroutine(_3DEffectEnumerator);
				_3DEffectEnumerator = null;
			}
			if (skillName != null)
			{
				UnityEngine.Object.Destroy(skillName);
				skillName = null;
			}
			Wait3DEffectEnumerator = false;
		}
	}

	/// <summary>
	/// Returns the Coroutine so callers can yield on the whole sequence. cancelBlock is called once
	/// the phase that frees the UI is reached, which differs between the 3D, 2D and plain paths.
	/// </summary>
	public Coroutine startEffect(EffectParameter ep, Action cancelBlock)
	{
		return StartCoroutine(startEffectImpl(ep, cancelBlock));
	}

	/// <summary>
	/// Every phase runs in a fixed order: tear down the previous effect, pose the targets, play the
	/// combo cut-in, play the 3D, 2D or plain skill phase, show buffs, and reset. Each step relies
	/// on the fields cleared at the start, so the teardown has to come before anything new is
	/// instantiated.
	/// </summary>
	private IEnumerator startEffectImpl(EffectParameter ep, Action cancelBlock)
	{
		// Frees assets that are no longer referenced, including effect prefabs loaded by a
		// previous turn, before the new ones load.
		Resources.UnloadUnusedAssets();
		if (skillName != null)
		{
			UnityEngine.Object.Destroy(skillName);
			skillName = null;
		}
		if (_2DEffectMask != null)
		{
			UnityEngine.Object.Destroy(_2DEffectMask);
			_2DEffectMask = null;
		}
		// The four coroutines are stopped here rather than left to finish, because each would go
		// on touching skillName, the mask or the roots after the new effect takes them over.
		if (_3DEffectEnumerator != null)
		{
			StopCoroutine(_3DEffectEnumerator);
			_3DEffectEnumerator = null;
		}
		if (_2DEffectEnumerator != null)
		{
			StopCoroutine(_2DEffectEnumerator);
			_2DEffectEnumerator = null;
		}
		if (buffEffectEnumerator != null)
		{
			StopCoroutine(buffEffectEnumerator);
			buffEffectEnumerator = null;
		}
		if (buffEffectImplEnumerator != null)
		{
			StopCoroutine(buffEffectImplEnumerator);
			buffEffectImplEnumerator = null;
		}
		// DestroyImmediate removes the old 2D and buff effects within this frame instead of at the
		// end of it.
		foreach (Transform _2DEffect in _13UISkillEffectRoot.transform)
		{
			UnityEngine.Object.DestroyImmediate(_2DEffect.gameObject);
		}
		foreach (Transform buffEffect in _13UIBuffEffectRoot.transform)
		{
			UnityEngine.Object.DestroyImmediate(buffEffect.gameObject);
		}
		// Clears the figures and the 3D effect left by a previous turn before the roots are turned
		// back on for this one.
		reset3DStatus();
		CameraRoot.SetActive(true);
		DataRoot.SetActive(true);
		// Each pair holds an enemy display number as the key and a damage value as the value.
		// phase2Impl shows the value on the small damage labels.
		List<KeyValuePair<int, int>> damageTargetList = ep.DamageTargetList();
		if (damageTargetList.Count > 0)
		{
			// All-front mode loads textures per target and places figures by order. Test
			// parameters use their own card ids. In every other case the figures already carry
			// their textures and are indexed by display number.
			if (GuildDataManager.Instance.IsAllFront())
			{
				yield return StartCoroutine(appearTargetEnemiesForAllFront(damageTargetList));
			}
			else if (ep is EffectParameterForTest)
			{
				// For an inner-fire skill in test mode, figures 0 and 1 are shown at fixed spots
				// and the target list is not used.
				if (ep.GetSkill().SkillEffect != null && ep.GetSkill().SkillEffect.FireKindEnum == SkillEffect.FIRE_KIND.InternalFire)
				{
					appearTargetEnemiesForTestAndInnerFire(damageTargetList);
				}
				else
				{
					yield return StartCoroutine(appearTargetEnemiesForTest(((EffectParameterForTest)ep).GetTargetCount(), ((EffectParameterForTest)ep).GetTargetCardIds()));
				}
			}
			else
			{
				if (ep.GetSkill().SkillEffect != null && ep.GetSkill().SkillEffect.FireKindEnum == SkillEffect.FIRE_KIND.InternalFire)
				{
					// An inner-fire effect poses only the first damage target, next to the
					// betrayer's own figure.
					int targetDisplayNo = damageTargetList[0].Key;
					GuildUser betrayer = ep.GetBetrayer();
					apperTargetEnemiesForInnerFire(targetDisplayNo, betrayer);
				}
				else
				{
					appearTargetEnemies(damageTargetList);
				}
			}
		}
		HidesBPandVSEffect();
		// Shifts the scroll view by the negative of its local y, which brings its local y back to
		// zero before the effect plays.
		ScrollView.GetComponent<UIScrollView>().MoveRelative(new Vector3(0f, 0f - ScrollView.transform.localPosition.y, 0f));
		Skill skill = ep.GetSkill();
		// Heal skills have no combo cut-in. Every other kind waits for phase1 to finish before the
		// skill effect starts.
		if (skill.KindEnum != Skill.KIND.Heal)
		{
			yield return StartCoroutine(phase1(ep));
		}
		if (skill.IsEffect3d)
		{
			// The flag is set before the coroutine starts so that the loop below waits until
			// phase2Impl or Skip3DEffect clears it.
			Wait3DEffectEnumerator = true;
			_3DEffectEnumerator = phase2Impl(ep);
			StartCoroutine(_3DEffectEnumerator);
			while (Wait3DEffectEnumerator)
			{
				yield return null;
			}
			// Frees the UI once the 3D phase is over. With damage it runs when the BP light
			// reaches its end point. Without damage it runs 0.3 s after the delay.
			Action enableUI = delegate
			{
				ShowBPandVSEffect();
				cancelBlock();
				GuildDataManager.Instance.EnableUIUpdate = true;
			};
			// Only a damaging 3D skill shows the total damage and the BP light. The outer sequence
			// goes on after DelayBuffHealEffect, without waiting for the light to finish.
			if (ep.GetTotalDamage() > 0)
			{
				RootAnimator.Play("RootUIReturnWithoutCharaView");
				yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayShowDamageCount);
				showBP(ep, enableUI);
				yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayBuffHealEffect);
			}
			else
			{
				RootAnimator.Play("RootUIReturn");
				yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayBuffHealEffectForNoDamage);
				StartCoroutine(delayAction(0.3f, enableUI));
			}
		}
		else if (skill.IsEffect2d)
		{
			// A 2D skill frees the UI and the blocker straight away, then plays its effect under a
			// mask that showBuffEffect later ends.
			ShowBPandVSEffect();
			cancelBlock();
			_2DEffectMask = WhCommon.AddChild(ScrollView, _2DEffectMaskPrefab);
			if (ep is EffectParameterForTest)
			{
				_2DEffectEnumerator = effect2DPhase1ForTest((EffectParameterForTest)ep);
			}
			else
			{
				_2DEffectEnumerator = effect2DPhase1(ep);
			}
			yield return StartCoroutine(_2DEffectEnumerator);
			hideSkillName(_SkillEffectTimingSetting.DelayHideSkillNameFor2D);
			GuildDataManager.Instance.EnableUIUpdate = true;
		}
		else
		{
			// A skill with neither a 3D nor a 2D effect only waits half a second after the cut-in
			// before hiding the skill name.
			ShowBPandVSEffect();
			cancelBlock();
			yield return new WaitForSeconds(0.5f);
			hideSkillName();
			GuildDataManager.Instance.EnableUIUpdate = true;
		}
		// Buffs are shown after every branch, and the stored enumerator lets the next
		// startEffectImpl stop them part-way.
		buffEffectEnumerator = showBuffEffect(ep);
		yield return StartCoroutine(buffEffectEnumerator);
		// Runs a second time so that the figures and the 3D effect are hidden once the buffs are
		// done.
		reset3DStatus();
	}

	/// <summary>
	/// A mask is added only if the 2D branch did not already add one and there is something to
	/// show. For live data that means at least one buff target; debuffs alone never add a mask.
	/// </summary>
	private IEnumerator showBuffEffect(EffectParameter ep)
	{
		// Waits one frame before starting the buff phase.
		yield return null;
		if (ep is EffectParameterForTest)
		{
			if (_2DEffectMask == null && ((EffectParameterForTest)ep).ShowBuffAndDebuffEffect)
			{
				_2DEffectMask = WhCommon.AddChild(ScrollView, _2DEffectMaskPrefab);
			}
			buffEffectImplEnumerator = effect2DPhase3ForTest((EffectParameterForTest)ep);
		}
		else
		{
			if (_2DEffectMask == null && ep.BuffTargets().Count > 0)
			{
				_2DEffectMask = WhCommon.AddChild(ScrollView, _2DEffectMaskPrefab);
			}
			buffEffectImplEnumerator = effect2DPhase3(ep);
		}
		yield return StartCoroutine(buffEffectImplEnumerator);
		// The mask is given two seconds to play its End animation before it is destroyed.
		if (_2DEffectMask != null)
		{
			_2DEffectMask.GetComponent<Animator>().Play("End");
			UnityEngine.Object.Destroy(_2DEffectMask, 2f);
		}
		buffEffectEnumerator = null;
	}

	/// <summary>
	/// Hides all figures, runs any pending cameraReset exactly once, and turns off both 3D roots.
	/// startEffectImpl calls it both before and after an effect.
	/// </summary>
	private void reset3DStatus()
	{
		hideTargetEnemies();
		if (cameraReset != null)
		{
			cameraReset();
			cameraReset = null;
		}
		CameraRoot.SetActive(false);
		DataRoot.SetActive(false);
	}

	/// <summary>
	/// Shows the total damage, then starts two coroutines that run in parallel: one returns the
	/// character view after a delay, the other moves the BP light and finally calls enableUI.
	/// </summary>
	private void showBP(EffectParameter ep, Action enableUI)
	{
		GameObject damagePlayerSkill = NGUITools.AddChild(_13UIEffectRoot, DamagePlayerSkillPrefab);
		damagePlayerSkill.GetComponent<SpriteLabel>().text = ep.GetTotalDamage().ToString();
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 19);
		StartCoroutine(returnCharaView());
		StartCoroutine(showBPGainLight(enableUI));
	}

	private IEnumerator returnCharaView()
	{
		yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayReturnCharaView);
		RootAnimator.Play("RootUIReturnCharaView");
	}

	/// <summary>
	/// Spawns a particle at the height of the first bezier point, waits, then moves it along the
	/// three configured points. BPGainLightPoints must therefore hold at least three entries.
	/// </summary>
	private IEnumerator showBPGainLight(Action enableUI)
	{
		yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayShowBPGainLightEffect);
		GameObject particlePrefab = ResourceUtil.LoadPrefab("Battle/Common/Hit/ef_BPAdd00");
		GameObject particle = NGUITools.AddChild(_13UIEffectRoot, particlePrefab);
		particle.transform.SetLocalY(_SkillEffectTimingSetting.BPGainLightPoints[0].y);
		yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayMovingBPGainLightEffect);
		yield return StartCoroutine(GuildEffectManager.Instance.MoveAlongBezier(particle, new List<GuildEffectManager.Point>
		{
			new GuildEffectManager.Point
			{
				x = _SkillEffectTimingSetting.BPGainLightPoints[0].x,
				y = _SkillEffectTimingSetting.BPGainLightPoints[0].y
			},
			new GuildEffectManager.Point
			{
				x = _SkillEffectTimingSetting.BPGainLightPoints[1].x,
				y = _SkillEffectTimingSetting.BPGainLightPoints[1].y
			},
			new GuildEffectManager.Point
			{
				x = _SkillEffectTimingSetting.BPGainLightPoints[2].x,
				y = _SkillEffectTimingSetting.BPGainLightPoints[2].y
			}
		}, _SkillEffectTimingSetting.DurationMovingBPGainLightEffect));
		// enableUI runs only after the particle reaches the last point, so the UI stays blocked
		// for the full light animation.
		enableUI();
		RootAnimator.Play("RootUIBPPlayerCountUp");
		UnityEngine.Object.Destroy(particle);
		GameObject sonicPrefab = ResourceUtil.LoadPrefab("Battle/Common/Hit/ef_BPAdd01");
		GameObject sonic = NGUITools.AddChild(_13UIEffectRoot, sonicPrefab);
		// A second effect is placed at the last bezier point, where the particle that was just
		// destroyed ended up.
		sonic.transform.localPosition = new Vector3(_SkillEffectTimingSetting.BPGainLightPoints[2].x, _SkillEffectTimingSetting.BPGainLightPoints[2].y);
	}

	/// <summary>
	/// The parity of the target count chooses the anchor set, and list order chooses the slot. For
	/// example, three targets with keys 4, 0 and 2 place figure 4 on odd anchor 0, figure 0 on odd
	/// anchor 1 and figure 2 on odd anchor 2.
	/// </summary>
	private void appearTargetEnemies(List<KeyValuePair<int, int>> targets)
	{
		GameObject[] positions;
		if (targets.Count % 2 == 0)
		{
			positions = evenEnemyPositions;
		}
		else
		{
			positions = oddEnemyPositions;
		}
		int index = 0;
		foreach (KeyValuePair<int, int> pair in targets)
		{
			int no = pair.Key;
			// Both checks only log an error. The assignments below still run, so a key or index
			// past the array bounds throws there.
			if (no > 5)
			{
				Debug.LogError("ダメージターゲットに相手の後衛が入っている");
			}
			if (index > 5)
			{
				Debug.LogError("ダメージターゲットが前衛の数より多い");
			}
			// After re-parenting, the local transform is reset so that the figure sits exactly on
			// the anchor, whatever pose it had in the shelter.
			stgEnemies[no].transform.parent = positions[index].transform;
			stgEnemies[no].transform.localPosition = new Vector3(0f, 0f, 0f);
			stgEnemies[no].transform.localScale = new Vector3(1f, 1f, 1f);
			stgEnemies[no].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			stgEnemies[no].SetActive(true);
			stgEnemies[no].GetComponent<Animator>().enabled = true;
			stgEnemies[no].GetComponent<Animator>().Play("Idle");
			index++;
		}
	}

	/// <summary>
	/// The target goes on odd anchor 2 and the betrayer on odd anchor 1. The betrayer's display
	/// number indexes stgEnemies directly, so it must be a valid figure index.
	/// </summary>
	private void apperTargetEnemiesForInnerFire(int targetNo, GuildUser betrayer)
	{
		GameObject[] positions = oddEnemyPositions;
		int betrayerDisplayNo = GuildDataManager.Instance.DisplayNo(betrayer);
		stgEnemies[targetNo].transform.parent = positions[2].transform;
		stgEnemies[targetNo].transform.localPosition = new Vector3(0f, 0f, 0f);
		stgEnemies[targetNo].SetActive(true);
		stgEnemies[targetNo].GetComponent<Animator>().enabled = true;
		stgEnemies[targetNo].GetComponent<Animator>().Play("Idle");
		stgEnemies[betrayerDisplayNo].transform.parent = positions[1].transform;
		stgEnemies[betrayerDisplayNo].transform.localPosition = new Vector3(0f, 0f, 0f);
		stgEnemies[betrayerDisplayNo].SetActive(true);
		stgEnemies[betrayerDisplayNo].GetComponent<Animator>().enabled = true;
		stgEnemies[betrayerDisplayNo].GetComponent<Animator>().Play("Idle");
	}

	/// <summary>
	/// The loop index serves as both the figure index and the card index, so cardIds needs at least
	/// targetCount entries. Each texture is loaded at 512x512 before its figure is shown.
	/// </summary>
	private IEnumerator appearTargetEnemiesForTest(int targetCount, int[] cardIds)
	{
		GameObject[] positions;
		if (targetCount % 2 == 0)
		{
			positions = evenEnemyPositions;
		}
		else
		{
			positions = oddEnemyPositions;
		}
		int index = 0;
		int no = 0;
		while (no < targetCount)
		{
			Card card = Card.Find(cardIds[no]);
			yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Stand512, stgEnemies[no].transform.Find("RotateControl/Chara").renderer.material, 512, 512));
			stgEnemies[no].transform.parent = positions[index].transform;
			stgEnemies[no].transform.localPosition = new Vector3(0f, 0f, 0f);
			stgEnemies[no].SetActive(true);
			stgEnemies[no].GetComponent<Animator>().enabled = true;
			stgEnemies[no].GetComponent<Animator>().Play("Idle");
			index++;
			no++;
		}
	}

	private void appearTargetEnemiesForTestAndInnerFire(List<KeyValuePair<int, int>> targets)
	{
		GameObject[] positions = oddEnemyPositions;
		stgEnemies[0].transform.parent = positions[1].transform;
		stgEnemies[0].transform.localPosition = new Vector3(0f, 0f, 0f);
		stgEnemies[0].SetActive(true);
		stgEnemies[0].GetComponent<Animator>().enabled = true;
		stgEnemies[0].GetComponent<Animator>().Play("Idle");
		stgEnemies[1].transform.parent = positions[2].transform;
		stgEnemies[1].transform.localPosition = new Vector3(0f, 0f, 0f);
		stgEnemies[1].SetActive(true);
		stgEnemies[1].GetComponent<Animator>().enabled = true;
		stgEnemies[1].GetComponent<Animator>().Play("Idle");
	}

	/// <summary>
	/// Figures are used in target order rather than by display number, and each one gets the
	/// texture of the leader card of the enemy guild user with that display number. phase2Impl
	/// matches this by using the hit order as the figure index in all-front mode.
	/// </summary>
	private IEnumerator appearTargetEnemiesForAllFront(List<KeyValuePair<int, int>> targets)
	{
		GameObject[] positions;
		if (targets.Count % 2 == 0)
		{
			positions = evenEnemyPositions;
		}
		else
		{
			positions = oddEnemyPositions;
		}
		int index = 0;
		foreach (KeyValuePair<int, int> pair in targets)
		{
			int no = pair.Key;
			GuildUser gu = GuildDataManager.Instance.GuildBattle.Enemy.AsMatch().GuildUser(no);
			yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.Stand512, stgEnemies[index].transform.Find("RotateControl/Chara").renderer.material, 256, 256));
			stgEnemies[index].transform.parent = positions[index].transform;
			stgEnemies[index].transform.localPosition = new Vector3(0f, 0f, 0f);
			stgEnemies[index].transform.localScale = new Vector3(1f, 1f, 1f);
			stgEnemies[index].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			stgEnemies[index].SetActive(true);
			stgEnemies[index].GetComponent<Animator>().enabled = true;
			stgEnemies[index].GetComponent<Animator>().Play("Idle");
			index++;
		}
	}

	/// <summary>
	/// Every figure is parked under enemyShelter and deactivated, not just the ones that were
	/// shown.
	/// </summary>
	private void hideTargetEnemies()
	{
		GameObject[] array = stgEnemies;
		foreach (GameObject gameObject in array)
		{
			gameObject.transform.parent = enemyShelter;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Plays the combo cut-in and then waits for a time that depends on the number of cards and on
	/// the skill type. There are three cases: the chain cut-in for magic combos, the counting
	/// cut-in for combos of two to five cards, and the single cut-in otherwise.
	/// </summary>
	private IEnumerator phase1(EffectParameter ep)
	{
		GameObject parent = _13UIEffectRoot;
		int comboCount = ep.GetComboCount();
		// The number of previous combo cards is capped at 5, so larger combos reuse the five-card
		// layout. A count of 0 or 1 takes the single cut-in branch.
		int prevComboCardCount = ((ep.GetPrevComboCardIds().Count <= 5) ? ep.GetPrevComboCardIds().Count : 5);
		if (prevComboCardCount > 1)
		{
			// A magic combo shows the chain cut-in with only two faces and no counter, and it
			// plays two sounds 0.3 s apart.
			if (ep.IsMagic())
			{
				GameObject skillCutinPrefab2 = ResourceUtil.LoadPrefab("Battle/Cutin/Combo/CutinChain");
				GameObject skillCutin2 = NGUITools.AddChild(parent, skillCutinPrefab2);
				yield return StartCoroutine(setComboCutinFace(skillCutin2, ep.GetPrevComboCardIds(), isMagic: true));
				showSkillName(ep, 0.3f);
				skillCutin2.GetComponent<Animator>().enabled = true;
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 5);
				StartCoroutine(delayAction(0.3f, delegate
				{
					WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 6);
				}));
			}
			else
			{
				GameObject skillCutinPrefab = ResourceUtil.LoadPrefab(getCiComboPath(prevComboCardCount));
				GameObject skillCutin = NGUITools.AddChild(parent, skillCutinPrefab);
				Animation anim = skillCutin.transform.Find("Combo_Gion/Num").animation;
				UISprite num1_01 = skillCutin.transform.Find("Combo_Gion/Num/Num_1/Table/01").GetComponent<UISprite>();
				UISprite num1_02 = skillCutin.transform.Find("Combo_Gion/Num/Num_1/Table/02").GetComponent<UISprite>();
				UISprite num1_03 = skillCutin.transform.Find("Combo_Gion/Num/Num_1/Table/03").GetComponent<UISprite>();
				UISprite num1_04 = skillCutin.transform.Find("Combo_Gion/Num/Num_1/Table/04").GetComponent<UISprite>();
				UISprite[] num1Digits = new UISprite[4] { num1_01, num1_02, num1_03, num1_04 };
				UISprite num2_01 = skillCutin.transform.Find("Combo_Gion/Num/Num_2/Table/01").GetComponent<UISprite>();
				UISprite num2_02 = skillCutin.transform.Find("Combo_Gion/Num/Num_2/Table/02").GetComponent<UISprite>();
				UISprite num2_03 = skillCutin.transform.Find("Combo_Gion/Num/Num_2/Table/03").GetComponent<UISprite>();
				UISprite num2_04 = skillCutin.transform.Find("Combo_Gion/Num/Num_2/Table/04").GetComponent<UISprite>();
				UISprite[] num2Digits = new UISprite[4] { num2_01, num2_02, num2_03, num2_04 };
				// The counter starts at the combo count reached before these cards. For example, a
				// combo count of 7 with 3 previous cards starts at 4.
				int startComboCount = comboCount - prevComboCardCount;
				if (startComboCount == 0)
				{
					setComboNumSprites(num1Digits, string.Empty);
				}
				else
				{
					setComboNumSprites(num1Digits, startComboCount.ToString());
				}
				setComboNumSprites(num2Digits, string.Empty);
				yield return StartCoroutine(setComboCutinFace(skillCutin, ep.GetPrevComboCardIds(), isMagic: false));
				skillCutin.GetComponent<Animator>().enabled = true;
				// With a start of 4 and 3 cards the loop runs i = 4, 5, 6. It waits 0.128 s, then
				// 0.144 s, then 0.41 s, and the last step also shows the skill name. The two
				// numbers shown go 4/5, 5/6 and 6/7, and the last step plays the other sound.
				for (int i = startComboCount; i < startComboCount + prevComboCardCount; i++)
				{
					if (i == startComboCount)
					{
						yield return new WaitForSeconds(0.128f);
					}
					else if (i == startComboCount + prevComboCardCount - 1)
					{
						yield return new WaitForSeconds(0.41f);
						showSkillName(ep);
					}
					else
					{
						yield return new WaitForSeconds(0.144f);
					}
					// A value of zero is shown as blank digits rather than as a 0.
					if (i == 0)
					{
						setComboNumSprites(num1Digits, string.Empty);
					}
					else
					{
						setComboNumSprites(num1Digits, i.ToString());
					}
					setComboNumSprites(num2Digits, (i + 1).ToString());
					anim.Rewind();
					anim.Play(getComboCountAnimationName(i));
					if (i == startComboCount + prevComboCardCount - 1)
					{
						WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 6);
					}
					else
					{
						WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 5);
					}
				}
			}
		}
		else
		{
			GameObject skillCutinPrefab = ResourceUtil.LoadPrefab(getCiComboPath(1));
			GameObject skillCutin = NGUITools.AddChild(parent, skillCutinPrefab);
			yield return StartCoroutine(setComboCutinFace(skillCutin, ep.GetPrevComboCardIds(), isMagic: false));
			showSkillName(ep, 0f);
			skillCutin.GetComponent<Animator>().enabled = true;
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 6);
		}
		// The cut-in is held for this long before the skill effect phase starts.
		float waitSecs = getCiComboWaitSecs(prevComboCardCount, ep.IsMagic(), ep.GetSkill());
		yield return new WaitForSeconds(waitSecs);
	}

	/// <summary>
	/// The label is created only after the delay. Until then skillName is null, so a hideSkillName
	/// call made during the delay does nothing.
	/// </summary>
	private void showSkillName(EffectParameter ep, float addDelay = 0f)
	{
		StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayShowSkillName + addDelay, delegate
		{
			GameObject skillNamePrefab = ResourceUtil.LoadPrefab("Battle/Cutin/SkillName/SkillName");
			skillName = NGUITools.AddChild(_13UIEffectRoot, skillNamePrefab);
			skillName.transform.Find("Label").GetComponent<UILabel>().text = ep.GetSkill().Label;
		}));
	}

	/// <summary>
	/// The null check is repeated inside the delayed action, because Skip3DEffect or a new effect
	/// may clear skillName during the delay. The end animation gets 3 s before the object is
	/// destroyed, but the field is cleared at once.
	/// </summary>
	private void hideSkillName(float delayTime = 0f)
	{
		if (skillName != null)
		{
			StartCoroutine(delayAction(delayTime, delegate
			{
				if (skillName != null)
				{
					skillName.GetComponent<Animator>().Play("SkillAnimEnd");
					UnityEngine.Object.Destroy(skillName, 3f);
					skillName = null;
				}
			}));
		}
	}

	/// <summary>
	/// Starts every face load at once and waits for all of them. The first card always goes to the
	/// Player face. The layout decides where the others go: with four cards, ids 1, 2 and 3 go to
	/// Partner1, Partner3 and Partner2, and with five cards ids 1 to 4 go to Partner4, Partner1,
	/// Partner3 and Partner2. prevComboCardIds must not be empty.
	/// </summary>
	private IEnumerator setComboCutinFace(GameObject cutinEffect, List<int> prevComboCardIds, bool isMagic)
	{
		int comboCount = ((prevComboCardIds.Count <= 5) ? prevComboCardIds.Count : 5);
		List<Coroutine> coroutines = new List<Coroutine>();
		if (isMagic)
		{
			UITexture face = cutinEffect.transform.Find("Player/Face/Face").GetComponent<UITexture>();
			Card card = Card.Find(prevComboCardIds[0]);
			coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.SkillCutin, face.GetComponent<UITexture>())));
			if (comboCount > 1)
			{
				face = cutinEffect.transform.Find("Partner/Face/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[1]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.SkillCutin, face.GetComponent<UITexture>())));
			}
		}
		else
		{
			UITexture face = cutinEffect.transform.Find("Player/Face/Face").GetComponent<UITexture>();
			Card card = Card.Find(prevComboCardIds[0]);
			coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.SkillCutin, face.GetComponent<UITexture>())));
			if (comboCount == 2)
			{
				face = cutinEffect.transform.Find("Partner1/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[1]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
			}
			else if (comboCount == 3)
			{
				face = cutinEffect.transform.Find("Partner1/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[1]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
				face = cutinEffect.transform.Find("Partner2/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[2]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
			}
			else if (comboCount == 4)
			{
				face = cutinEffect.transform.Find("Partner1/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[1]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
				face = cutinEffect.transform.Find("Partner3/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[2]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
				face = cutinEffect.transform.Find("Partner2/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[3]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
			}
			else if (comboCount >= 5)
			{
				face = cutinEffect.transform.Find("Partner4/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[1]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
				face = cutinEffect.transform.Find("Partner1/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[2]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
				face = cutinEffect.transform.Find("Partner3/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[3]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
				face = cutinEffect.transform.Find("Partner2/Face").GetComponent<UITexture>();
				card = Card.Find(prevComboCardIds[4]);
				coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
			}
		}
		// The cut-in Animator is enabled only after this returns, so the cut-in never starts
		// before its faces are in place.
		yield return WhSingletonMonoBehaviour<AsyncManager>.Instance.StartWaitCoroutines(coroutines);
		if (WaitCutinFaceLoad)
		{
			yield return null;
			yield return null;
			yield return null;
		}
	}

	/// <summary>
	/// The digits are reversed so that sprite 0 gets the ones digit. For "123", sprites 0, 1 and 2
	/// get 3, 2 and 1, and sprite 3 gets the blank sprite. An empty string blanks all four, and
	/// digits past the fourth are dropped.
	/// </summary>
	private void setComboNumSprites(UISprite[] sprites, string num)
	{
		char[] digits = num.ToCharArray();
		Array.Reverse(digits);
		for (int i = 0; i < sprites.Length; i++)
		{
			if (i < digits.Length)
			{
				sprites[i].spriteName = getComboDigitSpriteName(digits[i]);
			}
			else
			{
				sprites[i].spriteName = "font_cutin_~";
			}
		}
	}

	/// <summary>
	/// The number of trailing nines picks the animation: 8 gives Num01, 19 gives Num02, 199 gives
	/// Num03 and 1999 gives Num04. The longest pattern is tested first, because "999" also matches
	/// the shorter ones.
	/// </summary>
	private string getComboCountAnimationName(int count)
	{
		string countString = count.ToString();
		if (reg4.IsMatch(countString))
		{
			return "Num04";
		}
		if (reg3.IsMatch(countString))
		{
			return "Num03";
		}
		if (reg2.IsMatch(countString))
		{
			return "Num02";
		}
		return "Num01";
	}

	/// <summary>
	/// Appends the digit character to the prefix, so '7' gives "font_cutin_7". The format string
	/// has no placeholders, so it is returned unchanged.
	/// </summary>
	private string getComboDigitSpriteName(char digit)
	{
		return string.Format("font_cutin_" + digit);
	}

	/// <summary>
	/// 3D and no-effect skills use the default waits and 2D skills use the For2D waits. A magic
	/// combo uses the chain wait, which is a fixed 2.208 s for 2D. Counts outside 1 to 5, and any
	/// other skill type, fall through to the default.
	/// </summary>
	private float getCiComboWaitSecs(int comboCount, bool isMagic, Skill skill)
	{
		if (skill.IsEffect3d || skill.IsNone)
		{
			if (comboCount == 1)
			{
				return _SkillEffectTimingSetting.ComboCutinWaitSecs1;
			}
			if (comboCount > 1)
			{
				if (isMagic)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecsForChain;
				}
				if (comboCount == 2)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs2;
				}
				if (comboCount == 3)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs3;
				}
				if (comboCount == 4)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs4;
				}
				if (comboCount == 5)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs5;
				}
			}
		}
		else if (skill.IsEffect2d)
		{
			if (comboCount == 1)
			{
				return _SkillEffectTimingSetting.ComboCutinWaitSecs1For2D;
			}
			if (comboCount > 1)
			{
				if (isMagic)
				{
					return 2.208f;
				}
				if (comboCount == 2)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs2For2D;
				}
				if (comboCount == 3)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs3For2D;
				}
				if (comboCount == 4)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs4For2D;
				}
				if (comboCount == 5)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs5For2D;
				}
			}
		}
		// phase1 can pass a count of 0 when there are no previous combo cards, and that always
		// ends up here with 1.3 s.
		Debug.Log("irregular combo count");
		return 1.3f;
	}

	/// <summary>
	/// Counts outside 1 to 5 log an error and fall back to the five-card prefab. phase1 only ever
	/// passes 1 or a capped count from 2 to 5.
	/// </summary>
	private string getCiComboPath(int comboCount)
	{
		switch (comboCount)
		{
		case 1:
			return "Battle/Cutin/Combo/CutinCombo1";
		case 2:
			return "Battle/Cutin/Combo/CutinCombo2";
		case 3:
			return "Battle/Cutin/Combo/CutinCombo3";
		case 4:
			return "Battle/Cutin/Combo/CutinCombo4";
		case 5:
			return "Battle/Cutin/Combo/CutinCombo5";
		default:
			Debug.LogError("コンボカットインのコンボカード数が不正です");
			return "Battle/Cutin/Combo/CutinCombo5";
		}
	}

	/// <summary>
	/// Maps a combo card count to a fixed duration in seconds, growing from 1.16 for one card to 2
	/// for five. Any other count logs an error and returns 2.
	/// </summary>
	private float getComboEffectSec(int comboCount)
	{
		switch (comboCount)
		{
		case 1:
			return 1.16f;
		case 2:
			return 1.25f;
		case 3:
			return 1.58f;
		case 4:
			return 1.75f;
		case 5:
			return 2f;
		default:
			Debug.LogError("コンボカットインのコンボカード数が不正です");
			return 2f;
		}
	}

	/// <summary>
	/// Starts phase2Impl without storing the enumerator in _3DEffectEnumerator, so neither
	/// Skip3DEffect nor startEffectImpl can stop a run started this way.
	/// </summary>
	private Coroutine phase2(EffectParameter ep)
	{
		return StartCoroutine(phase2Impl(ep));
	}

	/// <summary>
	/// Shows the 3D skill effect, waits until SkillEffectWaiting is cleared, then plays a hit
	/// reaction on each target with staggered delays. It ends by clearing Wait3DEffectEnumerator,
	/// which releases startEffectImpl.
	/// </summary>
	private IEnumerator phase2Impl(EffectParameter ep)
	{
		SkillEffectWaiting = true;
		RootAnimator.enabled = true;
		GameObject prefab = ep.GetSkillEffectPrefab();
		GameObject skillEffect = NGUITools.AddChild(DataRoot, prefab);
		// The effect is created inactive and turned on after DelayShow3DSkillEffect, so the root
		// UI escape animation plays first.
		skillEffect.SetActive(false);
		// The teardown is registered before any wait, so reset3DStatus can remove the effect even
		// if this coroutine is stopped early.
		cameraReset = delegate
		{
			UnityEngine.Object.Destroy(skillEffect);
		};
		RootAnimator.Play("RootUIEscape");
		yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayShow3DSkillEffect);
		// From here until the end of this method, Skip3DEffect can cut the effect short.
		enable3DSkillEffectSKip = true;
		skillEffect.SetActive(true);
		skillEffect.GetComponent<Animator>().enabled = true;
		skillEffect.GetComponent<Animator>().Play("SkillAnim");
		// Test parameters outside the tutorial play their own sound files. In every other case the
		// sound comes from the skill's sound id, part 1 here and part 2 on the first hit.
		if (ep is EffectParameterForTest && !WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{
			EffectParameterForTest ept = (EffectParameterForTest)ep;
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlaySE(ept.SE1_FILENAME, 1f);
		}
		else
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T3D, ep.GetSkill().GetSEId(), 1);
		}
		while (SkillEffectWaiting)
		{
			yield return null;
		}
		hideSkillName(_SkillEffectTimingSetting.DelayHideSkillName);
		// The prefab's SkillEffectSetting can override the hit delays, the hit animation family
		// and the UI delay, each on its own flag. The prefab must carry that component.
		float[] delayTimesShowSecondDamagedEffect = _SkillEffectTimingSetting.DelayTimesShowSecondDamagedEffect;
		SkillEffectSetting.DamagedEffect damagedEffect = _SkillEffectTimingSetting._GlobalDamagedEffect;
		float delayShowUI = _SkillEffectTimingSetting.DelayShowUI;
		SkillEffectSetting setting = skillEffect.GetComponent<SkillEffectSetting>();
		if (setting.UseCustomDelayTiemsShowSecondDamagedEffect)
		{
			delayTimesShowSecondDamagedEffect = setting.DelayTimesShowSecondDamagedEffect;
		}
		if (setting.UseCustomDamagedEffect)
		{
			damagedEffect = setting._DamagedEffect;
		}
		if (setting.UseDelayShowUI)
		{
			delayShowUI = setting._DelayShowUI;
		}
		// Hits go through the damage targets in list order, one hit per true entry in the table
		// row for this target count.
		int enemyCount = ep.GetTargetCount();
		if (enemyCount > 0)
		{
			List<KeyValuePair<int, int>> damageTargetList = ep.DamageTargetList();
			int count = 0;
			bool[] array = hitEffectActiveIndexes[enemyCount - 1];
			foreach (bool activeIndexes in array)
			{
				if (!activeIndexes)
				{
					continue;
				}
				if (count != 0)
				{
					// The first hit plays at once. Hit n waits
					// delayTimesShowSecondDamagedEffect[n-1], so that array needs at least
					// enemyCount-1 entries.
					yield return new WaitForSeconds(delayTimesShowSecondDamagedEffect[count - 1]);
				}
				// The enum name gets a random suffix from 1 to 3, because the integer Random.Range
				// excludes its upper bound.
				string DamageEffectName = damagedEffect.ToString() + UnityEngine.Random.Range(1, 4);
				KeyValuePair<int, int> pair = damageTargetList[count];
				int displayNo = pair.Key;
				// In all-front mode the figures were placed by order, so the hit order replaces
				// the display number as the figure index.
				if (GuildDataManager.Instance.IsAllFront())
				{
					displayNo = count;
				}
				stgEnemies[displayNo].GetComponent<Animator>().enabled = true;
				stgEnemies[displayNo].GetComponent<Animator>().Play(DamageEffectName);
				if (count == 0)
				{
					if (ep is EffectParameterForTest && !WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
					{
						EffectParameterForTest ept2 = (EffectParameterForTest)ep;
						WhSingletonMonoBehaviour<AudioManager>.Instance.PlaySE(ept2.SE2_FILENAME, 1f);
					}
					else
					{
						WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T3D, ep.GetSkill().GetSEId(), 2);
					}
				}
				// With several targets, each hit gets its own small damage label, placed in the
				// hit-order slot at the height of the figure's DamageEmitter. A single target
				// relies on the total shown later by showBP.
				if (enemyCount > 1)
				{
					GameObject damageEmitter = stgEnemies[displayNo].transform.Find("DamageEmitter").gameObject;
					GameObject damagePlayerSkillSmall = NGUITools.AddChild(_13UIEffectRoot, DamagePlayerSkillSmallPrefab);
					damagePlayerSkillSmall.transform.localPosition = getNguiPositionFrom3DPosition(damageEmitter, count, enemyCount % 2 == 0);
					damagePlayerSkillSmall.GetComponent<SpriteLabel>().text = pair.Value.ToString();
				}
				count++;
			}
		}
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 14);
		yield return new WaitForSeconds(delayShowUI);
		// Closes the skip window and releases the wait loop in startEffectImpl. Clearing
		// _3DEffectEnumerator stops a later startEffectImpl from calling StopCoroutine on a
		// coroutine that has already finished.
		enable3DSkillEffectSKip = false;
		_3DEffectEnumerator = null;
		Wait3DEffectEnumerator = false;
	}

	/// <summary>
	/// x comes from the fixed slot table and only y follows the 3D object. For example, a screen y
	/// of 900 on a 1920-pixel-high screen gives 900 * 1280 / 1920 - 640 = -40.
	/// </summary>
	private Vector3 getNguiPositionFrom3DPosition(GameObject obj, int no, bool isEven)
	{
		Vector3 worldTopos = CameraUtil.Get3DCamera().WorldToScreenPoint(obj.transform.position);
		float xPos = 0f;
		if (isEven)
		{
			xPos = damageXPosEven[no] - 360;
		}
		else
		{
			xPos = damageXPosOdd[no] - 360;
		}
		float yPos = worldTopos.y * (1280f / (float)Screen.height) - 640f;
		return new Vector3(xPos, yPos, 0f);
	}

	/// <summary>
	/// Waits the given seconds and then runs the action. The action is skipped if this coroutine is
	/// stopped first.
	/// </summary>
	private IEnumerator delayAction(float time, Action action)
	{
		yield return new WaitForSeconds(time);
		action();
	}

	/// <summary>
	/// Plays the 2D effect on heal targets, or on buff targets if there are no heal targets. It
	/// does nothing when there are no targets or no prefab. The prefab's SkillEffectSettingFor2D
	/// may replace the global delay that follows the effect.
	/// </summary>
	private IEnumerator effect2DPhase1(EffectParameter ep)
	{
		Skill skill = ep.GetSkill();
		Dictionary<GuildUser, int> targets = ep.HealTargets();
		if (targets.Count == 0)
		{
			targets = ep.BuffTargets();
		}
		if (targets.Count == 0)
		{
			yield break;
		}
		GameObject prefab = ep.GetSkillEffectPrefab();
		if (prefab == null)
		{
			yield break;
		}
		float delayBuffHealEffectFor2D = _SkillEffectTimingSetting._GlobalDelayBuffHealEffectFor2D;
		SkillEffectSettingFor2D skillEffectSettingFor2D = prefab.GetComponent<SkillEffectSettingFor2D>();
		if (skillEffectSettingFor2D != null && skillEffectSettingFor2D.UseCustomDelayBuffHealEffectFor2D)
		{
			delayBuffHealEffectFor2D = skillEffectSettingFor2D.DelayBuffHealEffectFor2D;
		}
		if (ep.GetSkill().ParticleKindEnum != Skill.PARTICLE_KIND.AllTarget2d)
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T2D, skill.GetSEId());
			foreach (KeyValuePair<GuildUser, int> pair in targets)
			{
				GameObject effect = NGUITools.AddChild(_13UISkillEffectRoot, prefab);
				bool isEnemy = GuildDataManager.Instance.GuildBattle.IsEnemy(pair.Key);
				int no = GuildDataManager.Instance.DisplayNo(pair.Key);
				// Display numbers outside 0 to 4 fall back to slot 0 rather than indexing past the
				// anchor arrays.
				if (no < 0 || no > 4)
				{
					no = 0;
				}
				// A heal whose value is negative calls Reborn on Players at the same slot number.
				if (skill.IsHeal && pair.Value < 0)
				{
					Players[no].GetComponent<BlinkCtrl>().Reborn();
				}
				// Each effect is destroyed after 2 s, independently of the delay this coroutine
				// waits.
				effect.transform.localPosition = buffEffectPosition(isEnemy, no);
				UnityEngine.Object.Destroy(effect, 2f);
			}
			yield return new WaitForSeconds(delayBuffHealEffectFor2D);
			yield break;
		}
		// An AllTarget2d skill plays one effect, at player slot 0, however many targets there are.
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T2D, skill.GetSEId());
		GameObject effect2 = NGUITools.AddChild(_13UISkillEffectRoot, prefab);
		bool isEnemy2 = false;
		int no2 = 0;
		effect2.transform.localPosition = buffEffectPosition(isEnemy2, no2);
		UnityEngine.Object.Destroy(effect2, 2f);
		yield return new WaitForSeconds(delayBuffHealEffectFor2D);
	}

	/// <summary>
	/// Works like effect2DPhase1, but the loop index stands in for the display number and every
	/// effect goes on the enemy side.
	/// </summary>
	private IEnumerator effect2DPhase1ForTest(EffectParameterForTest ep)
	{
		Skill skill = ep.GetSkill();
		Dictionary<GuildUser, int> targets = ep.HealTargets();
		if (targets.Count == 0)
		{
			targets = ep.BuffTargets();
		}
		if (targets.Count == 0)
		{
			yield break;
		}
		GameObject prefab = ep.GetSkillEffectPrefab();
		if (prefab == null)
		{
			yield break;
		}
		float delayBuffHealEffectFor2D = _SkillEffectTimingSetting._GlobalDelayBuffHealEffectFor2D;
		SkillEffectSettingFor2D skillEffectSettingFor2D = prefab.GetComponent<SkillEffectSettingFor2D>();
		if (skillEffectSettingFor2D != null && skillEffectSettingFor2D.UseCustomDelayBuffHealEffectFor2D)
		{
			delayBuffHealEffectFor2D = skillEffectSettingFor2D.DelayBuffHealEffectFor2D;
		}
		if (ep.GetSkill().ParticleKindEnum != Skill.PARTICLE_KIND.AllTarget2d)
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T2D, skill.GetSEId());
			for (int i = 0; i < targets.Count; i++)
			{
				GameObject effect = NGUITools.AddChild(_13UISkillEffectRoot, prefab);
				bool isEnemy = true;
				int num = i;
				if (num < 0 || num > 4)
				{
					num = 0;
				}
				effect.transform.localPosition = buffEffectPosition(isEnemy, num);
				UnityEngine.Object.Destroy(effect, 2f);
			}
			yield return new WaitForSeconds(delayBuffHealEffectFor2D);
			yield break;
		}
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T2D, skill.GetSEId());
		GameObject effect2 = NGUITools.AddChild(_13UISkillEffectRoot, prefab);
		bool isEnemy2 = false;
		int no = 0;
		effect2.transform.localPosition = buffEffectPosition(isEnemy2, no);
		UnityEngine.Object.Destroy(effect2, 2f);
		yield return new WaitForSeconds(delayBuffHealEffectFor2D);
	}

	/// <summary>
	/// Shows a badge on each buffed slot, then waits DelayDebuffEffect, then does the same for
	/// debuffs and waits 1.3 s. Each wait happens only if its dictionary has entries, and a slot
	/// outside 0 to 4 is skipped.
	/// </summary>
	private IEnumerator effect2DPhase3(EffectParameter ep)
	{
		Dictionary<GuildUser, List<int>> buffKindsDict = ep.BuffKinds();
		if (0 < buffKindsDict.Count)
		{
			foreach (KeyValuePair<GuildUser, List<int>> pair in buffKindsDict)
			{
				bool isEnemy = GuildDataManager.Instance.GuildBattle.IsEnemy(pair.Key);
				int no = GuildDataManager.Instance.DisplayNo(pair.Key);
				if (no >= 0 && 4 >= no)
				{
					GameObject prefab2 = getBuffEffectPrefab(isBuff: true, isEnemy, no);
					GameObject effect2 = NGUITools.AddChild(_13UIBuffEffectRoot, prefab2);
					effect2.transform.localPosition = buffEffectPosition(isEnemy, no);
					// The local y of _13UIEffectRoot is subtracted from the badge's y, because the
					// badge is parented to the buff root while the anchor position is used as it
					// is.
					effect2.transform.SetLocalY(effect2.transform.localPosition.y - _13UIEffectRoot.transform.localPosition.y);
					setBuffEffectItem(effect2, pair.Value);
					WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 2);
					UnityEngine.Object.Destroy(effect2, 2f);
				}
			}
			yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayDebuffEffect);
		}
		Dictionary<GuildUser, List<int>> debuffKindsDict = ep.DebuffKinds();
		if (0 < debuffKindsDict.Count)
		{
			foreach (KeyValuePair<GuildUser, List<int>> pair2 in debuffKindsDict)
			{
				bool isEnemy2 = GuildDataManager.Instance.GuildBattle.IsEnemy(pair2.Key);
				int no = GuildDataManager.Instance.DisplayNo(pair2.Key);
				if (no >= 0 && 4 >= no)
				{
					GameObject prefab = getBuffEffectPrefab(isBuff: false, isEnemy2, no);
					GameObject effect = NGUITools.AddChild(_13UIBuffEffectRoot, prefab);
					effect.transform.localPosition = buffEffectPosition(isEnemy2, no);
					effect.transform.SetLocalY(effect.transform.localPosition.y - _13UIEffectRoot.transform.localPosition.y);
					setBuffEffectItem(effect, pair2.Value);
					WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 3);
					UnityEngine.Object.Destroy(effect, 2f);
				}
			}
			yield return new WaitForSeconds(1.3f);
		}
		// Only a normal finish clears this field. When startEffectImpl stops the coroutine, it
		// clears the field itself.
		buffEffectImplEnumerator = null;
	}

	/// <summary>
	/// When the test flag is set, shows one buff badge on each of the five player slots and then
	/// one debuff badge on each of the five enemy slots, each with a single kind of value 1.
	/// Otherwise it only waits one frame.
	/// </summary>
	private IEnumerator effect2DPhase3ForTest(EffectParameterForTest ep)
	{
		if (ep.ShowBuffAndDebuffEffect)
		{
			GameObject prefab = null;
			int no = 0;
			while (no < 5)
			{
				prefab = getBuffEffectPrefab(isBuff: true, isEnemy: false, no);
				GameObject effect2 = NGUITools.AddChild(_13UIBuffEffectRoot, prefab);
				effect2.transform.localPosition = buffEffectPosition(isEnemy: false, no);
				List<int> values2 = new List<int> { 1 };
				setBuffEffectItem(effect2, values2);
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 2);
				UnityEngine.Object.Destroy(effect2, 2f);
				no++;
			}
			yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayDebuffEffect);
			no = 0;
			while (no < 5)
			{
				prefab = getBuffEffectPrefab(isBuff: false, isEnemy: true, no);
				GameObject effect = NGUITools.AddChild(_13UIBuffEffectRoot, prefab);
				effect.transform.localPosition = buffEffectPosition(isEnemy: true, no);
				List<int> values = new List<int> { 1 };
				setBuffEffectItem(effect, values);
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 3);
				UnityEngine.Object.Destroy(effect, 2f);
				no++;
			}
			yield return new WaitForSeconds(1.3f);
		}
		else
		{
			yield return null;
		}
	}

	/// <summary>
	/// Slot 0 gets the large prefab variant and every other slot the small one. The side and
	/// buff-or-debuff choice picks among four prefab families.
	/// </summary>
	private GameObject getBuffEffectPrefab(bool isBuff, bool isEnemy, int no)
	{
		string path;
		if (isBuff)
		{
			if (isEnemy)
			{
				if (no == 0)
				{
					path = "Battle/Common/Effect/EfUIEnemyBuff_L";
				}
				else
				{
					path = "Battle/Common/Effect/EfUIEnemyBuff_S";
				}
			}
			else if (no == 0)
			{
				path = "Battle/Common/Effect/EfUIPlayerBuff_L";
			}
			else
			{
				path = "Battle/Common/Effect/EfUIPlayerBuff_S";
			}
		}
		else if (isEnemy)
		{
			if (no == 0)
			{
				path = "Battle/Common/Effect/EfUIEnemyDebuff_L";
			}
			else
			{
				path = "Battle/Common/Effect/EfUIEnemyDebuff_S";
			}
		}
		else if (no == 0)
		{
			path = "Battle/Common/Effect/EfUIPlayerDebuff_L";
		}
		else
		{
			path = "Battle/Common/Effect/EfUIPlayerDebuff_S";
		}
		return ResourceUtil.LoadPrefab(path);
	}

	/// <summary>
	/// One to three kinds turn on that many icons, ordered by SortBy on the kind value itself, so
	/// the icon order does not depend on the input order. Exactly four kinds show one "all" sprite.
	/// Zero kinds, or more than four, turn nothing on.
	/// </summary>
	private void setBuffEffectItem(GameObject effect, List<int> infoList)
	{
		int buffKindsCount = infoList.Count;
		infoList = infoList.SortBy((int a) => a);
		if (buffKindsCount == 1)
		{
			effect.transform.Find("first_02").gameObject.SetActive(true);
			effect.transform.Find("first_02").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[0]);
		}
		else if (buffKindsCount == 2)
		{
			effect.transform.Find("second_01").gameObject.SetActive(true);
			effect.transform.Find("second_01").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[0]);
			effect.transform.Find("second_02").gameObject.SetActive(true);
			effect.transform.Find("second_02").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[1]);
		}
		else if (buffKindsCount == 3)
		{
			effect.transform.Find("third_01").gameObject.SetActive(true);
			effect.transform.Find("third_01").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[0]);
			effect.transform.Find("third_02").gameObject.SetActive(true);
			effect.transform.Find("third_02").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[1]);
			effect.transform.Find("third_03").gameObject.SetActive(true);
			effect.transform.Find("third_03").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[2]);
		}
		else if (buffKindsCount == 4)
		{
			effect.transform.Find("first_01").gameObject.SetActive(true);
			effect.transform.Find("first_01").GetComponent<UISprite>().spriteName = "text_all";
		}
	}

	/// <summary>
	/// Only the single values 1, 2, 4 and 8 have sprites. Any other value, including a combination
	/// of these, gives an empty sprite name.
	/// </summary>
	private string buffKind2SpriteName(int buffKind)
	{
		switch (buffKind)
		{
		case 1:
			return "text_aa";
		case 2:
			return "text_ad";
		case 4:
			return "text_ma";
		case 8:
			return "text_md";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// A negative slot is logged and clamped to 0. There is no upper clamp, so callers keep the
	/// slot at 4 or below themselves.
	/// </summary>
	private Vector3 buffEffectPosition(bool isEnemy, int no)
	{
		if (no < 0)
		{
			Debug.Log("noの値が不正です" + no);
			no = 0;
		}
		GameObject playerGenes;
		if (isEnemy)
		{
			playerGenes = EnemyEfGenes[no];
		}
		else
		{
			playerGenes = PlayerEfGenes[no];
		}
		return TransformUtil.PositionFromOrigin(playerGenes);
	}

	/// <summary>
	/// Searches depth-first, checking each child's name before descending into that child. It
	/// returns the first transform named Target1, or null.
	/// </summary>
	private Transform searchTarget(Transform tf)
	{
		foreach (Transform ct in tf)
		{
			if (ct.name.Equals("Target1"))
			{
				return ct;
			}
			Transform t = searchTarget(ct);
			if (t != null)
			{
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the Coroutine so callers can yield until the preparation cut-in ends.
	/// </summary>
	public Coroutine InvokeHeartReady(int heartId, bool isTest = false, Action onEnd = null)
	{
		return StartCoroutine(InvokeHeartReadyImpl(heartId, isTest, onEnd));
	}

	/// <summary>
	/// Blocks input and UI updates, asks the server to act on the heart unless isTest is set, and
	/// then plays the dragon preparation cut-in. The cut-in runs for a fixed 4 s, then the close
	/// animation gets 0.5 s.
	/// </summary>
	public IEnumerator InvokeHeartReadyImpl(int heartId, bool isTest = false, Action onEnd = null)
	{
		GuildDataManager.Instance.EnableUIUpdate = false;
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		ScrollView.GetComponent<UIScrollView>().MoveRelative(new Vector3(0f, 0f - ScrollView.transform.localPosition.y, 0f));
		HidesBPandVSEffect(onlyVSHide: true);
		if (!isTest)
		{
			Coroutine<Data> coroutine = GuildBattlesApi.ActionHeart(heartId);
			yield return coroutine.Wait;
			// When the response carries errors, the method unblocks and stops without playing
			// anything or calling onEnd.
			if (coroutine.Value["_errors"] != null)
			{
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
				GuildDataManager.Instance.EnableUIUpdate = true;
				yield break;
			}
		}
		RootAnimator.enabled = true;
		RootAnimator.Play("RootUIDragonPrepareOpen");
		// Enemy figures from any earlier effect are hidden before DataRoot is shown again for the
		// cut-in.
		hideTargetEnemies();
		DataRoot.SetActive(true);
		GameObject DragonPreparePrefab = ResourceUtil.LoadPrefab("Battle/Cutin/Dragon/DragonPrepare");
		GameObject DragonPrepare = NGUITools.AddChild(base.gameObject, DragonPreparePrefab);
		StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayPlayDragonReadySE, delegate
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 7);
		}));
		yield return new WaitForSeconds(4f);
		RootAnimator.Play("RootUIDragonPrepareClose");
		yield return new WaitForSeconds(0.5f);
		ShowBPandVSEffect();
		DataRoot.SetActive(false);
		UnityEngine.Object.Destroy(DragonPrepare);
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		GuildDataManager.Instance.EnableUIUpdate = true;
		onEnd?.Invoke();
	}

	/// <summary>
	/// Starts the invocation cut-in without returning the Coroutine, so callers learn that it has
	/// ended only through onEnd.
	/// </summary>
	public void HeartEffect(Heart heart, int beastId, int level, bool isEnemy = false, Action onEnd = null)
	{
		StartCoroutine(heartEffectImpl(heart, beastId, level, isEnemy, onEnd));
	}

	/// <summary>
	/// Blocks input, downloads the beast's cut-in texture, builds the player or enemy cut-in, and
	/// waits for the length of the chosen clip. It then restores the UI and calls onEnd.
	/// </summary>
	public IEnumerator heartEffectImpl(Heart heart, int beastId, int level, bool isEnemy = false, Action onEnd = null)
	{
		GuildDataManager.Instance.EnableUIUpdate = false;
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		ScrollView.GetComponent<UIScrollView>().MoveRelative(new Vector3(0f, 0f - ScrollView.transform.localPosition.y, 0f));
		HidesBPandVSEffect(onlyVSHide: true);
		Beast beast = Beast.Find(beastId);
		// The download finishes before the prefab is created, so the later LoadTexture call can
		// fill the dragon texture without waiting.
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DownloadTexture(beast, BEAST_PING_TYPE.Cutin));
		GameObject prefab;
		if (isEnemy)
		{
			prefab = ResourceUtil.LoadPrefab("Battle/Cutin/Dragon/DragonInvokeEnemy");
		}
		else
		{
			prefab = ResourceUtil.LoadPrefab("Battle/Cutin/Dragon/DragonInvokePlayer");
		}
		GameObject dragonEffect = WhCommon.AddChild(ScrollView, prefab);
		// The prefab's own scale is copied onto the instance, replacing whatever scale adding the
		// child left on it.
		dragonEffect.transform.localScale = prefab.transform.localScale;
		string heartName = heart.Label;
		// Each of the first four characters of the heart label goes into its own label. Substring
		// throws ArgumentOutOfRangeException if the label is shorter than four characters.
		dragonEffect.transform.Find("SkillName/1").GetComponent<UILabel>().text = heartName.Substring(0, 1);
		dragonEffect.transform.Find("SkillName/2").GetComponent<UILabel>().text = heartName.Substring(1, 1);
		dragonEffect.transform.Find("SkillName/3").GetComponent<UILabel>().text = heartName.Substring(2, 1);
		dragonEffect.transform.Find("SkillName/4").GetComponent<UILabel>().text = heartName.Substring(3, 1);
		dragonEffect.transform.Find("SkillName/LV").GetComponent<UILabel>().text = $"Lv.{level}";
		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(beast, BEAST_PING_TYPE.Cutin, dragonEffect.transform.Find("Dragon/Texture").GetComponent<UITexture>()));
		// Evolution steps 1 to 3 each schedule their own sound with their own delay. Any other
		// step plays none.
		if (beast.EvolStep == 1)
		{
			StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayPlayDragonSezeSSE, delegate
			{
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 9);
			}));
		}
		else if (beast.EvolStep == 2)
		{
			StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayPlayDragonSezeMSE, delegate
			{
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 10);
			}));
		}
		else if (beast.EvolStep == 3)
		{
			StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayPlayDragonSezeLSE, delegate
			{
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 11);
			}));
		}
		// A heart with ReactionSecs of zero uses the instant clip and any other value uses the
		// period clip. Either way the wait matches the clip's length, so the cut-in is destroyed
		// only after its clip has played.
		if (heart.ReactionSecs == 0)
		{
			if (isEnemy)
			{
				dragonEffect.GetComponent<Animation>().Play("DragonInvokeInstantEne");
				yield return new WaitForSeconds(dragonEffect.GetComponent<Animation>().GetClip("DragonInvokeInstantEne").length);
			}
			else
			{
				dragonEffect.GetComponent<Animation>().Play("DragonInvokeInstant");
				yield return new WaitForSeconds(dragonEffect.GetComponent<Animation>().GetClip("DragonInvokeInstant").length);
			}
		}
		else if (isEnemy)
		{
			dragonEffect.GetComponent<Animation>().Play("DragonInvokePeriodEne");
			yield return new WaitForSeconds(dragonEffect.GetComponent<Animation>().GetClip("DragonInvokePeriodEne").length);
		}
		else
		{
			dragonEffect.GetComponent<Animation>().Play("DragonInvokePeriod");
			yield return new WaitForSeconds(dragonEffect.GetComponent<Animation>().GetClip("DragonInvokePeriod").length);
		}
		UnityEngine.Object.Destroy(dragonEffect);
		ShowBPandVSEffect();
		GuildDataManager.Instance.EnableUIUpdate = true;
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		onEnd?.Invoke();
	}

	/// <summary>
	/// Shows a particle at y 240, then after one second moves it along a three-point curve chosen
	/// by the limit break skill's kind, over 0.375 s. A kind outside the three pairs leaves the
	/// particle in place until it is destroyed.
	/// </summary>
	private IEnumerator lbLightEffect(EffectParameter ep)
	{
		yield return new WaitForSeconds(0.5f);
		GameObject particlePrefab = ResourceUtil.LoadPrefab("Battle/Common/Hit/ef_BPAdd00");
		GameObject particle = NGUITools.AddChild(_13UIEffectRoot, particlePrefab);
		particle.transform.SetLocalY(240f);
		yield return new WaitForSeconds(1f);
		Skill skill = ep.GetLimitBreakSkill();
		if (skill.KindEnum == Skill.KIND.Assault || skill.KindEnum == Skill.KIND.Yell)
		{
			yield return StartCoroutine(GuildEffectManager.Instance.MoveAlongBezier(particle, new List<GuildEffectManager.Point>
			{
				new GuildEffectManager.Point
				{
					y = 200f
				},
				new GuildEffectManager.Point
				{
					x = 200f,
					y = -100f
				},
				new GuildEffectManager.Point
				{
					y = -200f
				}
			}, 0.375f));
		}
		else if (skill.KindEnum == Skill.KIND.Magic || skill.KindEnum == Skill.KIND.Backup)
		{
			yield return StartCoroutine(GuildEffectManager.Instance.MoveAlongBezier(particle, new List<GuildEffectManager.Point>
			{
				new GuildEffectManager.Point
				{
					y = 200f
				},
				new GuildEffectManager.Point
				{
					y = -100f
				},
				new GuildEffectManager.Point
				{
					x = -200f,
					y = -200f
				}
			}, 0.375f));
		}
		else if (skill.KindEnum == Skill.KIND.Heal || skill.KindEnum == Skill.KIND.Shoot)
		{
			yield return StartCoroutine(GuildEffectManager.Instance.MoveAlongBezier(particle, new List<GuildEffectManager.Point>
			{
				new GuildEffectManager.Point
				{
					y = 200f
				},
				new GuildEffectManager.Point
				{
					y = -100f
				},
				new GuildEffectManager.Point
				{
					x = 200f,
					y = -200f
				}
			}, 0.375f));
		}
		UnityEngine.Object.Destroy(particle);
	}
}
