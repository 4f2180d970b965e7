/*
 * Plays the battle presentation for the guild battle king event: skill cut-ins with an animated
 * combo counter, 3D skill effects, damage numbers, heal and buff icons, the heart and dragon
 * summon, and the hero special. For a skill, startEffect runs startEffectImpl, which clears
 * leftovers and runs phase1 for the cut-in. For 3D skills it then runs phase2Impl and polls until
 * that coroutine or Skip3DEffect releases it, then shows damage through showBP and ends with the
 * buff and heal icons. The enumerator fields let a new effect or a skip stop coroutines still
 * running, and the cameraReset closure carries cleanup from phase2Impl to reset3DStatus. The heart
 * and special flows call server APIs, show the BlockManager block, and turn off
 * GuildDataManager.EnableUIUpdate until they finish or fail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class BattleEffectCtrlForGuildBattleEventKing : MonoBehaviour
{
	// ビースト・カットイン演出用リソースパスルート
	public const string BEAST_CUTIN_ROOT = "Battle/BattleSkill/Beast/";
	// カットイン演出用のリソースルート
	public const string CUTIN_RESOURCE_ROOT = "Battle/Cutin/";
	// 共通の演出に使用するのリソースルート
	public const string COMMON_RESOURCE_ROOT = "Battle/Common/";
	// 各スキルに固有の演出に使用するリソースルート
	public const string SKILL_RESOURCE_ROOT = "Prefab/Guild/Effect/Skill/";

	/// <summary>
	/// Every delay in the cut-in, 3D, damage and buff timing is read from this object, so retiming
	/// happens here rather than in code.
	/// </summary>
	public SkillEffectTimingSetting _SkillEffectTimingSetting = new SkillEffectTimingSetting();

	public GameObject CameraRoot;
	public GameObject CameraControl;
	public GameObject DataRoot;
	public Animator RootAnimator;

	[SerializeField]
	private GuildBattleEventKingPage _GuildBattleEventKingPage;

	[SerializeField]
	private PlayerInfoCtrlForGuildBattleEventKing _PlayerInfoCtrlForGuildBattleEventKing;

	[SerializeField]
	private ActionButtonsCtrlForGuildBattleEventKing _ActionButtonsCtrlForGuildBattleEventKing;

	[SerializeField]
	private GameObject KingDragon;

	[SerializeField]
	private GameObject Barrier;

	[SerializeField]
	private GameObject Kcliff;

	[SerializeField]
	private GameObject ScrollView;

	/// <summary>
	/// Parent for cut-ins, the skill name, damage numbers and the hero bonus effect; it is not
	/// cleared between effects, so objects created here remove themselves or are destroyed by
	/// reference.
	/// </summary>
	[SerializeField]
	private GameObject _13UIEffectRoot;

	/// <summary>
	/// Holds 2D skill particles; startEffectImpl destroys every child before each new effect.
	/// </summary>
	[SerializeField]
	private GameObject _13UISkillEffectRoot;

	/// <summary>
	/// Holds heal and buff icons; startEffectImpl also empties it before each new effect.
	/// </summary>
	[SerializeField]
	private GameObject _13UIBuffEffectRoot;

	[SerializeField]
	private GameObject BPEffect;

	[SerializeField]
	private GameObject VSEffect;

	[SerializeField]
	private GameObject DragonInvokePeriodKouryuu1Prefab;

	[SerializeField]
	private GameObject EfExplosionKouryuu1Prefab;

	/// <summary>
	/// invokeSpecialImpl subtracts this from the HeroInvokeInstant clip length; e.g. a 2.5 s clip
	/// and 0.5 starts the skill effect after 2.0 s.
	/// </summary>
	[SerializeField]
	[Header("英雄召喚の2D演出の終わりからどれだけ早くスキル演出を再生するか")]
	private float HowMuchFasterFromEndOfHeroEffect;

	[SerializeField]
	private GameObject HeroInvokePlayerPrefab;

	[SerializeField]
	private GameObject SkillNamePrefab;

	[SerializeField]
	private GameObject DamagePlayerSkillPrefab;

	[SerializeField]
	private GameObject DamagePlayerSkillSmallPrefab;

	[SerializeField]
	private GameObject _2DEffectMaskPrefab;

	/// <summary>
	/// When true, setComboCutinFace waits three extra frames after the face textures load, before
	/// the cut-in animator is enabled.
	/// </summary>
	[SerializeField, Header("カットイン時に顔画像ロードから3フレ待つかどうか")]
	public bool WaitCutinFaceLoad = true;

	private string[] enemyNames = new string[] { "03", "01", "02", "03", "04", "05" };
	/// <summary>
	/// Used by getComboCountAnimationName to pick an animation from the trailing nines of a count.
	/// </summary>
	private Regex reg4 = new Regex("999$");
	private Regex reg3 = new Regex("99$");
	private Regex reg2 = new Regex("9$");

	/// <summary>
	/// Becomes true only after phase2Impl has waited DelayShow3DSkillEffect and turns false when it
	/// ends or is skipped; while false, Skip3DEffect does nothing.
	/// </summary>
	private bool enable3DSkillEffectSKip = false;
	/// <summary>
	/// Holds the running phase2Impl so Skip3DEffect and the next startEffectImpl can stop it.
	/// </summary>
	private IEnumerator _3DEffectEnumerator;
	private IEnumerator _2DEffectEnumerator;
	private IEnumerator buffEffectEnumerator;
	/// <summary>
	/// Inner effect2DPhase3 run, kept apart from buffEffectEnumerator so stopping the outer wrapper
	/// also stops this coroutine it started.
	/// </summary>
	private IEnumerator buffEffectImplEnumerator;
	private GameObject skillName;
	private GameObject _2DEffectMask;
	private KingDragonInfoCtrl _kingDragonInfoCtrl;
	private PlayerInfoCtrlForGuildBattleEventKing _playerInfoCtrlForGuildBattleEventKing;
	/// <summary>
	/// startEffectImpl polls this every frame after starting phase2Impl; only the end of phase2Impl
	/// or Skip3DEffect clears it.
	/// </summary>
	private bool Wait3DEffectEnumerator = false;
	/// <summary>
	/// Set by phase2Impl once it has played the dragon damage or break motion; if the effect is
	/// skipped first it stays false, and startEffectImpl plays the motion instead.
	/// </summary>
	private bool isPlayDamageMotion = false;
	/// <summary>
	/// Set by phase2Impl to destroy its skill effect and, for heals, restore dragon and barrier
	/// heights; reset3DStatus runs it once and clears it, so it still runs after a skip.
	/// </summary>
	private Action cameraReset;

	public float WaitTime;

	private bool[][] hitEffectActiveIndexes = new bool[][] {
		new bool[] { true, false, false, false, false },
		new bool[] { true, false, false, true, false },
		new bool[] { true, false, true, false, true },
		new bool[] { true, true, true, true, false },
		new bool[] { true, true, true, true, true }
	};

	/// <summary>
	/// Forwards to the static flag on BattleEffectCtrl, so the state is shared across both
	/// controllers; phase2Impl sets it true and waits for it to become false, and nothing in this
	/// class sets it false.
	/// </summary>
	public static bool SkillEffectWaiting {
		get { return BattleEffectCtrl.SkillEffectWaiting; }
		set { BattleEffectCtrl.SkillEffectWaiting = value; }
	}

	/// <summary>
	/// Skips a 3D skill effect only inside the window opened by phase2Impl. The flag is cleared
	/// first so repeated calls are no-ops, the skill name is destroyed at once, and clearing
	/// Wait3DEffectEnumerator lets startEffectImpl continue to the damage display.
	/// </summary>
	public void Skip3DEffect(GameObject DisplayBlock)
	{
		if (enable3DSkillEffectSKip == false) {
			return;
		}

		enable3DSkillEffectSKip = false;

		if (_3DEffectEnumerator != null) {
			StopCoroutine(_3DEffectEnumerator);
			_3DEffectEnumerator = null;
		}

		if (skillName != null) {
			Destroy(skillName);
			skillName = null;
		}

		Wait3DEffectEnumerator = false;
	}

	/// <summary>
	/// Callers can yield on the returned Coroutine. cancelBlock is invoked when the UI may return;
	/// isSpecial shortens that wait to 1 s and leaves EnableUIUpdate unchanged.
	/// </summary>
	public Coroutine startEffect(EffectParameter ep, Action cancelBlock, bool unloadUnsedAssets = true, bool isSpecial = false)
	{
		return StartCoroutine(startEffectImpl(ep, cancelBlock, unloadUnsedAssets,isSpecial));
	}

	/// <summary>
	/// Lazily found with FindObjectOfType and cached; while no instance exists, or the cached one
	/// was destroyed, Unity's null check makes each access search the scene again.
	/// </summary>
	private KingDragonInfoCtrl KingDragonInfoCtrl {
		get {
			if (_kingDragonInfoCtrl == null) {
				_kingDragonInfoCtrl = FindObjectOfType<KingDragonInfoCtrl>();
			}
			return _kingDragonInfoCtrl;
		}
	}

	/// <summary>
	/// This cached lookup is separate from the serialized _PlayerInfoCtrlForGuildBattleEventKing
	/// field, which this property never reads.
	/// </summary>
	private PlayerInfoCtrlForGuildBattleEventKing PlayerInfoCtrlForGuildBattleEventKing {
		get {
			if (_playerInfoCtrlForGuildBattleEventKing == null) {
				_playerInfoCtrlForGuildBattleEventKing = FindObjectOfType<PlayerInfoCtrlForGuildBattleEventKing>();
			}
			return _playerInfoCtrlForGuildBattleEventKing;
		}
	}

	private IEnumerator startEffectImpl(EffectParameter ep, Action cancelBlock, bool unloadUnsedAssets = true,bool isSpecial = false)
	{
		// The returned AsyncOperation is not awaited, so unloading continues alongside the effect.
		if (unloadUnsedAssets) {
			Resources.UnloadUnusedAssets();
		}

		// Tears down everything a previous effect may still be running or showing, so two
		// overlapping calls do not animate the same UI at once.
		if (skillName != null) {
			Destroy(skillName);
			skillName = null;
		}

		if (_2DEffectMask != null) {
			Destroy(_2DEffectMask);
			_2DEffectMask = null;
		}

		if (_3DEffectEnumerator != null) {
			StopCoroutine(_3DEffectEnumerator);
			_3DEffectEnumerator = null;
		}

		if (_2DEffectEnumerator != null) {
			StopCoroutine(_2DEffectEnumerator);
			_2DEffectEnumerator = null;
		}

		if (buffEffectEnumerator != null) {
			StopCoroutine(buffEffectEnumerator);
			buffEffectEnumerator = null;
		}

		if (buffEffectImplEnumerator != null) {
			StopCoroutine(buffEffectImplEnumerator);
			buffEffectImplEnumerator = null;
		}

		// DestroyImmediate removes leftover particles and icons within this frame, before phase1
		// adds new children.
		foreach (Transform _2DEffect in _13UISkillEffectRoot.transform) {
			DestroyImmediate(_2DEffect.gameObject);
		}

		foreach (Transform buffEffect in _13UIBuffEffectRoot.transform) {
			DestroyImmediate(buffEffect.gameObject);
		}

		// Runs any pending cameraReset from an interrupted 3D effect and turns the dragon camera
		// control back on.
		reset3DStatus();

		CameraRoot.SetActive(true);
		DataRoot.SetActive(true);
		_GuildBattleEventKingPage.ResetScrollPosition();

		Skill skill = ep.GetSkill();

		// The cut-in always finishes, including its getCiComboWaitSecs wait, before the skill body
		// starts.
		yield return StartCoroutine(phase1(ep));

		if (skill.IsEffect3d) {
			Wait3DEffectEnumerator = true;
			isPlayDamageMotion = false;
			_3DEffectEnumerator = phase2Impl(ep);
			StartCoroutine(_3DEffectEnumerator);

			while (Wait3DEffectEnumerator) {
				yield return null;
			}

			// Fallback for a skip before phase2Impl reached its damage motion, so a non-heal skill
			// always shows a hit or break.
			if (!ep.GetSkill().IsHeal && !isPlayDamageMotion) {

				if (ep.GetLog().IsGetBroken) {
					KingDragonInfoCtrl.PlayBreakMotion();
					KingDragonInfoCtrl.Play2DBreakEffect();
				} else {
					KingDragonInfoCtrl.PlayDamageMotion();
				}
			
			}
            // Normal effects re-enable buttons after 2 s; the special path uses 1 s and only calls
            // cancelBlock, leaving EnableUIUpdate to the special flow.
            float waitTimeToEnableUI = 2.0f;
            Action enableUI;
            if (isSpecial)
            {
                waitTimeToEnableUI = 1.0f;
                enableUI = () => { cancelBlock(); };
            }
            else {
                enableUI = () => { cancelBlock(); GuildDataManager.Instance.EnableUIUpdate = true; };
            }
			
			// With damage, the damage number appears and the HP and barrier refresh, while
			// enableUI fires from showBPGainLight after waitTimeToEnableUI. Without damage, player
			// info syncs and enableUI fires 0.3 s later.
			if (ep.GetTotalDamage() > 0)
            {

                RootAnimator.Play("RootUIReturnWithoutCharaView");

				yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayShowDamageCount);
				showBP(ep, enableUI, waitTimeToEnableUI);
				KingDragonInfoCtrl.UpdateHpAndBarrier();

				yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayBuffHealEffect);
			}
			else {
				RootAnimator.Play("RootUIReturn");

				yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayBuffHealEffectForNoDamage);
				PlayerInfoCtrlForGuildBattleEventKing.SyncUpdate();
				StartCoroutine(delayAction(0.3f, enableUI));
            }
		}
		else if (skill.IsEffect2d) {
			// そのままキャンセル
			cancelBlock();
			// スキル演出で適用させるので、演出終了タイミングでステータス更新を反映させる
			PlayerInfoCtrlForGuildBattleEventKing.SyncUpdate();

			hideSkillName(_SkillEffectTimingSetting.DelayHideSkillNameFor2D);
			// 再度ボタンを押せるように
			GuildDataManager.Instance.EnableUIUpdate = true;
		}

		// Second reset: destroys the 3D skill effect object through cameraReset once the damage
		// display has started.
		reset3DStatus();

		// Stored so the next startEffect can stop the buff display if it is still running.
		buffEffectEnumerator = showBuffEffect(ep);
		yield return StartCoroutine(buffEffectEnumerator);
	}

	/// <summary>
	/// Wraps effect2DPhase3 and records both enumerators, so either level can be stopped from
	/// startEffectImpl.
	/// </summary>
	private IEnumerator showBuffEffect(EffectParameter ep)
	{
		// バフ演出
		buffEffectImplEnumerator = effect2DPhase3(ep);
		yield return StartCoroutine(buffEffectImplEnumerator);
	}

	private void reset3DStatus()
	{
		hideTargetEnemies();
		if (cameraReset != null) {
			cameraReset();
			cameraReset = null;
		}

		// カメラコントローラーを有効化
		KingDragonInfoCtrl.CameraControlOn();

	}

	/// <summary>
	/// The local BPEffect hides the serialized field of the same name; the damage number goes under
	/// _13UIEffectRoot, and enableUI is scheduled here rather than waited on by the caller.
	/// </summary>
	private void showBP(EffectParameter ep, Action enableUI, float waitTime = 2.0f)
	{
		GameObject BPEffect = NGUITools.AddChild(_13UIEffectRoot, DamagePlayerSkillPrefab);
		BPEffect.GetComponent<SpriteLabel>().text = ep.GetTotalDamage().ToString();
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 19);
		StartCoroutine(returnCharaView());
		StartCoroutine(showBPGainLight(enableUI, waitTime));
	}

	/// <summary>
	/// Brings the character view back DelayReturnCharaView seconds after the damage number appears.
	/// </summary>
	private IEnumerator returnCharaView()
	{
		yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayReturnCharaView);
		RootAnimator.Play("RootUIReturnCharaView");
	}

	/// <summary>
	/// Runs enableUI after waitTime seconds; this is where cancelBlock finally fires on the damage
	/// path.
	/// </summary>
	private IEnumerator showBPGainLight(Action enableUI, float waitTime = 2.0f)
	{
		yield return new WaitForSeconds(waitTime);
		// ボタン再表示
		enableUI();
	}

	private void appearTargetEnemies(List<KeyValuePair<int, int>> targets)
	{
	}

	private IEnumerator appearTargetEnemiesForTest(int targetCount, int[] cardIds)
	{
		yield return null;
	}

	private void hideTargetEnemies()
	{
	}

	/// <summary>
	/// Plays the cut-in before a skill: a two-face chain for magic, a stepping combo counter for 2
	/// to 5 cards, or the single-card cut-in.
	/// </summary>
	private IEnumerator phase1(EffectParameter ep) {
		
		GameObject parent = _13UIEffectRoot;

		int comboCount = ep.GetComboCount();
		// Caps the faces shown at 5; e.g. 7 previous combo cards gives 5.
		int cutinComboCount = ep.GetPrevComboCardIds().Count <= 5 ? ep.GetPrevComboCardIds().Count: 5;

		if (cutinComboCount > 1) {
			
			// The chain cut-in shows at most two faces; the skill name appears 0.3 s later than
			// usual, and SE 6 follows SE 5 by 0.3 s.
			if (ep.IsMagic()) {
				GameObject skillCutinPrefab = ResourceUtil.LoadPrefab(CUTIN_RESOURCE_ROOT + "Combo/CutinChain");
				GameObject skillCutin = NGUITools.AddChild(parent, skillCutinPrefab);
				yield return StartCoroutine(setComboCutinFace(skillCutin, ep.GetPrevComboCardIds(), true));
				showSkillName(ep, 0.3f);
				Animator animator = skillCutin.GetComponent<Animator>();
				animator.enabled = true;

				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 5);

				StartCoroutine(delayAction(0.3f, () => {
					WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 6);
				}));

			}
			else {
				GameObject skillCutinPrefab = ResourceUtil.LoadPrefab(getCiComboPath(cutinComboCount));
				GameObject skillCutin = NGUITools.AddChild(parent, skillCutinPrefab);

				// コンボ数のナンバー親要素
				Animation anim = skillCutin.transform.Find("Combo_Gion/Num").GetComponent<Animation>();

				// コンボ数の一つ目の桁
				UISprite num1_01 = skillCutin.transform.Find("Combo_Gion/Num/Num_1/Table/01").GetComponent<UISprite>();
				UISprite num1_02 = skillCutin.transform.Find("Combo_Gion/Num/Num_1/Table/02").GetComponent<UISprite>();
				UISprite num1_03 = skillCutin.transform.Find("Combo_Gion/Num/Num_1/Table/03").GetComponent<UISprite>();
				UISprite num1_04 = skillCutin.transform.Find("Combo_Gion/Num/Num_1/Table/04").GetComponent<UISprite>();
				UISprite[] num1Digits = { num1_01, num1_02, num1_03, num1_04 };

				// コンボ数の二つ目の桁
				UISprite num2_01 = skillCutin.transform.Find("Combo_Gion/Num/Num_2/Table/01").GetComponent<UISprite>();
				UISprite num2_02 = skillCutin.transform.Find("Combo_Gion/Num/Num_2/Table/02").GetComponent<UISprite>();
				UISprite num2_03 = skillCutin.transform.Find("Combo_Gion/Num/Num_2/Table/03").GetComponent<UISprite>();
				UISprite num2_04 = skillCutin.transform.Find("Combo_Gion/Num/Num_2/Table/04").GetComponent<UISprite>();
				UISprite[] num2Digits = { num2_01, num2_02, num2_03, num2_04 };

				// The counter starts at the combo before these cut-in cards; e.g. comboCount 12
				// with 5 cards starts at 7 and steps 7→8 up to 11→12.
				int startComboCount = comboCount - cutinComboCount;

				// A starting count of 0 shows blank slots instead of the digit 0.
				if (startComboCount == 0) {
					// ゴリ押しで初期化
					setComboNumSprites(num1Digits, string.Empty);
				}
				else {
					// ゴリ押しで初期化
					setComboNumSprites(num1Digits, startComboCount.ToString());
				}
				// ゴリ押しで初期化
				setComboNumSprites(num2Digits, string.Empty);

				yield return StartCoroutine(setComboCutinFace(skillCutin, ep.GetPrevComboCardIds(), false));
				// カットインの再生開始
				Animator animator = skillCutin.GetComponent<Animator>();
				animator.enabled = true;

				// Continuing comboCount 12: i runs 7 to 11, waiting 0.128 s before the first step,
				// 0.144 s before the middle steps, and 0.41 s before the last, which also shows
				// the skill name. Each step shows i in the first counter and i+1 in the second.
				for (int i = startComboCount; i < startComboCount + cutinComboCount; ++i) {
					if (i == startComboCount) {
						yield return new WaitForSeconds(0.128f);
					}
					else if (i == startComboCount + cutinComboCount - 1) {
						yield return new WaitForSeconds(0.41f);
						showSkillName(ep, 0.0f);
					}
					else {
						yield return new WaitForSeconds(0.144f);
					}

					if (i == 0) {
						setComboNumSprites(num1Digits, string.Empty);
					}
					else {
						setComboNumSprites(num1Digits, i.ToString());
					}

					setComboNumSprites(num2Digits, (i + 1).ToString());
					anim.Rewind();
					anim.Play(getComboCountAnimationName(i));

					// The final step plays SE 6 and the earlier steps SE 5.
					if (i == startComboCount + cutinComboCount - 1) {
						WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 6);
					}
					else {
						WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 5);
					}
				}
			}
		}
		else {
			// 通常プレハブの表示
			GameObject skillCutinPrefab = ResourceUtil.LoadPrefab(getCiComboPath(1));
			GameObject skillCutin = NGUITools.AddChild(parent, skillCutinPrefab);
			
			yield return StartCoroutine(setComboCutinFace(skillCutin, ep.GetPrevComboCardIds(), false));
			showSkillName(ep, 0.0f);

			// カットインの再生開始
			Animator animator = skillCutin.GetComponent<Animator>();
			animator.enabled = true;

			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 6);
		}
		
		// Keeps phase1 running until the cut-in has played out, with the length chosen by card
		// count, magic and skill kind.
		float waitSecs = getCiComboWaitSecs(cutinComboCount, ep.IsMagic(), ep.GetSkill());
		// 待機
		yield return new WaitForSeconds(waitSecs);
	}

	/// <summary>
	/// The name object is created after DelayShowSkillName plus addDelay and stored in skillName,
	/// which Skip3DEffect, hideSkillName and startEffectImpl later clear.
	/// </summary>
	private void showSkillName(EffectParameter ep, float addDelay = 0)
	{

		StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayShowSkillName + addDelay,() => {
			GameObject SkillNamePrefab = ResourceUtil.LoadPrefab(CUTIN_RESOURCE_ROOT + "SkillName/SkillName");
			skillName = NGUITools.AddChild(_13UIEffectRoot, SkillNamePrefab);
			skillName.transform.Find("Label").GetComponent<UILabel>().text = ep.GetSkill().Label;
		}));
	}

	/// <summary>
	/// The null check is repeated inside the delay because Skip3DEffect or a new effect may destroy
	/// and clear skillName in the meantime; the end animation gets 3 s before the object is
	/// destroyed.
	/// </summary>
	private void hideSkillName(float delayTime = 0)
	{
		if (skillName != null) {
			StartCoroutine(delayAction(delayTime, () => {
				if (skillName != null) {
					skillName.GetComponent<Animator>().Play("SkillAnimEnd");
					Destroy(skillName, 3.0f);
					skillName = null;
				}
			}));
		}
	}

	/// <summary>
	/// Loads card face textures into the cut-in and waits for every load. prevComboCardIds[0] is
	/// read unconditionally, so the list must hold at least one id.
	/// </summary>
	private IEnumerator setComboCutinFace(GameObject cutinEffect, List<int> prevComboCardIds, bool isMagic) {
		int comboCount = prevComboCardIds.Count <= 5 ? prevComboCardIds.Count : 5;
		List<Coroutine> coroutines = new List<Coroutine>();

		//コンボ連鎖の場合
		if(isMagic) {
            UITexture face = cutinEffect.transform.Find("Player/Face/Face").GetComponent<UITexture>();
			Card card = Card.Find(prevComboCardIds[0]);

            coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.SkillCutin, face.GetComponent<UITexture>())));

            // The chain cut-in shows only the first two cards, both using the SkillCutin image
            // type.
            if (comboCount > 1) {
                face = cutinEffect.transform.Find("Partner/Face/Face").GetComponent<UITexture>();
                card = Card.Find(prevComboCardIds[1]);

                coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.SkillCutin, face.GetComponent<UITexture>())));
            }
        }
		//コンボ連鎖ではない場合
		else {
            UITexture face = cutinEffect.transform.Find("Player/Face/Face").GetComponent<UITexture>();
			Card card = Card.Find(prevComboCardIds[0]);

            coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.SkillCutin, face.GetComponent<UITexture>())));

            // Partner slots use the Upper image type. With 4 cards, cards 2 to 4 go to Partner1,
            // Partner3 and Partner2; with 5, cards 2 to 5 go to Partner4, Partner1, Partner3 and
            // Partner2.
            if (comboCount == 2) {
                face = cutinEffect.transform.Find("Partner1/Face").GetComponent<UITexture>();
                card = Card.Find(prevComboCardIds[1]);

                coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
            }
			else if (comboCount == 3) {
                face = cutinEffect.transform.Find("Partner1/Face").GetComponent<UITexture>();
                card = Card.Find(prevComboCardIds[1]);

                coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));

                face = cutinEffect.transform.Find("Partner2/Face").GetComponent<UITexture>();
                card = Card.Find(prevComboCardIds[2]);

                coroutines.Add(StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Upper, face.GetComponent<UITexture>())));
            }
			else if (comboCount == 4) {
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
			else if (comboCount >= 5) {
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
		
		// アセットの読み込み完了を待つ
		yield return WhSingletonMonoBehaviour<AsyncManager>.Instance.StartWaitCoroutines(coroutines);

		// 顔画像適用の瞬間に遅延を入れる
		if (WaitCutinFaceLoad)
		{
			yield return null;
			yield return null;
			yield return null;
		}
	}

	/// <summary>
	/// Reverses the digits so slot 0 holds the ones digit; e.g. "123" puts 3, 2, 1 in slots 0 to 2
	/// and "font_cutin_~" in slot 3. An empty string fills every slot with "~", and digits beyond
	/// the slot count are dropped.
	/// </summary>
	private void setComboNumSprites(UISprite[] sprites, string num)
	{
		char[] charArr = num.ToCharArray();
		// 配列反転
		Array.Reverse(charArr);

		for (int i = 0; i < sprites.Length; ++i) {
			// コンボ数を桁だしした数が配列要素数より小さかったら
			if (i < charArr.Length) {
				sprites[i].spriteName = getComboDigitSpriteName(charArr[i]);
			}
			else {
				sprites[i].spriteName = "font_cutin_~";
			}
		}
	}

	/// <summary>
	/// The longest suffix is tested first because "999" also ends in "9": 1999 gives Num04, 199
	/// gives Num03, 19 gives Num02 and 12 gives Num01.
	/// </summary>
	private string getComboCountAnimationName(int count)
	{
		string countStr = count.ToString();

		if (reg4.IsMatch(countStr)) {
			return "Num04";
		}

		if (reg3.IsMatch(countStr)) {
			return "Num03";
		}

		if (reg2.IsMatch(countStr)) {
			return "Num02";
		}

		return "Num01";
	}

	/// <summary>
	/// E.g. '7' gives "font_cutin_7"; the format string has no placeholders, so only the
	/// concatenation matters.
	/// </summary>
	private string getComboDigitSpriteName(char digit)
	{
		return string.Format("font_cutin_" + digit);
	}

	/// <summary>
	/// 3D and None skills use the ComboCutinWaitSecs values and 2D skills the For2D ones, with a
	/// fixed 2.208 s for a 2D chain. The magic check applies only above one card, so a single-card
	/// magic cut-in uses the one-card value. Any other count or skill kind logs and falls back to
	/// 1.30 s.
	/// </summary>
	private float getCiComboWaitSecs(int comboCount, bool isMagic, Skill skill)
	{
		if (skill.IsEffect3d || skill.IsNone)
		{
			if (comboCount == 1)
			{
				return _SkillEffectTimingSetting.ComboCutinWaitSecs1;
			}
			else if (comboCount > 1)
			{
				if (isMagic)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecsForChain;
				}
				else if (comboCount == 2)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs2;
				}
				else if (comboCount == 3)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs3;
				}
				else if (comboCount == 4)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs4;
				}
				else if (comboCount == 5)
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
			else if (comboCount > 1)
			{
				if (isMagic)
				{
					return 2.208f;
				}
				else if (comboCount == 2)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs2For2D;
				}
				else if (comboCount == 3)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs3For2D;
				}
				else if (comboCount == 4)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs4For2D;
				}
				else if (comboCount == 5)
				{
					return _SkillEffectTimingSetting.ComboCutinWaitSecs5For2D;
				}
			}
		}

        Debug.Log("irregular combo count");

		return 1.30f;
	}

	/// <summary>
	/// Selects the combo cut-in prefab for 1 to 5 cards; any other count logs an error and uses the
	/// five-card prefab.
	/// </summary>
	private string getCiComboPath(int comboCount)
	{
		switch (comboCount) {
			case 1:
				return CUTIN_RESOURCE_ROOT + "Combo/CutinCombo1";
			case 2:
				return CUTIN_RESOURCE_ROOT + "Combo/CutinCombo2";
			case 3:
				return CUTIN_RESOURCE_ROOT + "Combo/CutinCombo3";
			case 4:
				return CUTIN_RESOURCE_ROOT + "Combo/CutinCombo4";
			case 5:
				return CUTIN_RESOURCE_ROOT + "Combo/CutinCombo5";
			default:
				Debug.LogError("コンボカットインのコンボカード数が不正です");
				return CUTIN_RESOURCE_ROOT + "Combo/CutinCombo5";
		}
	}

	/// <summary>
	/// Fixed cut-in lengths per card count; counts outside 1 to 5 log an error and use 2.0 s.
	/// </summary>
	private float getComboEffectSec(int comboCount)
	{
		switch (comboCount) {
			case 1:
				return 1.16f;
			case 2:
				return 1.25f;
			case 3:
				return 1.58f;
			case 4:
				return 1.75f;
			case 5:
				return 2.0f;
			default:
				Debug.LogError("コンボカットインのコンボカード数が不正です");
				return 2.0f;
		}
	}

	private Coroutine phase2(EffectParameter ep)
	{
		return StartCoroutine(phase2Impl(ep));
	}

	/// <summary>
	/// Plays the 3D skill effect, then releases startEffectImpl by clearing Wait3DEffectEnumerator
	/// at the end.
	/// </summary>
	private IEnumerator phase2Impl(EffectParameter ep)
	{
		// Raised before the effect starts; the effect waits below until this shared flag is
		// lowered outside this class.
		SkillEffectWaiting = true;
		RootAnimator.enabled = true;

		// Created inactive so nothing plays during DelayShow3DSkillEffect.
		GameObject prefab = ep.GetSkillEffectPrefab();
		GameObject skillEffect = NGUITools.AddChild(DataRoot, prefab);
		skillEffect.SetActive(false);

		// Saved heights let cameraReset restore the dragon and barrier after a heal moved them to
		// y=100000.
		float prevKingDragonY = KingDragon.transform.localPosition.y;
		float prevBarrierY = Barrier.transform.localPosition.y;

		cameraReset = () => {
			Destroy(skillEffect);
			if (ep.GetSkill().IsHeal) {
				KingDragon.transform.SetLocalY(prevKingDragonY);
				Barrier.transform.SetLocalY(prevBarrierY);
			}
		};

		RootAnimator.Play("RootUIEscape");
		// Heal effects move the dragon and barrier far out of view, here to y=100000, for the
		// duration of the effect.
		if (ep.GetSkill().IsHeal) {
			KingDragon.transform.SetLocalY(100000);
			Barrier.transform.SetLocalY(100000);
		}

		yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayShow3DSkillEffect);

		// 演出再生開始後、演出飛ばし可能
		enable3DSkillEffectSKip = true;

		// カメラコントローラーを無効化
		KingDragonInfoCtrl.CameraControlOff();
		
		skillEffect.SetActive(true);

		Animator animator = skillEffect.GetComponent<Animator>();
		animator.enabled = true;

		animator.Play("SkillAnim");
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T3D, ep.GetSkill().GetSEId(), 1);

		while (SkillEffectWaiting) {
			yield return null;
		}

		// Hit reaction for non-heal skills; isPlayDamageMotion stops startEffectImpl from playing
		// it a second time.
		if (!ep.GetSkill().IsHeal) {

			if (ep.GetLog().IsGetBroken) {
				KingDragonInfoCtrl.PlayBreakMotion();
				KingDragonInfoCtrl.Play2DBreakEffect();
			}
			else {
				KingDragonInfoCtrl.PlayDamageMotion();
			}

			isPlayDamageMotion = true;

		}

		hideSkillName(_SkillEffectTimingSetting.DelayHideSkillName);

		// Global defaults, replaced by the effect prefab's SkillEffectSetting when its Use flags
		// are on; that component must exist on the prefab, since it is dereferenced without a
		// check.
		float[] delayTimesShowSecondDamagedEffect = _SkillEffectTimingSetting.DelayTimesShowSecondDamagedEffect;
		SkillEffectSetting.DamagedEffect damagedEffect = _SkillEffectTimingSetting._GlobalDamagedEffect;
		float delayShowUI = _SkillEffectTimingSetting.DelayShowUI;

		SkillEffectSetting setting = skillEffect.GetComponent<SkillEffectSetting>();

		if (setting.UseCustomDelayTiemsShowSecondDamagedEffect) {
			delayTimesShowSecondDamagedEffect = setting.DelayTimesShowSecondDamagedEffect;
		}

		if (setting.UseCustomDamagedEffect) {
			damagedEffect = setting._DamagedEffect;
		}

		if (setting.UseDelayShowUI) {
			delayShowUI = setting._DelayShowUI;
		}

		// Keeps the skill screen up for delayShowUI seconds before the caller returns the UI.
		yield return new WaitForSeconds(delayShowUI);

		enable3DSkillEffectSKip = false;
		_3DEffectEnumerator = null;
		Wait3DEffectEnumerator = false;
	}

	/// <summary>
	/// Maps a 3D object to UI coordinates with a 1280-unit virtual height and the origin at screen
	/// centre. E.g. on 1920×1080, width2 is about 2275.6, so the screen centre (960, 540) gives x =
	/// 1137.8 − 1137.8 = 0 and y = 640 − 640 = 0.
	/// </summary>
	private Vector3 getNguiPositionFrom3DPosition(GameObject obj)
	{
		Vector3 world2ScreenPoint = CameraUtil.Get3DCamera().WorldToScreenPoint(obj.transform.position);

		float width2 = Screen.width * (1280.0f / Screen.height);

		float x = world2ScreenPoint.x * (width2 / Screen.width) - (width2 / 2.0f);
		float y = world2ScreenPoint.y * (1280.0f / Screen.height) - (640.0f);

		return new Vector3(x, y, 0.0f);
	}

	/// <summary>
	/// These delayed actions are not tracked in fields, so stopping the effect enumerators does not
	/// cancel them.
	/// </summary>
	private IEnumerator delayAction(float time, Action action)
	{
		yield return new WaitForSeconds(time);
		action();
	}

	/// <summary>
	/// Heal targets are preferred and buff targets are used only when there are none; the method
	/// ends early with no targets or no 2D prefab.
	/// </summary>
	private IEnumerator effect2DPhase1(EffectParameter ep)
	{
		Skill skill = ep.GetSkill();

		//ヒールの場合はHealTargetsでプレイヤーのみ取得
		//バフの場合はBuffTargetsで全キャラを取得
		Dictionary<GuildUser, int> targets = null;

		targets = ep.HealTargets();

		if (targets.Count == 0) {
			targets = ep.BuffTargets();
		}

		if (targets.Count == 0) {
			yield break;
		}

		GameObject prefab = ep.GetSkillEffectPrefab();

		//2dのエフェクトが無い場合終了
		if (prefab == null) {
			yield break;
		}

		//2Dの再生タイミングの共通の数値を取得
		float delayBuffHealEffectFor2D = _SkillEffectTimingSetting._GlobalDelayBuffHealEffectFor2D;
		// A SkillEffectSettingFor2D on the prefab may override the global delay.
		SkillEffectSettingFor2D skillEffectSettingFor2D = prefab.GetComponent<SkillEffectSettingFor2D>();

		if (skillEffectSettingFor2D != null && skillEffectSettingFor2D.UseCustomDelayBuffHealEffectFor2D) {
			delayBuffHealEffectFor2D = skillEffectSettingFor2D.DelayBuffHealEffectFor2D;
		}

		//スキルの列挙が全体対象じゃなかったら
		//取得したキャラのパーセンテージにしたがって、反映を行う
		if (ep.GetSkill().ParticleKindEnum != Skill.PARTICLE_KIND.AllTarget2d) {
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T2D, skill.GetSEId());

			foreach (KeyValuePair<GuildUser, int> pair in targets) {
				//パーティクルの生成
				GameObject effect = NGUITools.AddChild(_13UISkillEffectRoot, prefab);

				bool isEnemy = GuildDataManager.Instance.GuildBattle.IsEnemy(pair.Key);
				int no = GuildDataManager.Instance.DisplayNo(pair.Key);

				//配列外指定で止まるのを防ぐ
				if (no < 0 || no > 4) {
					no = 0;
				}
				effect.transform.localPosition = buffEffectPosition(isEnemy, no);

				//再生終了後に消去
				Destroy(effect, 2.0f);
			}

			yield return new WaitForSeconds(delayBuffHealEffectFor2D);
		}
		else {
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T2D, skill.GetSEId());
			//パーティクルの生成
			GameObject effect = NGUITools.AddChild(_13UISkillEffectRoot, prefab);
			
			int no = 0;

			effect.transform.localPosition = buffEffectPosition(false, no);

			//再生終了後に消去
			Destroy(effect, 2.0f);

			yield return new WaitForSeconds(delayBuffHealEffectFor2D);
		}
	}

	/// <summary>
	/// Same flow as effect2DPhase1, but each target counts as an enemy and its position in the
	/// dictionary is used as the display number, so a sixth target or later wraps to 0.
	/// </summary>
	private IEnumerator effect2DPhase1ForTest(EffectParameterForTest ep)
	{
		Skill skill = ep.GetSkill();

		Dictionary<GuildUser, int> targets = null;

		targets = ep.HealTargets();

		if (targets.Count == 0) {
			targets = ep.BuffTargets();
		}

		if (targets.Count == 0) {
			yield break;
		}

		GameObject prefab = ep.GetSkillEffectPrefab();

		if (prefab == null) {
			yield break;
		}

		float delayBuffHealEffectFor2D = _SkillEffectTimingSetting._GlobalDelayBuffHealEffectFor2D;
		SkillEffectSettingFor2D skillEffectSettingFor2D = prefab.GetComponent<SkillEffectSettingFor2D>();

		if (skillEffectSettingFor2D != null && skillEffectSettingFor2D.UseCustomDelayBuffHealEffectFor2D) {
			delayBuffHealEffectFor2D = skillEffectSettingFor2D.DelayBuffHealEffectFor2D;
		}

		if (ep.GetSkill().ParticleKindEnum != Skill.PARTICLE_KIND.AllTarget2d) {
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T2D, skill.GetSEId());

			for (int i = 0; i < targets.Count; i++) {

				GameObject effect = NGUITools.AddChild(_13UISkillEffectRoot, prefab);

				bool isEnemy = true;
				int no = i;
				if (no < 0 || no > 4) {
					no = 0;
				}
				effect.transform.localPosition = buffEffectPosition(isEnemy, no);

				Destroy(effect, 2.0f);
			}

			yield return new WaitForSeconds(delayBuffHealEffectFor2D);
		}
		else {
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.T2D, skill.GetSEId());
			//パーティクルの生成
			GameObject effect = NGUITools.AddChild(_13UISkillEffectRoot, prefab);
			
			int no = 0;

			effect.transform.localPosition = buffEffectPosition(false, no);

			//再生終了後に消去
			Destroy(effect, 2.0f);

			yield return new WaitForSeconds(delayBuffHealEffectFor2D);
		}
	}

	/// <summary>
	/// Shows icons only for the current user. The heal icon appears if the user is among the heal
	/// targets, but the DelayDebuffEffect wait happens whenever there are any heal targets.
	/// </summary>
	private IEnumerator effect2DPhase3(EffectParameter ep)
	{
		//回復画像の出力
		Dictionary<GuildUser, int> healTargets = ep.HealTargets();

		if (healTargets != null && healTargets.Count > 0) {
			foreach (KeyValuePair<GuildUser, int> pair in healTargets) {
				if (pair.Key.Id == User.Me.GuildUser.Id) {
					GameObject prefab = ResourceUtil.LoadPrefab("Battle/Common/Effect/HealPlayerHP");
					GameObject effect = NGUITools.AddChild(_13UIBuffEffectRoot, prefab);
					effect.transform.localPosition = new Vector3(0f, 0f);
					// Subtracts _13UIEffectRoot's local Y from the icon's Y; e.g. a root at y=100
					// puts the heal icon at y=-100.
					TransformExt.SetLocalY(effect.transform, effect.transform.localPosition.y - _13UIEffectRoot.transform.localPosition.y);
					Destroy(effect, 2f);
					break;
				}
			}

			yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayDebuffEffect);
		}

		//バフ画像の出力
		Dictionary<GuildUser, List<int>> buffTargets = ep.BuffKinds();

		if (buffTargets != null && buffTargets.Count > 0) {
			foreach (KeyValuePair<GuildUser, List<int>> pair in buffTargets) {
				if (pair.Key.Id == User.Me.GuildUser.Id) {
					// Uses the large player buff prefab, positioned at (-50, -75) before the same
					// root offset is applied.
					GameObject prefab = getBuffEffectPrefab(true, false, 0);
					GameObject effect = NGUITools.AddChild(_13UIBuffEffectRoot, prefab);
					effect.transform.localPosition = new Vector3(-50f, -75f);

					TransformExt.SetLocalY(effect.transform, effect.transform.localPosition.y - _13UIEffectRoot.transform.localPosition.y);

					setBuffEffectItem(effect, pair.Value);

					WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 2);

					Destroy(effect, 2f);
					break;
				}
			}

			yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayDebuffEffect);
		}
		// Cleared on normal completion so startEffectImpl does not stop a finished coroutine.
		buffEffectImplEnumerator = null;
	}

	/// <summary>
	/// Shows both icons no matter who the targets are; the fixed kinds 1, 2 and 3 map to "text_aa",
	/// "text_ad" and an empty sprite name, since 3 has no mapping.
	/// </summary>
	private IEnumerator effect2DPhase3ForTest(EffectParameter ep)
	{
		//回復画像の出力
		Dictionary<GuildUser, int> healTargets = ep.HealTargets();

		GameObject prefab = ResourceUtil.LoadPrefab("Battle/Common/Effect/HealPlayerHP");
		GameObject effect = NGUITools.AddChild(_13UIBuffEffectRoot, prefab);
		effect.transform.localPosition = new  Vector3(0f, 0f);
		TransformExt.SetLocalY(effect.transform, effect.transform.localPosition.y - _13UIEffectRoot.transform.localPosition.y);
		Destroy(effect, 2f);

		yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayDebuffEffect);

		//バフ画像の出力
		Dictionary<GuildUser, List<int>> buffTargets = ep.BuffKinds();

		GameObject prefab2 = getBuffEffectPrefab(true, false, 0);
		GameObject effect2 = NGUITools.AddChild(_13UIBuffEffectRoot, prefab2);
		effect2.transform.localPosition = new Vector3(-50f, -75f);

		TransformExt.SetLocalY(effect2.transform, effect2.transform.localPosition.y - _13UIEffectRoot.transform.localPosition.y);

		setBuffEffectItem(effect2, new List<int>() { 1, 2, 3 });

		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 2);

		Destroy(effect2, 2f);

		yield return new WaitForSeconds(_SkillEffectTimingSetting.DelayDebuffEffect);
		buffEffectImplEnumerator = null;
	}

	/// <summary>
	/// Index 0 selects the large "_L" prefab and any other index the small "_S" one; only the large
	/// player buff is loaded from the GuildBattleEventKing folder rather than COMMON_RESOURCE_ROOT.
	/// </summary>
	private GameObject getBuffEffectPrefab(bool isBuff, bool isEnemy, int no)
	{
		string path;

		if (isBuff) {
			if (isEnemy) {
				if (no == 0) {
					path = COMMON_RESOURCE_ROOT + "Effect/EfUIEnemyBuff_L";
				}
				else {
					path = COMMON_RESOURCE_ROOT + "Effect/EfUIEnemyBuff_S";
				}
			}
			else {
				if (no == 0) {
					path = "GuildBattleEventKing/EfUIPlayerBuff_L";
				}
				else {
					path = COMMON_RESOURCE_ROOT + "Effect/EfUIPlayerBuff_S";
				}
			}
		}
		else {
			if (isEnemy) {
				if (no == 0) {
					path = COMMON_RESOURCE_ROOT + "Effect/EfUIEnemyDebuff_L";
				}
				else {
					path = COMMON_RESOURCE_ROOT + "Effect/EfUIEnemyDebuff_S";
				}
			}
			else {
				if (no == 0) {
					path = COMMON_RESOURCE_ROOT + "Effect/EfUIPlayerDebuff_L";
				}
				else {
					path = COMMON_RESOURCE_ROOT + "Effect/EfUIPlayerDebuff_S";
				}
			}
		}

		GameObject prefab = ResourceUtil.LoadPrefab(path);
		return prefab;
	}

	/// <summary>
	/// Enables one, two or three slots to match the number of kinds, in the order SortBy returns.
	/// Four kinds show the single "text_all" sprite instead, and zero or more than four enable
	/// nothing.
	/// </summary>
	private void setBuffEffectItem(GameObject effect, List<int> infoList)
	{
		int count = infoList.Count;

		infoList = infoList.SortBy(a => a);

		if (count == 1) {
			effect.transform.Find("first_02").gameObject.SetActive(true);
			effect.transform.Find("first_02").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[0]);
		}
		else if (count == 2) {
			effect.transform.Find("second_01").gameObject.SetActive(true);
			effect.transform.Find("second_01").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[0]);
			effect.transform.Find("second_02").gameObject.SetActive(true);
			effect.transform.Find("second_02").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[1]);
		}
		else if (count == 3) {
			effect.transform.Find("third_01").gameObject.SetActive(true);
			effect.transform.Find("third_01").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[0]);
			effect.transform.Find("third_02").gameObject.SetActive(true);
			effect.transform.Find("third_02").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[1]);
			effect.transform.Find("third_03").gameObject.SetActive(true);
			effect.transform.Find("third_03").GetComponent<UISprite>().spriteName = buffKind2SpriteName(infoList[2]);
		}
		// 4属性全てのバフをかける
		else if (count == 4) {
			effect.transform.Find("first_01").gameObject.SetActive(true);
			effect.transform.Find("first_01").GetComponent<UISprite>().spriteName =	"text_all";
		}
	}

	/// <summary>
	/// Kind values 1, 2, 4 and 8 map to the four stat sprites; any other value, including a sum
	/// such as 3, returns an empty name.
	/// </summary>
	private string buffKind2SpriteName(int buffKind)
	{
		// 物理攻撃
		if (buffKind == 1) {
			return "text_aa";
		}
		// 物理防御
		else if (buffKind == 2) {
			return "text_ad";
		}
		// 魔法攻撃
		else if (buffKind == 4) {
			return "text_ma";
		}
		// 魔法防御
		else if (buffKind == 8) {
			return "text_md";
		}

		return string.Empty;
	}

	/// <summary>
	/// Every input returns Vector3.zero, so 2D particles sit at their parent's origin.
	/// </summary>
	private Vector3 buffEffectPosition(bool isEnemy, int no)
	{
		return Vector3.zero;
	}

	/// <summary>
	/// Depth-first, pre-order search through all descendants; returns the first one named
	/// "Target1", or null if there is none.
	/// </summary>
	private Transform searchTarget(Transform tf)
	{
		foreach (Transform child in tf) {
			if (child.name.Equals("Target1")) {
				return child;
			}

			Transform ret = searchTarget(child);

			if (ret != null) {
				return ret;
			}
		}

		return null;
	}

	// 召喚出来るハートが揃ったとき
	public Coroutine InvokeHeartReady(int heartId, bool isTest = false, Action onEnd = null)
	{
		return StartCoroutine(InvokeHeartReadyImpl(heartId, isTest, onEnd));
	}

	/// <summary>
	/// Unless isTest, the API is called first. On an error the block and buttons are restored and
	/// onEnd is not called.
	/// </summary>
	public IEnumerator InvokeHeartReadyImpl(int heartId, bool isTest = false, Action onEnd = null)
	{
		// ハート演出再生時は、ブロック表示・ボタンを非表示にする
		GuildDataManager.Instance.EnableUIUpdate = false;
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		_GuildBattleEventKingPage.ResetScrollPosition();

		if (!isTest) {
			Coroutine<Data> coroutine = GuildBattlesApi.
				ActionHeartForGuildBattleEventKing(heartId);
			yield return coroutine.Wait;

			if (coroutine.Value["_errors"] != null) {
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
				// ボタン再表示
				GuildDataManager.Instance.EnableUIUpdate = true;
				yield break;
			}
		}

		RootAnimator.enabled = true;

		RootAnimator.Play("RootUIDragonPrepareOpen");
		float prevKingDragonY = KingDragon.transform.localPosition.y;
		float prevBarrierY = Barrier.transform.localPosition.y;

		// The dragon and barrier are moved to y=100000 while the prepare cut-in plays, then
		// restored to their saved heights.
		KingDragon.transform.SetLocalY(100000);
		Barrier.transform.SetLocalY(100000);

		Kcliff.SetActive(true);
		// カメラコントローラーを無効化
		KingDragonInfoCtrl.CameraControlOff();
		GameObject DragonPreparePrefab = ResourceUtil.LoadPrefab(CUTIN_RESOURCE_ROOT + "Dragon/DragonPrepare");
		GameObject DragonPrepare = NGUITools.AddChild(gameObject, DragonPreparePrefab);
		// The prepare effect is spawned under this controller and turned 180° about Y.
		DragonPrepare.transform.localEulerAngles = new Vector3(0f, 180f, 0f);

		StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayPlayDragonReadySE, () => {
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 7);
		}));

		// A fixed 4 s cut-in, then 0.5 s for the close animation, before the scene and UI are
		// restored.
		yield return new WaitForSeconds(4f);
		RootAnimator.Play("RootUIDragonPrepareClose");
		yield return new WaitForSeconds(0.5f);
		KingDragon.transform.SetLocalY(prevKingDragonY);
		Barrier.transform.SetLocalY(prevBarrierY);
		Kcliff.SetActive(false);

		// カメラコントローラーを有効化
		KingDragonInfoCtrl.CameraControlOn();
		Destroy(DragonPrepare);
		// ブロック解除・ボタンの表示に戻す
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		GuildDataManager.Instance.EnableUIUpdate = true;

		if(onEnd != null) {
			onEnd();
		}
	}

	public void HeartEffect(Heart heart, int beastId, int level, int damageValue, bool isEnemy = false, Action onEnd = null)
	{
		StartCoroutine(heartEffectImpl(heart, beastId, level, damageValue, isEnemy, onEnd));
	}

	// ハートを召喚したタイミングでよばれる関数
	public IEnumerator heartEffectImpl(Heart heart, int beastId, int level, int damageValue, bool isEnemy = false, Action onEnd = null)
	{
		// ハート演出再生時は、ブロック表示・ボタンを非表示にする
		GuildDataManager.Instance.EnableUIUpdate = false;
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		_GuildBattleEventKingPage.ResetScrollPosition();

		Beast beast = Beast.Find(beastId);

		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DownloadTexture(beast, BEAST_PING_TYPE.Cutin));

		// Created under ScrollView; the prefab's scale is copied onto the instance.
		GameObject dragonEffect = WhCommon.AddChild(ScrollView, DragonInvokePeriodKouryuu1Prefab);
		dragonEffect.transform.localScale = DragonInvokePeriodKouryuu1Prefab.transform.localScale;

		// ドラゴン演出上にドラゴン名を配置
		// ドラゴン名取得
		string heartName = heart.Label;
		// The heart label is split into four single-character labels, so it must be at least four
		// characters long or Substring throws.
		dragonEffect.transform.Find("SkillName/1").GetComponent<UILabel>().text = heartName.Substring(0, 1);
		dragonEffect.transform.Find("SkillName/2").GetComponent<UILabel>().text = heartName.Substring(1, 1);
		dragonEffect.transform.Find("SkillName/3").GetComponent<UILabel>().text = heartName.Substring(2, 1);
		dragonEffect.transform.Find("SkillName/4").GetComponent<UILabel>().text = heartName.Substring(3, 1);
		dragonEffect.transform.Find("SkillName/LV").GetComponent<UILabel>().text = string.Format("Lv.{0}", level);

		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(beast, BEAST_PING_TYPE.Cutin, dragonEffect.transform.Find("Dragon/Texture").GetComponent<UITexture>()));

		// Evolution steps 1 to 3 pick the SE and its delay; any other step plays no SE.
		if (beast.EvolStep == 1) {
			StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayPlayDragonSezeSSE, () => {
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 9);
			}));
		}
		else if (beast.EvolStep == 2) {
			StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayPlayDragonSezeMSE, () => {
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 10);
			}));
		}
		else if (beast.EvolStep == 3) {
			StartCoroutine(delayAction(_SkillEffectTimingSetting.DelayPlayDragonSezeLSE, () => {
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 11);
			}));
		}

		// Splits the summon clip at 90%; e.g. a 3 s clip waits 2.7 s, plays the hit and explosion,
		// then waits 0.3 s plus 0.5 s before the damage number.
		float waitRate = 0.9f;
		dragonEffect.GetComponent<Animation>().Play("DragonInvokePeriodKouryuu1");

		yield return new WaitForSeconds(dragonEffect.GetComponent<Animation>().GetClip("DragonInvokePeriodKouryuu1").length * waitRate);

		//プレイヤー演出のスタート
		FindObjectOfType<KingDragonInfoCtrl>().PlayDamageMotion();
		WhCommon.AddChild(ScrollView, EfExplosionKouryuu1Prefab);

		yield return new WaitForSeconds(dragonEffect.GetComponent<Animation>().GetClip("DragonInvokePeriodKouryuu1").length * (1.0f - waitRate));
		yield return new WaitForSeconds(0.5f);

		//ダメージ数の表示
		GameObject damage = NGUITools.AddChild(_13UIEffectRoot, DamagePlayerSkillPrefab);
		damage.GetComponent<SpriteLabel>().text = damageValue.ToString();

		Destroy(dragonEffect);
		
		GuildDataManager.Instance.EnableUIUpdate = true;

		// ブロック解除・ボタンの表示に戻す
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

		if(onEnd != null) {
			onEnd();
		}
	}

	public void InvokeSpecial(GameObject displayBlock, bool self = true, int damage = -1, Special sp = null)
	{
		StartCoroutine(invokeSpecialImpl(displayBlock, self, damage, sp));
	}

	/// <summary>
	/// With self, the server performs the special and returns its log; otherwise sp supplies the
	/// skill and must not be null. Errors from the API or the asset bundle restore the block and
	/// buttons and stop.
	/// </summary>
	private IEnumerator invokeSpecialImpl(GameObject displayBlock, bool self = true, int damage = -1, Special sp = null)
	{
		// スキル発動時は、ブロック表示・ボタンを非表示にする
		GuildDataManager.Instance.EnableUIUpdate = false;
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		_GuildBattleEventKingPage.ResetScrollPosition();
		PlayerInfoCtrlForGuildBattleEventKing.HideHeroBonusInfo();

		Coroutine<Data> coroutine = null;

		EffectParameter ep = null;
		GuildBattleLog log = null;

		Skill skill;

		if (self) {
			coroutine = GuildBattlesApi.ActionSpecialForGuildBattleEventKing();
			yield return coroutine.Wait;

			if (ApiCommon.HasError(coroutine.Value))
			{
				// 返ってきたデータにエラーがあったら、ブロック解除・ボタンの表示に戻す
				WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
				GuildDataManager.Instance.EnableUIUpdate = true;
				yield break;
			}
			
			log = coroutine.Value["log"].As<GuildBattleLog>();

			//最終発動時間を差し替え
			GuildDataManager.Instance.UpdateLastSpecialInvokedUnixTime(DateTimeUtil.UnixTime(log.CreatedAt));

			skill = log.Skill;

		}
		else {
			skill = Skill.Find(sp.SkillId);
		}

		Coroutine<AssetBundleOrError> coroutineSkill = GuildBattlesApi.GetSKillEffectAssetBundle(skill);
		yield return coroutineSkill.Wait;

		AssetBundleOrError ab = coroutineSkill.Value;

		if (ab.Error != null) {
			WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
			GuildDataManager.Instance.EnableUIUpdate = true;
			yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(ab.Error, null);
			yield break;
		}

		// Unload(false) releases the bundle but keeps the loaded prefab usable.
		GameObject skillEffectPrefab = (GameObject)ab.AssetBundle.mainAsset;
		ab.AssetBundle.Unload(false);

		GameObject heroInvokePlayer = WhCommon.AddChild(ScrollView, HeroInvokePlayerPrefab);
		heroInvokePlayer.GetComponent<Animation>().Play("HeroInvokeInstant");
		// Starts the skill effect HowMuchFasterFromEndOfHeroEffect seconds before the hero
		// animation ends.
		yield return new WaitForSeconds(heroInvokePlayer.GetComponent<Animation>().GetClip("HeroInvokeInstant").length - HowMuchFasterFromEndOfHeroEffect);
		if (self) {
			ep = new EffectParameter(log, skillEffectPrefab);
		}
		else {
			// Without self, a test parameter carries the given damage and a single previous combo
			// card, so phase1 plays the one-card cut-in.
			ep = new EffectParameterForTest(new GuildBattleLog(), skillEffectPrefab, skill.GetEffectId(), 1, null, null, false, damage, 1, 1, string.Empty, string.Empty);
			
			// コンボレベル1で発動されたと仮定して演出を設定する
			((EffectParameterForTest)ep).SetPrevComboCardIds(new int[] { sp.CardId.Value });
		}
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		
		displayBlock.SetActive(true);
		// Runs as a special, without asset unloading. The cancel callback shows the hero bonus
		// count in brackets, e.g. "[3]", and shows the block again, which stays up until something
		// such as ShowHeroBonusInfoEffect hides it.
		startEffect(ep, () => {
			GameObject heroBonus = WhCommon.AddChild(ScrollView, ResourceUtil.LoadPrefab("GuildBattleEventKing/GuildBattleEventKingHeroBonus"));
			heroBonus.transform.GetComponentInChildren<SpriteLabel>().text = string.Format("[{0}]", GuildDataManager.Instance.HeroBonusCountSelf());
			PlayerInfoCtrlForGuildBattleEventKing.StartHeroBonusInfo();
			displayBlock.SetActive(false);
			// 再びブロックを表示
			WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		}, false, true);
	}

	/// <summary>
	/// Removes the block, re-enables buttons, plays the hero bonus info effect and refreshes the
	/// action button sprite.
	/// </summary>
	public void ShowHeroBonusInfoEffect()
	{
		// ブロック解除・ボタンの表示に戻す
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		GuildDataManager.Instance.EnableUIUpdate = true;

		WhCommon.AddChild(_13UIEffectRoot, ResourceUtil.LoadPrefab("GuildBattleEventKing/effect_13/HeroBonusInfo_effect"));

		//参加している判定
		_ActionButtonsCtrlForGuildBattleEventKing.updateActionButtonSprite();
	}
}
