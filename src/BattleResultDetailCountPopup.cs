/// ------------------------------------------------------------------------------------
///
/// バトル結果詳細集計ポップアップクラス
///
/// ------------------------------------------------------------------------------------
using System;
using System.Collections;
using UnityEngine;


/// ------------------------------------------------------------------------------------
/// クラス定義
/// ------------------------------------------------------------------------------------
public class BattleResultDetailCountPopup : BasePopup
{
	/* ギルドの結果 */
	[SerializeField]
	[Header("【ギルドの結果】")]
	UILabel guildMaxDamageLabel;

	/// <summary>
	/// Like the other guild labels, this one is written only by InitGuild, from the guild-wide
	/// history.
	/// </summary>
	[SerializeField]
	UILabel guildMaxYellLabel;

	[SerializeField]
	UILabel guildMaxAssaultCombosLabel;

	[SerializeField]
	UILabel guildMaxYellCombosLabel;

	[SerializeField]
	UILabel guildStunCountLabel;

	[SerializeField]
	UILabel guildCriticalCountLabel;

	/* 個人の結果 */
	[SerializeField]
	[Header("【個人の結果】")]
	UILabel personalResultLabel1;

	/// <summary>
	/// Personal result labels 1 to 7 are reused: in the front layout the rows hold damage, stun,
	/// assault and magic figures, and in the back layout they hold yell, damage, stun, shoot and
	/// yell-count figures.
	/// </summary>
	[SerializeField]
	UILabel personalResultLabel2;
	
	[SerializeField]
	UILabel personalResultLabel3;
	
	[SerializeField]
	UILabel personalResultLabel4;
	
	[SerializeField]
	UILabel personalResultLabel5;
	
	[SerializeField]
	UILabel personalResultLabel6;
	
	/// <summary>
	/// Row 7 is filled only in the back layout. InitFront sets it to an empty string, and InitEmpty
	/// does the same when isFront is true.
	/// </summary>
	[SerializeField]
	UILabel personalResultLabel7;

	/* 個人の順位 */
	[SerializeField]
	UILabel personalRankingLabel1;
	
	/// <summary>
	/// Ranking labels are written with raw numbers first and only get their "位" suffix afterwards
	/// in UpdateRankingLabel.
	/// </summary>
	[SerializeField]
	UILabel personalRankingLabel2;

	[SerializeField]
	UILabel personalRankingLabel3;
	
	[SerializeField]
	UILabel personalRankingLabel4;
	
	[SerializeField]
	UILabel personalRankingLabel5;
	
	[SerializeField]
	UILabel personalRankingLabel6;
	
	/// <summary>
	/// In the front layout this stays empty, and Replace0Rank leaves empty text alone, so the row
	/// shows nothing.
	/// </summary>
	[SerializeField]
	UILabel personalRankingLabel7;
	
	/* 背景 */
	[SerializeField]
	UISprite personalResultFrontBGSprite;
	
	/// <summary>
	/// Shown only when the user's history is not front. The front sprite is its counterpart, and
	/// Init toggles both together.
	/// </summary>
	[SerializeField]
	UISprite personalResultBackBGSprite;
	
	/// ------------------------------------------------------------------------------------
	/// 初期化

	/// ------------------------------------------------------------------------------------
	public override void Init (Hashtable param)
	{
		// Without a parameter table holding "GuildBattleHistory", nothing is written, so every
		// label and both background sprites keep the text and state they have in the prefab.
		if (param != null && param["GuildBattleHistory"] != null) {
			// The explicit cast throws InvalidCastException if the table holds some other type
			// under this key.
			GuildBattleHistory guildBattleHistory = (GuildBattleHistory)param ["GuildBattleHistory"];
			
			/* ギルドの結果 */
			InitGuild (guildBattleHistory);

			/* 個人の結果 */
			UserGuildBattleHistory userGuildBattleHistory = guildBattleHistory.CurrentUserGuildBattleHistory;

			// If there is no current user's history, only the guild half is filled; the personal
			// labels and both background sprites are left untouched.
			if (userGuildBattleHistory != null) {
				
				// A user who did not join gets placeholder zeros and dashes from InitEmpty.
				// UpdateRankingLabel is not called on this path, so those dashes get no rank
				// suffix.
				if (!userGuildBattleHistory.IsJoined ()) {
	//				初期化
					InitEmpty (userGuildBattleHistory.IsFront());
				} else if (userGuildBattleHistory.IsFront ()) {
					// Front and back layouts share the same seven result and seven ranking labels.
					// Which statistic each row means depends on whether InitFront or InitBack
					// wrote it.
					InitFront (userGuildBattleHistory);
					// This must run after InitFront because it rewrites the text that InitFront
					// just put in the ranking labels, e.g. "3" becomes "3位".
					UpdateRankingLabel ();
				} else {
					InitBack (userGuildBattleHistory);
					UpdateRankingLabel ();
				}

				// The front and back sprites are set from the same IsFront value, so exactly one
				// of them is active, even for a user who did not join.
				personalResultFrontBGSprite.gameObject.SetActive (userGuildBattleHistory.IsFront ());
				
				personalResultBackBGSprite.gameObject.SetActive (!userGuildBattleHistory.IsFront ());
}
		}
	}

	/// ------------------------------------------------------------------------------------
	/// ギルドの初期化処理

	/// ------------------------------------------------------------------------------------
	void InitGuild (GuildBattleHistory guildBattleHistory)
	{
		// Each guild-wide statistic is shown as its plain ToString value with no rank suffix. The
		// caller has already checked that the history is not null.
		guildMaxDamageLabel.text = guildBattleHistory.MaxDamage.ToString ();

		guildMaxYellLabel.text = guildBattleHistory.MaxYell.ToString ();

		guildMaxAssaultCombosLabel.text = guildBattleHistory.MaxAssaultCombo.ToString ();

		guildMaxYellCombosLabel.text = guildBattleHistory.MaxYellCombo.ToString ();

		guildStunCountLabel.text = guildBattleHistory.StunCount.ToString ();

		guildCriticalCountLabel.text = guildBattleHistory.CriticalCount.ToString ();
	}
	
	/// ------------------------------------------------------------------------------------
	/// 先方あり時の表示更新

	/// ------------------------------------------------------------------------------------
	void InitFront (UserGuildBattleHistory userGuildBattleHistory)
	{
		//	与えたダメージ
		personalResultLabel1.text = userGuildBattleHistory.GivenDamage.ToString ();
		
		//	受けたダメージ
		personalResultLabel2.text = userGuildBattleHistory.ReceivedDamage.ToString ();
		
		//	最高打点
		personalResultLabel3.text = userGuildBattleHistory.MaxDamage.ToString ();
		
		//	与えた気絶
		personalResultLabel4.text = userGuildBattleHistory.GivenStunCount.ToString ();
		
		//	気抹強
		personalResultLabel5.text = userGuildBattleHistory.AssaultCount.ToString ();

		//	魔法
		personalResultLabel6.text = userGuildBattleHistory.MagicCount.ToString ();

		//	叫び
		personalResultLabel7.text = string.Empty;


		//	与えたダメージ順位
		personalRankingLabel1.text = userGuildBattleHistory.GivenDamageRank.ToString ();
		
		//	受けたダメージ順位
		personalRankingLabel2.text = userGuildBattleHistory.ReceivedDamageRank.ToString ();
		
		//	最高打点順位
		personalRankingLabel3.text = userGuildBattleHistory.MaxDamageRank.ToString ();
		
		//	与えた気絶
		personalRankingLabel4.text = userGuildBattleHistory.GivenStunCountRank.ToString ();
		
		//	気抹強順位
		personalRankingLabel5.text = userGuildBattleHistory.AssaultCountRank.ToString ();
		
		//	魔法順位
		personalRankingLabel6.text = userGuildBattleHistory.MagicCountRank.ToString ();
		
		//	叫び順位
		personalRankingLabel7.text = string.Empty;
	}
	
	/// ------------------------------------------------------------------------------------
	/// 後方ありの処理

	/// ------------------------------------------------------------------------------------
	void InitBack (UserGuildBattleHistory userGuildBattleHistory)
	{
		//	与えた叫び
		personalResultLabel1.text = userGuildBattleHistory.GivenYell.ToString ();
		
		//	最高叫び
		personalResultLabel2.text = userGuildBattleHistory.MaxYell.ToString ();
		
		//	与えたダメージ
		personalResultLabel3.text = userGuildBattleHistory.GivenDamage.ToString ();
		
		//	最高打点
		personalResultLabel4.text = userGuildBattleHistory.MaxDamage.ToString ();
		
		//	与えた気絶
		personalResultLabel5.text = userGuildBattleHistory.GivenStunCount.ToString ();
		
		//	射撃
		personalResultLabel6.text = userGuildBattleHistory.ShootCount.ToString ();
		
		//	叫び
		personalResultLabel7.text = userGuildBattleHistory.YellCount.ToString ();
		
		
		//	与えた叫び順位
		personalRankingLabel1.text = userGuildBattleHistory.GivenYellRank.ToString ();
		
		//	最高叫び順位
		personalRankingLabel2.text = userGuildBattleHistory.MaxYellRank.ToString ();
		
		//	与えたダメージ順位
		personalRankingLabel3.text = userGuildBattleHistory.GivenDamageRank.ToString ();
		
		//	最高打点順位
		personalRankingLabel4.text = userGuildBattleHistory.MaxDamageRank.ToString ();
		
		//	与えた気絶順位
		personalRankingLabel5.text = userGuildBattleHistory.GivenStunCountRank.ToString ();
		
		//	射撃順位
		personalRankingLabel6.text = userGuildBattleHistory.ShootCountRank.ToString ();
		
		//	叫び順位
		personalRankingLabel7.text = userGuildBattleHistory.YellCountRank.ToString ();
}
	
	/// ------------------------------------------------------------------------------------
	/// 初期化処理

	/// ------------------------------------------------------------------------------------
	void InitEmpty (bool isFront)
	{
		/* スコアラベル表示 */
		//	与えた叫び
		personalResultLabel1.text = "0";

		//	最高叫び
		personalResultLabel2.text = "0";

		//	与えたダメージ
		personalResultLabel3.text = "0";

		//	最高打点
		personalResultLabel4.text = "0";

		//	与えた気絶
		personalResultLabel5.text = "0";

		//	射撃
		personalResultLabel6.text = "0";

		//	叫び
		personalResultLabel7.text = isFront ? string.Empty : "0";

		/* 順位ラベル表示 */
		//	与えた叫び順位
		personalRankingLabel1.text = "-";
		
		//	最高叫び順位
		personalRankingLabel2.text = "-";
		
		//	与えたダメージ順位
		personalRankingLabel3.text = "-";
		
		//	最高打点順位
		personalRankingLabel4.text = "-";
		
		//	与えた気絶順位
		personalRankingLabel5.text = "-";
		
		//	射撃順位
		personalRankingLabel6.text = "-";
		
		//	叫び順位
		personalRankingLabel7.text = isFront ? string.Empty : "-";
	}

	/// ------------------------------------------------------------------------------------
	/// ランキング表示の更新

	/// ------------------------------------------------------------------------------------
	void UpdateRankingLabel ()
	{
		/* 0のラベルは「-」表示に変更する */
		Replace0Rank (personalRankingLabel1);
		// Each call appends the suffix again, so this method must run only once after the ranking
		// labels are written, or a rank such as "3" would become "3位位".
		Replace0Rank (personalRankingLabel2);
		Replace0Rank (personalRankingLabel3);
		Replace0Rank (personalRankingLabel4);
		Replace0Rank (personalRankingLabel5);
		Replace0Rank (personalRankingLabel6);
		Replace0Rank (personalRankingLabel7);
	}
	
	/// ------------------------------------------------------------------------------------
	/// 「0」を「-」に変更する

	/// ------------------------------------------------------------------------------------
	void Replace0Rank (UILabel label)
	{
		// Only the exact text "0" is replaced. Other rank text, including an empty string, passes
		// through unchanged.
		if (label.text.Equals ("0")) {
			label.text = "-";
		}
		// The length check keeps blank rows blank, so the row-7 ranking in the front layout does
		// not turn into a lone "位".
		if (label.text.Length > 0) { /* 末尾に「位」を付加 */
			label.text += "位";
		}
	}
}
