/*
 * Drives the single hero model. MyUpdate runs UpdateMe every frame. UpdateMe counts targets
 * (lock-on monsters, the monster being absorbed, or a waited-for treasure) and feeds the animator
 * parameters MonsterCount, IsLong and StartWith. It also turns the hero toward the target and
 * carries it during Jump, or walks it to a random point when nothing is targeted. Idle behaviour
 * is a chain of coroutines: idleWaitWalkOrSearch picks Walk or Search after a random wait, and
 * standToIdle sheathes the sword after attacking and restarts that chain. cancelWaitAnimation runs
 * before each restart, so at most one pending timer remains. Outside callers switch to item use,
 * running or winning, and the AnimMeEvent callbacks wired in Start report hits, search end and
 * stand.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HomeMeCtrl : HomeBehaviour
{
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private AnimMeEvent meEvent;
	[SerializeField]
	private TrailRenderer weaponTrailRenderer;
	[SerializeField]
	private GameObject backSword;
	[SerializeField]
	private GameObject handedSword;
	[SerializeField]
	private Renderer faceRenderer;

	
	// この主人公モデルのインスタンスは1つしかない前提で静的変数として扱うようにします。
	private static Vector3 homePosition;

	/// <summary>
	/// A value of -1 means "not computed for this jump". It is set on the first out-of-range Jump
	/// frame and cleared on any other frame.
	/// </summary>
	private float jumpSpeed = -1;
	private bool isHit;
	private bool isAttack;
	private Vector3? walkTargetPosition;
	private bool inJumpRange;
	private int monsterCount;
	private float distance;
	/// <summary>
	/// The coroutine handles are kept so cancelWaitAnimation can stop them.
	/// </summary>
	private IEnumerator beforeWaitWalkOrSearch;
	/// <summary>
	/// Holds the last idle choice, which keeps Search from being picked twice in a row.
	/// </summary>
	private ANIM_KIND beforeAnimKind;
	private IEnumerator beforeStandToIdle;
	private bool isAttackCancel;
	/// <summary>
	/// Counts attempts across CalcRandomPosition's recursion. It is reset before each new walk
	/// target.
	/// </summary>
	private int calcCount;

	// 宝物を続けて吸い込むために使う変数
	private Transform TreasureTransform{ get; set; }
	// 宝物を続けて吸い込む時のtrue, false
	public bool IsAttackingTreasure
	{
		get{ return TreasureTransform != null; }
	}

	private enum ANIM_KIND
	{
		Idle = 0,
		Stand = 1,
		Run = 2,
		UseItem = 3,
		Win = 4,
		Walk = 5,
		Search = 6,
	}

	private enum ANIM_TAG
	{
		Idle = 0,
		Stand = 1,
		AttackStart = 2,
		Jump = 3,
		AttackEnd = 4,
		Run = 5,
		Walk = 6,
		Search = 7,
		UseItem = 8,
	}

	//攻撃ｺﾝﾎﾞ用
	private enum ATK_TYPE {
		A = 1,
		B = 2
	}

	/// <summary>
	/// Reads the requested AnimKind parameter, not the playing state. Any value outside 1 to 6,
	/// including 0, reads as Idle.
	/// </summary>
	private ANIM_KIND CurrentAnimKind
	{
		get
		{
			int animKindValue = animator.GetInteger("AnimKind");
			if(animKindValue == 1)
			{
				return ANIM_KIND.Stand;
			}
			else if(animKindValue == 2)
			{
				return ANIM_KIND.Run;
			}
			else if(animKindValue == 3)
			{
				return ANIM_KIND.UseItem;
			}
			else if(animKindValue == 4)
			{
				return ANIM_KIND.Win;
			}
			else if(animKindValue == 5)
			{
				return ANIM_KIND.Walk;
			}
			else if(animKindValue == 6)
			{
				return ANIM_KIND.Search;
			}
			else
			{
				return ANIM_KIND.Idle;
			}
		}
	}

	/// <summary>
	/// Reads the tag of the state playing on layer 0, and the first matching tag wins. An untagged
	/// state reads as Idle.
	/// </summary>
	private ANIM_TAG CurrentAnim
	{
		get
		{
			AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
			if(state.IsTag("stand"))
			{
				return ANIM_TAG.Stand;
			}
			else if(state.IsTag("start"))
			{
				return ANIM_TAG.AttackStart;
			}
			else if(state.IsTag("jump"))
			{
				return ANIM_TAG.Jump;
			}
			else if(state.IsTag("end"))
			{
				return ANIM_TAG.AttackEnd;
			}
			else if(state.IsTag("run"))
			{
				return ANIM_TAG.Run;
			}
			else if(state.IsTag("idle"))
			{
				return ANIM_TAG.Idle;
			}
			else if(state.IsTag("walk"))
			{
				return ANIM_TAG.Walk;
			}
			else if(state.IsTag("use_item"))
			{
				return ANIM_TAG.UseItem;
			}
			else if(state.IsTag("search"))
			{
				return ANIM_TAG.Search;
			}
			else
			{
				return ANIM_TAG.Idle;
			}
		}
	}

	void Start()
	{
		// 180度回転する．この回転は読み込むたび行いたくないのでStart()に入れる．
		this.gameObject.transform.SetLocalEulerAngleY(180);

		// ホームの開始位置を保存します。
		homePosition = gameObject.transform.position;
		meEvent.OnMeHit += OnHit;
		meEvent.OnMeEndSearch += OnEndSearch;
		meEvent.OnMeStand += OnStand;
		
		// 最初は剣を収めておく。
		drawSword(false);
	}
	
	public void PlayWalkAround()
	{
		idleWaitWalkOrSearch();
	}

	public IEnumerator MyUpdate()
	{
		while(true)
		{
			this.UpdateMe();
			yield return null;
		}
	}
	
	public void UpdateMe()
	{
		// Example: with 2 locked-on monsters and an absorbed monster not yet damaged, the count
		// becomes 3.
		monsterCount = this.HomeQuestCtrl.LockonMonsterCtrls.Count;
		Transform actionTarget = null;

		if(this.HomeQuestCtrl.AttackMonsters.Count > 0)
		{
			// 今回吸い込むモンスターを取得
			HomeMonsterCtrl attackMonster = this.HomeQuestCtrl.AttackMonsters[0];
			// 今回吸い込むモンスターが、まだヒットしていないモンスターならモンスターの数を1足す
			int damagedHomeMonsterCount = (attackMonster != null && !attackMonster.IsDamaged) ? 1 : 0;
			monsterCount += damagedHomeMonsterCount;
			// 攻撃するオブジェクトに、吸い込んでいるモンスターをセット
			actionTarget = attackMonster.transform;
		}
		else if(TreasureTransform != null)
		{
			// A treasure is considered only when no monster is being absorbed. It counts as one
			// target so the attack animations start.
			++monsterCount;
			// 攻撃するオブジェクトに、吸い込んでいる宝物をセット
			actionTarget = TreasureTransform;
		}

		// This is reset every frame, so IsLong stays true whenever there is no target.
		inJumpRange = false;
		// モンスターが近くにいるかどうか
		if(actionTarget != null)
		{
			if(CurrentAnim == ANIM_TAG.Stand)
			{
				// Range's upper bound is exclusive for ints. With two ATK_TYPE names this is
				// Range(1, 3), which gives A (1) or B (2).
				int startWithType = UnityEngine.Random.Range(1, 1 + System.Enum.GetNames(typeof(ATK_TYPE)).Length);
				animator.SetInteger("StartWith", startWithType);
			}
			// Having a target interrupts any walk.
			walkEnd();
			distance = Vector3.Distance(actionTarget.position, gameObject.transform.position);
			inJumpRange = distance < WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_RANGE_JUMP;
			Vector3 targetVec = (actionTarget.position - transform.position); //モンスター方向のベクトルを取得
			float step = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_SPEED_ROTATE_ATTACK * Time.deltaTime;
			// RotateTowards takes radians. With the default 60 at 60 fps the hero turns at most 1
			// radian per frame.
			transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, targetVec, step, 0.0f));

			if(CurrentAnim == ANIM_TAG.Jump && !inJumpRange)
			{
				if(jumpSpeed == -1)
				{
					// This is computed once per jump, so speed does not change as the gap closes.
					// Defaults with distance 4 give (4 − 1) / 10 / 0.2 = 1.5.
					jumpSpeed = (distance - WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_RANGE_ATTACK) / WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_SPEED_MOVE_JUMP / 0.2f;
				}
				animator.speed = jumpSpeed;
			}
			else
			{
				jumpSpeed = -1;
				animator.speed = 1;
			}

			if(CurrentAnim == ANIM_TAG.Jump)
			{
				// The goal point lies ME_RANGE_ATTACK short of the target. With distance 4 it is
				// 3/4 of the way there. When closer than that range, the factor is negative and
				// the point lies behind the hero.
				Vector3 moveToPos = transform.position + targetVec * ((distance - WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_RANGE_ATTACK) / distance);
				float delta = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_SPEED_MOVE_JUMP * Time.deltaTime;
				transform.position = Vector3.MoveTowards(transform.position, moveToPos, delta);
			}
		} else
		// モンスターがいない状態で歩いている場合、目標位置へ移動
		if(CurrentAnim == ANIM_TAG.Walk){
			if(walkTargetPosition == null)
			{
				calcCount = 0;
				// The int Range(1, 3) gives a walk radius of 1 or 2.
				walkTargetPosition = CalcRandomPosition(UnityEngine.Random.Range(1, 3));
			}
			Vector3 targetVec = (walkTargetPosition.Value - transform.localPosition); //目標位置方向のベクトルを取得
			float step = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_SPEED_ROTATE * Time.deltaTime;
			transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, targetVec, step, 0.0f));
			
			// The hero walks at half the monster walk rate, which is 0.5 units per second with the
			// default of 1.
			step = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_WALK_DISTANCE * Time.deltaTime / 2;
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, walkTargetPosition.Value, step);
			
			// targetVec is measured before the move, so arrival is noticed one frame after
			// reaching the point, and the idle chain then restarts.
			if(targetVec.magnitude < 0.01f)
			{
				walkEnd();
				idleWaitWalkOrSearch();
			}
		}

		// 剣の軌跡をﾌｨﾆｯｼｭ時のみ表示する．
		if (weaponTrailRenderer != null) {
			weaponTrailRenderer.enabled = (CurrentAnim == ANIM_TAG.AttackEnd);
		}

		animator.SetBool("IsLong", !inJumpRange); 

		// A nonzero change is held back while a finishing swing plays, but a drop to zero passes
		// at once.
		if(monsterCount == 0 || CurrentAnim != ANIM_TAG.AttackEnd){ //急変化に対応出来ない感じなので，ﾌｨﾆｯｼｭ陥る前にすべき．
			animator.SetInteger("MonsterCount", monsterCount);
		}
		
		// isAttack detects edges, so the sword is drawn once when targets appear and standToIdle
		// starts once when they are gone.
		if(monsterCount > 0)
		{
			if(isAttack == false)
			{
				isAttack = true;
				// 剣を取り出す。
				drawSword(true);
			}
		}
		else
		{
			if(isAttack == true)
			{
				isAttack = false;
				
				// 攻撃していたのにモンスターがいなくなったならstandToIdle()を呼ぶ。
				standToIdle();
			}
		}
	}

	/// <summary>
	/// This has no effect unless the Walk state is playing, so other paths call it freely.
	/// </summary>
	private void walkEnd()
	{
		if(CurrentAnim != ANIM_TAG.Walk)
			return;
			
		walkTargetPosition = null;
		
		SetAnimKind(ANIM_KIND.Idle);
	}
	
	/// <summary>
	/// Idle is set at once, while the Walk-or-Search choice waits for the coroutine.
	/// </summary>
	private void idleWaitWalkOrSearch()
	{
		cancelWaitAnimation();
		
		beforeWaitWalkOrSearch = idleWaitWalkOrSearchImpl();
		StartCoroutine(beforeWaitWalkOrSearch);
		SetAnimKind(ANIM_KIND.Idle);
	}
	
	IEnumerator idleWaitWalkOrSearchImpl()
	{
		// The bounds are ints with an exclusive max, so defaults 1 and 4 give waits of 1, 2 or 3
		// seconds.
		yield return new WaitForSeconds((float)UnityEngine.Random.Range(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_IDLE_TIME_MIN, WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_IDLE_TIME_MAX));
		
		// If targets appeared or the state changed during the wait, the chain simply ends, and a
		// later event must restart it.
		if(monsterCount == 0 && CurrentAnim == ANIM_TAG.Idle)
		{
			if(beforeAnimKind != ANIM_KIND.Search && UnityEngine.Random.value < WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_IDLE_TO_SEARCH_RATE)
			{
				SetAnimKind(ANIM_KIND.Search);
				beforeAnimKind = ANIM_KIND.Search;
			}
			else
			{
				SetAnimKind(ANIM_KIND.Walk);
				beforeAnimKind = ANIM_KIND.Walk;
			}
		}
	}
	
	private void standToIdle()
	{
		cancelWaitAnimation();
		
		beforeStandToIdle = standToIdleImpl();
		StartCoroutine(beforeStandToIdle);
	}
	
	IEnumerator standToIdleImpl()
	{
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_STAND_TO_IDLE_DELEY);
		
		// After the delay (default 2 s), the sword is sheathed only if no attack resumed and the
		// hero still stands.
		if(isAttack == false && CurrentAnim == ANIM_TAG.Stand)
		{
			// 剣を収める。
			drawSword(false);
		
			idleWaitWalkOrSearch();
		}
	}
	
	private void OnHit()
	{
		// Hits are ignored from AttackCancel until RunEnd clears the flag.
		if(isAttackCancel)
			return;
	
		isHit = true;

		// ジャンプ攻撃が入ったタイミングで、モンスターにアニメーションや衝撃を加える
		this.HomeQuestCtrl.AttackHit();
	}

	void OnStand()
	{
		animator.SetInteger("AnimKind", (int)ANIM_KIND.Stand);
	}

	private void OnEndSearch()
	{
		idleWaitWalkOrSearch();
	}
	
	// スライムパウダー投げる直前
	public IEnumerator ThrowPowder()
	{
		cancelWaitAnimation();

		// 移動中かもしれないのでﾎｰﾑﾎﾟｼﾞするため．
		walkEnd();
		SetAnimKind(ANIM_KIND.UseItem);

		// The hero faces the position saved in Start before throwing.
		transform.rotation = Quaternion.LookRotation(homePosition - transform.position);
		// 剣を収めておく。
		drawSword(false);
		
		yield return new WaitForSeconds(0.416f);
		SetAnimKind(ANIM_KIND.Idle);
	}

	// スライムパウダー投げ終えた直後
	public void OnEndPowder()
	{
		idleWaitWalkOrSearch();
	}

	public bool IsRun()
	{
		// Checking both the playing tag and the requested kind also counts a run whose state has
		// not begun yet.
		return (CurrentAnim == ANIM_TAG.Run || CurrentAnimKind == ANIM_KIND.Run);
	}

	public void AttackCancel()
	{
		isAttackCancel = true;
	}

	public void RunStart()
	{	
		cancelWaitAnimation();
			
		// 移動中かもしれないのでホームポジするため。
		walkEnd();
	
		drawSword(false);
		SetAnimKind(ANIM_KIND.Run);
		// Play jumps straight to the run state instead of waiting for an animator transition.
		animator.Play("run");
	}

	private void cancelWaitAnimation()
	{
		if(beforeWaitWalkOrSearch != null)
		{
			StopCoroutine(beforeWaitWalkOrSearch);
			beforeWaitWalkOrSearch = null;
		}
		
		if(beforeStandToIdle != null)
		{
			StopCoroutine(beforeStandToIdle);
			beforeStandToIdle = null;
		}
	}
	
	public void RunEnd()
	{
		isAttackCancel = false;
		idleWaitWalkOrSearch();
	}

	// 剣を収めたり取り出したりする。
	private void drawSword(bool isDraw)
	{
		backSword.SetActive(!isDraw);
		handedSword.SetActive(isDraw);
	}

	/// <summary>
	/// x² + y² = distance², so the candidate lies on a circle of that radius around the current
	/// local position, in a random quadrant. For distance 2 with x² = 1, the offset is (±1, ±1.73).
	/// </summary>
	private Vector3 CalcRandomPosition(float distance)
	{ 
		calcCount ++;
	
		float d2 = (float)Math.Pow(distance, 2);
		float x2 = UnityEngine.Random.Range(0, d2);
		float y2 = d2 - x2;
		float x = (float)Math.Sqrt(x2);
		float y = (float)Math.Sqrt(y2);
		
		if(UnityEngine.Random.value < 0.5f)
			x *= -1;
			
		if(UnityEngine.Random.value < 0.5f)
			y *= -1;

		Vector3 candicatePosition = gameObject.transform.localPosition + new Vector3(x, 0, y);
		
		if(this.HomeQuestCtrl.IsInArea(candicatePosition))
			return candicatePosition;
		
		// After 15 failed attempts, the current position is returned. The walk's targetVec is then
		// near zero, so it ends on the next frame.
		if(calcCount < 15)
			return CalcRandomPosition(distance);
			
		return transform.localPosition;
	}

	public void WinStart()
	{
		SetAnimKind(ANIM_KIND.Win);
		drawSword(true);
	}
	
	public void WinEnd()
	{
		SetAnimKind(ANIM_KIND.Idle);
		drawSword(false);
	}

	private void SetAnimKind(ANIM_KIND animKind)
	{
		animator.SetInteger("AnimKind", (int)animKind);
	}

	/// <summary>
	/// While TreasureTransform is set, UpdateMe treats it as a target. This waits until
	/// ClearWaitForAttackTresure empties it.
	/// </summary>
	public IEnumerator WaitForAttackedTreasure(Transform treasureTransform)
	{
		TreasureTransform = treasureTransform;
		while(TreasureTransform != null)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Returns true only if a treasure wait was actually cleared.
	/// </summary>
	public bool ClearWaitForAttackTresure()
	{
		if(TreasureTransform != null)
		{
			TreasureTransform = null;
			return true;
		}
		return false;
	}
}
