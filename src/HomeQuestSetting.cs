/*
 * Holds tuning values as public fields on a WhSingletonMonoBehaviour, and other code reads them
 * through Instance. Because these are serialized fields, values set in the Unity inspector replace
 * the defaults written here. HomeMeCtrl uses the ME_ group, MONSTER_SPEED_ROTATE and
 * MONSTER_ANIM_WALK_DISTANCE. The static helpers map a partition id from 0 to 3 to camera and
 * background angles, and step between the four partitions with wraparound.
 */
using UnityEngine;

// 返信来たら値をすぐ変更出来るように外だし
public class HomeQuestSetting : WhSingletonMonoBehaviour<HomeQuestSetting> {
	public float MONSTER_Y;
	[Header("【スライムパウダー】演出開始から ▶ 暗くなりまじめるまで")]
	public float POWDER_FADE_IN_TIME;
	public Vector3 POSITION_TREASURE_GET;
	[Header("【ドラゴンたち】")]
	public int BEAST_REPAIR_BP_SEC;
	public Vector3 BEAST_POSITION;
	public float BEAST_PROB_LOST;
	public float BEAST_PROB_APPEAR_RARE;
	public float BEAST_PROB_CRITICAL;
	public float BEAST_RATE_CRITICAL;
	
	[Header("【UI設定】")]
	public int IS_FIELD_CHANGE_SWIPE_THRESHOLD = 100;
	public float IS_FIELD_CHANGE_SWIPE_HORIZONTAL_RANGE = 15;
	[Header("エリア移動何回に1回ホームバナー切り替えるか")]
	public int CHANGE_AREA_COUNT_FOR_CHANGE_BANNER = 3;

	[Header("【主人公】")]
	public Vector3 ME_POSITION = new Vector3(0, 0, -2);										//ｲﾝｽﾀﾝｽ生成場所
	/// <summary>
	/// HomeMeCtrl uses this both as units per second during a jump and as the divisor when scaling
	/// the jump animation speed.
	/// </summary>
	public float ME_SPEED_MOVE_JUMP = 10f;														//ｼﾞｬﾝﾌﾟ時の移動速度
	/// <summary>
	/// HomeMeCtrl multiplies this by deltaTime and passes it to RotateTowards, so it is radians per
	/// second.
	/// </summary>
	public float ME_SPEED_ROTATE_ATTACK = 60f;												//攻撃Modeの時の回転速度
	public float ME_SPEED_ROTATE_STAND = 20f;													//Idle Modeの時の回転速度
	/// <summary>
	/// A target farther than this sets the animator's IsLong. The default is 2.
	/// </summary>
	public float ME_RANGE_JUMP = 2;																	//ｼﾞｬﾝﾌﾟを発動する距離
	/// <summary>
	/// A jump stops this far short of the target.
	/// </summary>
	public float ME_RANGE_ATTACK = 1;																//一般攻撃( 基本攻撃 )を発動する距離
	public float ME_AREA_MOVE_SEED = 13;															//フィールドチェンジ時スクロール時間
	public float ME_AREA_MOVE_TURN_SEED = 20;													//フィールドチェンジ時ターン時間
	/// <summary>
	/// This is the delay in seconds after the last target before the sword is sheathed and idling
	/// resumes.
	/// </summary>
	public float ME_STAND_TO_IDLE_DELEY = 2;
	/// <summary>
	/// These are passed to an int Random.Range whose max is exclusive, so the defaults 1 and 4 give
	/// waits of 1 to 3 seconds.
	/// </summary>
	public int ME_IDLE_TIME_MIN = 1;																//待機時間の最小値( random = (min, max) )
	public int ME_IDLE_TIME_MAX =4;																	//待機時間の最大値
	/// <summary>
	/// This is compared against Random.value, so 0.3 gives a 30% chance of Search whenever the
	/// previous choice was not Search.
	/// </summary>
	public float ME_IDLE_TO_SEARCH_RATE = 0.3f;												//待機してる時に周囲を見回す可能性

	[Header("【スライム】")]
	public float MONSTER_SPEED_ROTATE = 10;														//回転速度
	public float MONSTER_FRONT_X_RANGE = 1.2f;												//ﾒｸﾞの前方180範囲内に出した場合のｽﾗｲﾑX位置ｽﾞﾚ最大値
	public float MONSTER_BACK_X_RATE = 1.5f;													//ﾒｸﾞの後方180範囲内に出した場合のｽﾗｲﾑX位置ｽﾞﾚ最大値
	public float MONSTER_MAX_Z = 0.5f;																//ｽﾗｲﾑ配置可能Z位置:最大値
	public float MONSTER_MIN_Z = -4.5f;																//ｽﾗｲﾑ配置可能Z位置:最小値
	public float MONSTER_SPAWN_RADIUS = 5;														//ｽﾗｲﾑ配置半径
	public float MONSTER_MONSTER_DISTANCE_MAX = 1;										//ｽﾗｲﾑ間の最短距離:最大値
	public float MONSTER_MONSTER_DISTANCE_MIN = 0.5f;										//ｽﾗｲﾑ間の最短距離:最小値
	public float MONSTER_ME_DISTANCE_MAX = 2.5f;											//ﾒｸﾞ モンスター間の最短距離:最大値
	public float MONSTER_ME_DISTANCE_MIN = 0.5f;											//ﾒｸﾞ モンスター間の最短距離:最小値
	public int EXEC_HARD_LOOP_COUNT = 3;																//無限ループ検知用:ﾙｰﾌﾟ最大数
	public int EXEC_LOOP_COUNT_MAX = 10;																//無限ループ検知用:ﾙｰﾌﾟ回数
	public int MONSTER_ANIM_PROB_IDLE = 3;														//モンスターの挙動IDLE (確立の重み)
	public int MONSTER_ANIM_PROB_WALK = 3;														//モンスターの挙動WALK (確立の重み)
	public int MONSTER_ANIM_PROB_JUMP = 3;														//モンスターの挙動JUMP (確立の重み)
	public int MONSTER_ANIM_IDLE_COUNT = 5;														//モンスターの親指アニメ回数
	public float MONSTER_ANIM_JUMP_DISTANCE = 1;
	/// <summary>
	/// HomeMeCtrl moves the hero at half this rate per second when walking.
	/// </summary>
	public float MONSTER_ANIM_WALK_DISTANCE = 1;											//モンスターの歩行挙動 1sec 当たりのwalk[cm]

	[Header("【スライムパウダー】暗くなりはじめてから ▶ 主人公がパウダー投げるまで")]
	public float FADE_IN_AFTER_POWDER_THROW_TIME = 0.5f;
	[Header("【スライムパウダー】主人公がパウダー投げてから ▶ スライム出現するまで")]
	public float POWDER_THROW_AFTER_SLIME_SPAWN_TIME = 1.0f;
	[Header("【スライムパウダー】スライム出現してから ▶ 明るくなりはじめるまで")]
	public float SLIME_SPAWN_AFTER_FADE_OUT_TIME = 0.3f;

	public float FADE_OUT_AFTER_DESTROY_TIME = 0.5f;

	public float EXP_2D_EFFECT_DELAY = 0.3f;

	public float AP_2D_EFFECT_DELAY = 0.3f;

	public int ITEM_AMOUNT_GACHA_P = 10;
	public int ITEM_AMOUNT_EXP = 1;
	public int ITEM_AMOUNT_PENNY = 10;
	
	// ===========================================
	// スライム報酬設定
	// -------------------------------------------
	public int TEST_AP_WEIGHT = 3;
	public int TEST_PENNY_WEIGHT = 4;
	public int TEST_GACHA_P_WEIGHT = 3;
	// ===========================================

	[Header("【レベルアップ】")]
	public float LEVELUP_CAMERA_MOVE_DURATION = 0.2f;
	public float LEVELUP_SLIME_SPAWN_DELEY = 1.0f;
	public float LEVELUP_CUTIN_DELEY = 0.5f;
	public float LEVELUP_CUTIN_DURATION = 1.0f;
	public float LEVELUP_CUTIN_POSITION_Y = 300;
	public float LEVELUP_LIMINA_DELEY = 1.0f;
	[Header("【ドラゴン討伐後のお宝ゲット】")]
	public float DELEY_TREASURE_GET = 0.5f;
	[Header("【召喚バトル参加報酬演出】")]
	public float DELEY_GUILD_BATTLE_REWARD_LIMINA = 0.5f;

	/// <summary>
	/// Partitions 0, 1 and 2 give 90, 180 and 270 degrees. Any other id, including 3, gives 0.
	/// </summary>
	public static float CameraRotationY(int partitionId)
	{
		if(partitionId == 0)
		{
			return 90;
		}
		else if(partitionId == 1)
		{
			return 180;
		}
		else if(partitionId == 2)
		{
			return 270;
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// For partitions 0 to 2, the result is the negative of CameraRotationY for the same id. Any
	/// other id gives 0.
	/// </summary>
	public static float BgRotationY(int partitionId)
	{
		if(partitionId == 0)
		{
			return -90;
		}
		else if(partitionId == 1)
		{
			return -180;
		}
		else if(partitionId == 2)
		{
			return -270;
		}
		else
		{
			return 0;
		}
	}
	
	// isRight がtrueの時はスワイプで右に行った時。
	public static int NextPartId(bool isRight, int partitionId)
	{
		// Ids cycle through 0 to 3: right from 2 goes to 3, and from 3 wraps to 0. Any id of 3 or
		// above also goes to 0.
		if(isRight)
		{
			if(partitionId < 3)
			{
				return partitionId + 1;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			// Left from 0 wraps to 3, and any negative id also goes to 3.
			if(partitionId > 0)
			{
				return partitionId - 1;
			}
			else
			{
				return 3;
			}
		}
	}
}
