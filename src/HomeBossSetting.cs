/*
 * Holds the tuning values for the boss battle presentation: delays, durations, camera field of
 * view and shake, barrier colours, and the positions and Z rotations of sound-effect text. It is a
 * singleton through WhSingletonMonoBehaviour, and other code reads its public fields. The Header
 * attributes group the fields in the inspector by phase: start, hero attack, dragon attack start,
 * dragon attack, and the win, continue and lose results. Field initializers only supply defaults,
 * and values saved in the inspector override them. Three accessors map a dragon attack hit number
 * to its camera shake values.
 */
using UnityEngine;

public class HomeBossSetting:WhSingletonMonoBehaviour<HomeBossSetting>
{
	/// <summary>
	/// Header attributes change only the inspector layout and do not affect runtime behaviour.
	/// </summary>
	[Header ("============ 【 共通 】 ============")]
	[Header ("ドラゴン表示位置")]
	public Vector3 BEAST_POSITION;

	[Header ("============ 【開始からのながれ】 ============")]
	[Header ("演出開始 ▶ ドラゴンIdleへの移行タイミング")]
	public float DeleyDragonStartToIdle;
	[Header ("ドラゴンIdleへの移行タイミング ▶ オーブ出現")]
	public float DeleyCardRootStartFromInfoAppear;
	[Header ("演出開始 ▶ HP,Lv,ゲージ出現")]
	public float DeleyInfoAppearFromStart;
	[Header ("継続ボーナス ▶ タップアラート出現 (※継続ボーナスある場合)")]
	public float DeleyTapAlertFromContinueBonus;
	[Header ("主人公のアニメstand1 ▶ BattleStart")]
	public float DeleyMeStandToBattleStart;
	[Header ("演出開始 ▶ 魔法陣出現")]
	public float DeleyShowMagicCircle;

	[Header ("カットインDuration")]
	public float DurationCutin = 1.0f;

	[Header ("ボスを映すカメラの画角（デフォルト）")]
	public float FIELD_OF_VIEW_FOR_BOSS_DEFAULT = 57.5f;
	/// <summary>
	/// The defaults make the close-up angle wider than the default one, 62 against 57.5, and the
	/// change between them takes DURATION_FIELD_OF_VIEW_DEFAULT_TO_NEAR.
	/// </summary>
	[Header ("ボスを映すカメラの画角（アップ時）")]
	public float FIELD_OF_VIEW_FOR_BOSS_NEAR = 62f;
	[Header("ボスを映すカメラの画角を変えるのにかける時間")]
	public float DURATION_FIELD_OF_VIEW_DEFAULT_TO_NEAR = 1.0f;

	[Header ("============ 【主人公攻撃演出】 =============")]
	[Header ("主人公攻撃時のカメラ揺れ")]
	public float MeCameraShake_RangeX = 0.1f;
	/// <summary>
	/// Has no initializer, so by default the hero attack shake has a vertical range of 0 and moves
	/// only along X.
	/// </summary>
	public float MeCameraShake_RangeY;
	public float MeCameraShake_Duration = 0.1f;

	[Header ("タップから主人公召喚アニメ再生開始までの時間")]
	public float DeleyAmineSummonStart = 0.5f;

	[Header ("継続ボーナスのDeley（初回）")]
	public float DELEY_CONTINUE_BONUS_FIRST = 2f;
	[Header ("継続ボーナスのDeley（継続）")]
	public float DELEY_CONTINUE_BONUS_NEXT;

	[Header ("主人公2D攻撃演出ごとの間隔")]
	public float TimeBetween2DAttack = 0.5f;
	[Header ("主人公2D攻撃演出からキャラ顔消えるまで")]
	public float TimeCardDisableFrom2DAttack = 0.2f;
	[Header ("爆発表示 ▶ 主人公2D攻撃演出を非表示")]
	public float Disable2DAttackFromExplosion = 0.8f;

	[Header ("主人公 summonStart.anim の再生時間")]
	public float DurationSummonStartAnim = 0.5f;
	[Header ("主人公 summonEnd.anim の再生時間")]
	public float DurationSummonEndAnim = 0.5f;
	[Header ("主人公の最後の攻撃終了 ▶ summon_endを再生")]
	public float DeleyMeSummonEnd = 0.0f;

	[Header ("ダメージ数値表示範囲 X")]
	public int DamagePosXRange = 80;
	[Header ("ダメージ数値表示範囲 Y")]
	public int DamagePosYRangeMin = 240;
	public int DamagePosYRangeMax = 270;

	[Header ("============ 【ドラゴン攻撃開始】 ============")]
	[Header ("主人公攻撃終了 ▶ ドラゴンの攻撃開始")]
	public float DeleyDragonAttackStartFromAttackEnd = 0.65f;
	[Header ("主人公攻撃終了 ▶ ドラゴンの攻撃カットイン表示")]
	public float DeleyCutinDragonTurnFromAttackEnd = 1f;
	[Header ("ドラゴンの攻撃カットインのDuration")]
	public float DurationCutinDragonTurn = 1f;
	[Header ("カットイン終了 ▶ ドラゴンピカピカアニメ開始（カメラ寄りへ遷移）")]
	public float DeleyDragonAnimFromOverWrap = 0.3f;
	[Header ("カットイン終了 ▶ 輪っか出現まで")]
	public float DeleyEffectFromOverWrap = 0.3f;
	[Header ("ドラゴンの攻撃カットイン終了 ▶ ドラゴンうずまきまでの時間")]
	public float DeleyDragonSpireFromCutin = 1f;
	[Header ("ドラゴン攻撃うずまき開始 ▶ アングル切り替えまでの時間")]
	public float TimeCameraChangeFromDragonAttackSpire = 1.667f;

	[Header ("============ 【ドラゴン攻撃】 ============")]
	[Header ("ドラゴン攻撃時のカメラ揺れ(1発目)")]
	public float BossCameraShake_RangeX_1 = 1.0f;
	public float BossCameraShake_RangeY_1 = 0.5f;
	public float BossCameraShake_Duration_1 = 0.3f;
	[Header ("ドラゴン攻撃時のカメラ揺れ(2発目)")]
	public float BossCameraShake_RangeX_2 = 1.0f;
	public float BossCameraShake_RangeY_2 = 0.5f;
	public float BossCameraShake_Duration_2 = 0.3f;
	[Header ("ドラゴン攻撃時のカメラ揺れ(3発目)")]
	public float BossCameraShake_RangeX_3 = 1.0f;
	public float BossCameraShake_RangeY_3 = 0.5f;
	public float BossCameraShake_Duration_3 = 0.3f;
	[Header ("主人公がバリア消す時のカメラ揺れ")]
	public float BossCameraShake_RangeX_4 = 1.0f;
	public float BossCameraShake_RangeY_4 = 0.5f;
	public float BossCameraShake_Duration_4 = 0.3f;

	[Header ("ドラゴン攻撃ImpactアニメーションのSpeed")]
	public float SpeedAttackImpact = 1f;

	[Header ("光の玉3発目でスローにするかどうか")]
	public bool IsSlowDragonAttachImpact;
	[Header ("光の玉3発目でスロー時のTime Scale")]
	public float TimeScaleDragonAttachImpact = 0.05f;

	[Header ("カメラ主人公に切り替え ▶ ドラゴン攻撃Impact演出開始までの時間")]
	public float TimeDragonAttachImpactFromFocusMe = 0.7f;
	[Header ("光の玉1発目爆発 ▶ 光の玉2発目開始")]
	public float TimeSecondImpactFromFirstImpact = 1f;
	[Header ("光の玉2発目爆発 ▶ 光の玉3発目開始")]
	public float TimeThirdImpactFromSecondImpact = 1f;
	[Header ("光の玉3発目爆発 ▶ 主人公継続アニメ再生")]
	public float DeleyAnimContinueFromThirdImpact = 1f;
	[Header ("主人公継続アニメ再生 ▶ 「討伐継続」文言表示")]
	public float DeleyCutinContinueFromAnimContinue = 0.5f;
	[Header ("「討伐継続」文言表示 ▶ カメラアングル戻す")]
	public float DeleyCameraChangeFromCutinContinue = 3f;
	[Header ("光の玉3発目爆発 ▶ 主人公敗北アニメ再生")]
	public float DeleyAnimLoseFromThirdImpact = 1f;
	[Header ("主人公失敗アニメ再生 ▶ 「討伐失敗」文言表示")]
	public float DeleyCutinLoseFromAnimLose = 0.5f;
	[Header ("「討伐失敗」文言表示 ▶ ホームへ遷移")]
	public float DeleyGoHomeFromCutinLose = 1.5f;

	/// <summary>
	/// Has no initializer, so it is 0 unless set in the inspector.
	/// </summary>
	public float ROTATION_Z_CUTIN_CONTINUE;
	[Header ("「もういっかい!」")]
	public float PosY_CutinContinue = 120f;

	[Header ("バリアの色")]
	public Color ShiledColor_Normal;
	public Color ShiledColor_Hit;
	public Color ShiledColor_LastHit;
	public Color ShiledColor_FadeOut;
	[Header ("バリア [通常 ▶ ヒット] の色変化にかける時間")]
	public float ShiledColor_Duration_NormalToHit = 0.2f;
	[Header ("バリア [ヒット ▶ 通常] の色変化にかける時間")]
	public float ShiledColor_Duration_HitToNormal = 0.2f;

	[Header ("ドラゴン攻撃ヒット　▶　バリア色変え")]
	public float Deley_HitEffect_FromImpact = 0.3f;

	[Header ("バリアをAlphaのFadeOutで消すのにかける時間")]
	public float ShieldFadeOut_Duration = 0.3f;

	[Header ("ドラゴンやられアニメ再生　▶ ドラゴンやられパーティクル発生")]
	public float DeleyDragonDefeatEffect;

	[Header ("主人公勝利アニメ再生　▶ 勝利文言表示")]
	public float DeleyCutinWinFromHeroAnim = 2f;
	[Header ("勝利文言の高さ")]
	public float CutinWinPosY;
	[Header ("勝利演出時のカメラのField Of View")]
	public float WinCameraFieldOfView = 60f;

	[Header ("「討伐失敗」文言の位置")]
	public float PosY_CutinLose = 120f;

	[Header ("主人公攻撃時の召喚　「ピカッ」")]
	[Header ("擬音演出")]
	public Vector3[] POSITION_HERO_ATTACK_SUMMON;
	public float[] ROTATION_Z_HERO_ATTACK_SUMMON;
	[Header ("主人公攻撃ヒット　「ドォン!」")]
	public float DELEY_HERO_ATTACK_HIT;
	public Vector3[] POSITION_HERO_ATTACK_HIT;
	public float[] ROTATION_Z_HERO_ATTACK_HIT;

	[Header ("ドラゴンの攻撃開始時　「ゴゴゴ」")]
	public float DELEY_BOSS_ATTACK_TURN;
	[Header ("ドラゴンの攻撃ヒット　「ドン!」")]
	public Vector3[] POSITION_BOSS_ATTACK_HIT;
	public float[] ROTATION_Z_BOSS_ATTACK_HIT;

	[Header ("ドラゴンの攻撃でバリア割れる　「パリーン」")]
	public float DELEY_BREAK_SHIELD;
	public Vector3 POSITION_BREAK_SHIELD;
	public float ROTATION_Z_BREAK_SHIELD;

	[Header ("倒れた時　「ドサ..」")]
	public float DELEY_LOSE_GION;
	public Vector3 POSITION_LOSE_GION;
	public float ROTATION_Z_LOSE_GION;

	[Header ("継続時　「キラーン」")]
	public float DELEY_CONTINUE_GION;
	public Vector3 POSITION_CONTINUE_GION;
	public float ROTATION_Z_CONTINUE_GION;
	#region スクリプト修正対応
	/// <summary>
	/// Example: 1 returns _1 and 2 returns _2. Any other value, such as 3, 0 or 5, falls through to
	/// _3.
	/// </summary>
	public float BossCameraShake_RangeX (int impactCount)
	{
		if (impactCount == 1) {
			return this.BossCameraShake_RangeX_1;
		} else if (impactCount == 2) {
			return this.BossCameraShake_RangeX_2;
		} else {
			return this.BossCameraShake_RangeX_3;
		}
	}

	/// <summary>
	/// Uses the same hit-number mapping as BossCameraShake_RangeX, so 3 and any value outside 1 and
	/// 2 read the third set.
	/// </summary>
	public float BossCameraShake_RangeY (int impactCount)
	{
		if (impactCount == 1) {
			return this.BossCameraShake_RangeY_1;
		} else if (impactCount == 2) {
			return this.BossCameraShake_RangeY_2;
		} else {
			return this.BossCameraShake_RangeY_3;
		}
	}

	/// <summary>
	/// Uses the same mapping as the other two accessors, so durations stay matched to the ranges
	/// for a given hit number.
	/// </summary>
	public float BossCameraShake_Duration (int impactCount)
	{
		if (impactCount == 1) {
			return this.BossCameraShake_Duration_1;
		} else if (impactCount == 2) {
			return this.BossCameraShake_Duration_2;
		} else {
			return this.BossCameraShake_Duration_3;
		}
	}
	#endregion
	// Use this for initialization
	void Start ()
	{
	}
	// Update is called once per frame
	void Update ()
	{
	}
}
