using UnityEngine;

/// <summary>
/// 全員戦場に立っているかどうかを表示するクラス
/// ゲスト用
/// </summary>
public class AllFrontCtrl : GuildBattleCtrlBase  
{
	/// <summary>
	/// The stauts all front.
	/// </summary>
	[SerializeField]
	GameObject stautsAllFront;

	/// <summary>
	/// The player status label.
	/// </summary>
	[SerializeField]
	UILabel playerStatusLabel;

	/// <summary>
	/// The enemy status label.
	/// </summary>
	[SerializeField]
	UILabel enemyStatusLabel;

	/// <summary>
	/// 全員戦場に立っているかどうかを表示しているかどうか
	/// </summary>
	bool isAllFront;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init()
	{
		// The panel is turned on only here. It stays in its scene state otherwise, and
		// AlwaysUpdate skips it.
		if (GuildDataManager.Instance.IsAllFront()) {
			isAllFront = true;
			// 全員戦場では表示する
			stautsAllFront.SetActive(true);
		}
	}

	/// <summary>
	/// Always Updateに呼ぶ
	/// </summary>
	public override void AlwaysUpdate()
	{
		if (!isAllFront) {
			return;
		}

		updateStatusAllFront();
	}

	/// <summary>
	/// The sync update for all front.
	/// </summary>
	public override void SyncUpdate()
	{
	}

	/// <summary>
	/// The update status all front.
	/// </summary>
	void updateStatusAllFront()
	{
		// Shown as alive front count over total members, e.g. 12/20, for each side.
		playerStatusLabel.text = GuildDataManager.Instance.AliveAllyFrontCount + "/" + GuildDataManager.Instance.GuildBattle.UsersCount;
		enemyStatusLabel.text = GuildDataManager.Instance.AliveEnemyFrontCount + "/" + GuildDataManager.Instance.GuildBattle.Enemy.AsMatch().UsersCount;
	}
}
