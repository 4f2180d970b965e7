/*
 * Shows a guild's grade and its promotion state, judged from its point rate against the grade's
 * borders.
 */
using UnityEngine;

/// <summary>
/// ギルドのランクと昇降格の状態（ポイントの割合が昇格ライン以上なら昇格圏、降格ライン以下なら降格圏）
/// </summary>
public class GuildGradeBorderCtrl : MonoBehaviour
{
	[SerializeField] private UILabel gradeLabel;
	[SerializeField] private UILabel stateLabel;
	[SerializeField] private UIProgressBar pointBar;

	public void Init(OtherGuild guild)
	{
		var border = guild.GuildGradeBorder;
		float rate = guild.GradeBorderRate;
		gradeLabel.text = guild.Grade != null ? guild.Grade.Label : "";
		pointBar.value = rate;
		// Promotion is tested first. Example: with borders 0.8 and 0.2, a rate of 0.5 gives 残留圏.
		stateLabel.text = rate >= border.PromotionBorderRate ? "昇格圏" : rate <= border.DemotionBorderRate ? "降格圏" : "残留圏";
	}
}
