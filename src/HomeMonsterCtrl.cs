/*
 * Drives one wandering monster in a home quest area. Init binds it to a MySlime, rolls its drop
 * and experience, finds the model's animator and event component, and hooks the animation-end
 * callbacks. An owner calls UpdateMonster each frame to turn and move the object toward
 * targetPosition according to aliveState. Animation-end events call SetNextAction, which picks
 * Walk, Idle or Jump by weighted chance. Lockon freezes wandering until ClearLockon, and
 * setDamaged plays a death animation whose end event hides the object and marks it dead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeMonsterCtrl : HomeBehaviour {
	[SerializeField]
	Collider collider;
	[SerializeField]
	GameObject lockOnObject;
	[SerializeField]
	GameObject deathObjectPrefab;
	public int partitionId;
	/// <summary>
	/// Shared by all instances and used only to give each initialized object a distinct name.
	/// </summary>
	static int count;
	/// <summary>
	/// Starts as None (0), which UpdateMonster treats as "do nothing" until a state is set.
	/// </summary>
	ALIVE_STATE aliveState;
	Vector3 centerPosition;
	GameObject monsterObject;
	GameObject shadowObject;
	Transform lockOnBillboad;
	GameObject deathObject;
	Animator animator;
	AnimMonsterEvent monsterEvent;
	/** 初期化. */
	bool initialized;
	/** ダメージ. */
	bool isDamaged;
	/** 死亡. */
	bool isDead;
	Hashtable dropItem;
	int exp;
	MySlime mySlime;
	/// <summary>
	/// Model offset captured in Init and restored by setDamaged.
	/// </summary>
	Vector3 defaultMonsterObjectPosition;
	/// <summary>
	/// Flipped on every CalcRandomPosition call, so every second movement target is the center.
	/// </summary>
	bool isReturnToCenter;
	Vector3 targetPosition;
	/** 経験値. */
	public int Exp {
		get {
			return exp;
		}
	}
	/** ユーザースライム. */
	public MySlime UserSlime {
		get {
			return this.mySlime;
		}
	}
	/** 初期化. */
	public bool IsInitialized {
		get {
			return this.initialized;
		}
	}
	/** 中央位置. */
	public Vector3 CenterPosition {
		get {
			return this.centerPosition;
		}
	}
	/** ドロップアイテム タイプ. */
	public HOME_ITEM_TYPE ItemType {
		get {
			// Only valid after Init has filled dropItem; the stored values are unboxed as int.
			return (HOME_ITEM_TYPE)(int)this.dropItem[global::UserSlime.kItemType];
		}
	}
	/** ドロップアイテム 数. */
	public int ItemAmount {
		get {
			return (int)this.dropItem[global::UserSlime.kItemAmount];
		}
	}
	/** ダメージ. */
	public bool IsDamaged {
		get {
			return this.isDamaged;
		}
	}
	/** 死亡. */
	public bool IsDead {
		get {
			return this.isDead;
		}
	}

	/** スポーン. */
	public bool IsSpawned {
		get {
			// False before Init, while monsterObject is still null, and while the model is
			// inactive.
			return this.monsterObject != null && this.monsterObject.activeSelf;
		}
	}

	//==============================
	// 宣言: フェーズ
	//==============================
	enum ALIVE_STATE {
		None = 0,
		Walk,
		Idle,
		Jump,
		Spawn,
		Lockon
	}

	/**
	 * アクティブ通知.
	 * 
	 * 
	 * @return void
	 */
	void OnEnable() {
		// Unity can call this before Init has run, when there is nothing to resume yet. On later
		// reactivation it starts a fresh weighted choice.
		if (!this.initialized) {
			return;
		}
		this.SetNextAction(false);
	}



	/**
	 * 初期化.
	 * 
	 * @param partitionId 仕切id
	 * @param mySlime	 スライム
	 * @param isSpawn	 bool	スポーン
	 * @return void
	 */
	public void Init(int partitionId, MySlime mySlime, bool isSpawn, Dictionary<int, GameObject> slimeGameObjectDict) {
		
		this.gameObject.name = "slime_" + count;
		count++;
		this.mySlime = mySlime;

		this.partitionId = partitionId;
		this.dropItem = mySlime.DropItem();	// ドロップアイテムの決定
		this.exp = MySlimeBehavior.ExpRandomized(mySlime);	// 経験値の決定
		this.centerPosition = this.gameObject.transform.localPosition;
		// The dictionary must contain the slime's Id, or the indexer throws KeyNotFoundException.
		// The returned model must have a SlimeShadow child, an Animator and an AnimMonsterEvent.
		this.monsterObject = mySlime.Init(this.gameObject, slimeGameObjectDict[this.mySlime.Slime.Id]);	// GameObjectの取得
		
		shadowObject = this.monsterObject.transform.Find("SlimeShadow").gameObject;
		this.animator = this.monsterObject.GetComponent<Animator>();
		this.monsterEvent = this.monsterObject.GetComponent<AnimMonsterEvent>();
		this.defaultMonsterObjectPosition = this.monsterObject.transform.localPosition;
		
		this.monsterEvent.OnMonsterIdleEnd    = this.OnIdleEnd;
		this.monsterEvent.OnMonsterJumpPreEnd = this.OnJumpPreEnd;
		this.monsterEvent.OnMonsterJumpEnd    = this.OnJumpEnd;
		this.monsterEvent.OnMonsterDeathEnd   = this.OnDeathEnd;

		// An inactive object only gets a random facing here; its first action is chosen in
		// OnEnable once it is activated, since initialized is true by then.
		if (!this.gameObject.activeInHierarchy) {
			this.transform.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
		}
		else {
			if (isSpawn) {
				this.spawn();
			}
			else {
				this.transform.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
				// Passing true means the first choice can be Walk or Idle but never Jump.
				this.SetNextAction(true);
			}
		}
		
		// The death effect is created hidden; setDamaged shows it.
		this.deathObject = WhCommon.AddChild(this.gameObject, this.deathObjectPrefab);
		this.deathObject.SetActive(false);

		this.initialized = true;
	}


	/**
	 * スポーン.
	 * 
	 * @return void
	 */
	void spawn() {
		// Places the monster at a random point within MONSTER_SPAWN_RADIUS and walks it toward its
		// center. The animator speed of 2 pairs with the doubled step that UpdateMonster uses in
		// the Spawn state.
		this.targetPosition = this.centerPosition;
		Vector3 spawnPos = HomeQuestUtil.CalcSlimeSpawnPos(this.centerPosition, WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_SPAWN_RADIUS);
		this.gameObject.transform.localPosition = spawnPos;
		this.transform.rotation = Quaternion.LookRotation(
			Vector3.RotateTowards(this.transform.forward, this.targetPosition, 100, 0)
			);
		
		this.aliveState = ALIVE_STATE.Spawn;
		this.animator.SetTrigger("spawn");

		this.animator.SetBool("IsMoving", true);
		this.animator.speed = 2;
	}


	/**
	 * 生存時.
	 * 
	 * @param me 主人公
	 * @return void
	 */
	public void UpdateMonster(HomeMeCtrl me) {
		if (this.aliveState == ALIVE_STATE.None) {
			return;
		}

		// Stays zero in Idle, so the turn and move below do nothing in that state.
		Vector3 targetDirection = new Vector3(0, 0, 0);
		if (this.aliveState == ALIVE_STATE.Lockon)
		{
			// In Lockon the position is frozen. The model's forward is set along the line from the
			// player to the monster, and the billboard's forward along the line from the camera.
			this.monsterObject.transform.rotation = Quaternion.LookRotation(monsterObject.transform.position - this.HomeQuestCtrl.MeCtrl.transform.position);
			this.lockOnBillboad.rotation = Quaternion.LookRotation(lockOnBillboad.position - GameObject.FindWithTag("QuestMainCamera").transform.position);
		}
		else
		{
			if (this.aliveState == ALIVE_STATE.Walk ||
				this.aliveState == ALIVE_STATE.Spawn ||
				this.aliveState == ALIVE_STATE.Jump) {
				targetDirection = this.transform.localPosition - this.targetPosition;
			}

			// Caps the turn to MONSTER_SPEED_ROTATE radians per second.
			float step = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_SPEED_ROTATE * Time.deltaTime;
			Vector3 newDir = Vector3.RotateTowards(this.transform.forward, targetDirection, step, 0);
			this.transform.rotation = Quaternion.LookRotation(newDir);

			if (this.aliveState == ALIVE_STATE.Idle) {
				return;
			}
			else if (this.aliveState == ALIVE_STATE.Walk) {
				// Walk covers half of MONSTER_ANIM_WALK_DISTANCE per second, Spawn double, and
				// Jump the full jump distance. For example, a walk distance of 2 gives 1 unit per
				// second for Walk and 4 for Spawn.
				step = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_WALK_DISTANCE * Time.deltaTime / 2.0f;
			}
			else if (this.aliveState == ALIVE_STATE.Spawn) {
				step = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_WALK_DISTANCE * Time.deltaTime * 2.0f;
			}
			else if (this.aliveState == ALIVE_STATE.Jump) {
				step = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_JUMP_DISTANCE * Time.deltaTime;
			}
			this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, this.targetPosition, step);

			// targetDirection was measured before this frame's move, so Idle is entered on the
			// frame after arrival. Idle also resets the animator speed that spawn raised to 2.
			if (targetDirection.magnitude < 0.01f) {
				this.SetAliveState(ALIVE_STATE.Idle);
			}
		}
	}

	/**
	 * Collider
	 * 
	 * 
	 * @return Collider
	 */
	public Collider GetCollider() {
		return collider;
	}
	
	
	/**
	 * 次のアクション.
	 * 
	 * @param isFirst bool	 first
	 * @return void
	 */
	void SetNextAction(bool isFirst) {
		if (this.aliveState == ALIVE_STATE.Lockon)
		{
			return;
		}
		// Weighted roll. For example, with weights walk 5, idle 3 and jump 2, a roll in 0–5 gives
		// Walk, 5–8 gives Idle and 8–10 gives Jump. With isFirst true, the Jump band also gives
		// Idle.
		float ratio = UnityEngine.Random.value * (WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_PROB_WALK
					+ WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_PROB_IDLE
					+ WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_PROB_JUMP);
		if (ratio < WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_PROB_WALK) {
			this.SetAliveState(ALIVE_STATE.Walk);
		}
		else if (isFirst || ratio < WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_PROB_WALK + WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_PROB_IDLE) {
			this.SetAliveState(ALIVE_STATE.Idle);
		}
		else {
			this.SetAliveState(ALIVE_STATE.Jump);
		}
	}


	/**
	 * 次の状態.
	 * 
	 * @param aliveState ALIVE_STATE	 next 状態
	 * @return void
	 */
	void SetAliveState(ALIVE_STATE aliveState) {
		// On an inactive object the call is ignored and aliveState keeps its old value.
		if (!this.gameObject.activeInHierarchy) {
			return;
		}
		// The animator's AliveState integer mirrors the enum's numeric values.
		this.animator.SetInteger("AliveState", (int)aliveState);
		this.aliveState = aliveState;
		switch (aliveState) {
			case ALIVE_STATE.Walk:
				this.targetPosition = this.CalcRandomPosition(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_WALK_DISTANCE);
				this.animator.SetBool("IsMoving", true);
				this.animator.SetInteger("AliveState", (int)aliveState);
				break;
			case ALIVE_STATE.Jump:
				this.targetPosition = this.CalcRandomPosition(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ANIM_JUMP_DISTANCE);
				break;
			// Idle keeps the previous targetPosition, which the monster has already reached.
			case ALIVE_STATE.Idle:
				this.animator.speed = 1;
				this.animator.SetBool("IsMoving", false);
				break;
		}
	}
	

	/**
	 * 次の位置計算.
	 * 
	 * @param distance float	 距離
	 * @return Vector3
	 */
	Vector3 CalcRandomPosition(float distance) {
		// Alternates results: a random point on one call and the center on the next.
		if (isReturnToCenter)
		{
			isReturnToCenter = false;
			return this.centerPosition;
		}
		else
		{
			isReturnToCenter = true;
		}

		Vector3 pos = this.gameObject.transform.localPosition;
		var loopCount = 0;
		do {
			loopCount++;
			// Because x² + z² equals distance², the point lies on a circle of that radius around
			// the current position, in a random quadrant. For example, distance 2 and xSqr 1 give
			// x = ±1 and z = ±√3.
			double pow = Math.Pow(distance, 2);
			float xSqr = UnityEngine.Random.Range(0, (float)pow);
			float zSqr = (float)pow - xSqr;
			float x = (float)Math.Sqrt(xSqr);
			float z = (float)Math.Sqrt(zSqr);
			if (UnityEngine.Random.value < 0.5f) {
				x = x * -1;
			}
			if (UnityEngine.Random.value < 0.5f) {
				z = z * -1;
			}
			pos = this.gameObject.transform.localPosition + new Vector3(x, 0, z);
		}
		while (this.HomeQuestCtrl.IsInArea(pos) == false && loopCount < WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.EXEC_LOOP_COUNT_MAX);

		return pos;
	}
	

	/**
	 * ダメージ.
	 * 
	 * 
	 * @return void
	 */
	
	public void setDamaged()
	{
		// Snaps the model back to its rest offset and faces it along the player-to-monster line.
		// It then starts the DeathType 2 animation and hides the lock-on marker; aliveState is
		// left as it was.
		this.monsterObject.transform.localPosition = this.defaultMonsterObjectPosition;
		this.monsterObject.transform.rotation = Quaternion.LookRotation(monsterObject.transform.position - this.HomeQuestCtrl.MeCtrl.transform.position);
		this.animator.SetInteger("DeathType", 2);
		deathObject.SetActive(true);
		isDamaged = true;
		this.animator.SetBool("IsDamaged", true);
		lockOnObject.SetActive(false);
	}


	/**
	 * ロックオン.
	 * 
	 * 
	 * @return void
	 */
	public void Lockon() {
		// Repeated calls while already locked on do nothing.
		if (this.aliveState == ALIVE_STATE.Lockon)
		{
			return;
		}
		this.mySlime.Lockon(this.partitionId);
		this.shadowObject.SetActive(false);
		this.animator.speed = 1;
		this.aliveState = ALIVE_STATE.Lockon;
		// The collider is turned off so the locked monster cannot be hit or selected again until
		// ClearLockon.
		this.collider.enabled = false;

		lockOnObject.SetActive(true);
		// The integer Range excludes its maximum, so one of Billbord01 to Billbord03 is shown.
		var num = UnityEngine.Random.Range(1, 4);
		var lockonBillboard = string.Format("Billbord{0:00}", num);
		lockOnObject.transform.Find(lockonBillboard).gameObject.SetActive(true);
		lockOnBillboad = lockOnObject.transform.Find(lockonBillboard);
	}
	

	/**
	 * ロックオン解除.
	 * 
	 * 
	 * @return void
	 */
	public void ClearLockon() {
		if (this.aliveState != ALIVE_STATE.Lockon)
		{
			return;
		}
		// Leaves Lockon before calling SetNextAction, whose Lockon guard would otherwise block the
		// new choice.
		this.aliveState = ALIVE_STATE.None;
		this.collider.enabled = true;
		lockOnObject.SetActive(false);
		this.SetNextAction(false);
	}



	/**
	 * anim通知: Idle終了.
	 * 
	 * 
	 * @return void
	 */
	void OnIdleEnd() {
		this.SetNextAction(false);
	}

	/**
	 * anim通知: jump前終了.
	 * 
	 * 
	 * @return void
	 */
	void OnJumpPreEnd() {
		// For Jump, the next action is chosen when the pre-jump part of the animation ends, not
		// when the jump ends.
		if (this.aliveState == ALIVE_STATE.Lockon)
		{
			return;
		}
		this.SetNextAction(false);
	}

	/**
	 * anim通知: jum終了.
	 * 
	 * 
	 * @return void
	 */
	void OnJumpEnd() {}

	/**
	 * anim通知: 死亡終了.
	 * 
	 * 
	 * @return void
	 */
	void OnDeathEnd() {
		// The death animation's end event makes IsDead true and deactivates the whole object.
		this.gameObject.SetActive(false);
		this.isDead = true;
	}
}
