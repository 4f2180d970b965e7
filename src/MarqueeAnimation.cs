/*
 * Scrolls one label horizontally in three phases: it slides in from a start x to a stop x, pauses,
 * scrolls out to an end x past the left side, then snaps back to the start. Each of the four
 * StartAnimation overloads sets the pivot and the label text (rule, member message, heart, combo)
 * and then runs the same coroutine. The start, stop and end points are recomputed from the current
 * pivot and label width, so the pivot must be set before the coroutine starts. Callers can poll
 * isMoving and EndAtMarqueeMovingOut to see whether a marquee is running and when the last one
 * finished.
 */
using System;
using UnityEngine;
using System.Collections;

public class MarqueeAnimation : MonoBehaviour
{
	public float MOVE_IN_DURATION = 0.5f;
	public float WAIT_DURATION = 1.0f; // 開始位置と終了位置の中央で止まって待つ時間
	public float MOVE_OUT_SPEED = 0.5f; // １文字流れる時間

	/// <summary>
	/// True from the first step of the coroutine until the label is back at its start point;
	/// nothing here stops a second StartAnimation while it is true.
	/// </summary>
	public bool isMoving = false;
	/// <summary>
	/// Set only when a scroll-out finishes, so it keeps its default value until the first marquee
	/// completes.
	/// </summary>
	public DateTime EndAtMarqueeMovingOut;

	public int MAX_MARQUEE_LENGTH = 50; // マーキーの最大長
	public int HEART_REPEAT_WAIT = 40; // ハートマーキー重複時の猶予秒数

	/// <summary>
	/// NGUI color markup: {0} receives the sender's label and {1} receives the message body.
	/// </summary>
	private const string format = "[fff55b]{0}[-][ffffff]：{1}[-]";

	//
	// Pivotの判定
	//
	private bool IsPivotLeft()
	{
		return this.GetComponent<UIWidget>().pivot == UIWidget.Pivot.Left;
	}

	//
	// 開始位置
	//
	private float StartPoint()
	{
		if (IsPivotLeft()) {
			return 360f; // 画面左端ではなく、画面幅"720"の[0, 720]範囲の右端としているのは、マーキーラベルのPivotが左のため。
		} 
		else {
			return 360f + this.GetComponent<UILabel>().width; // 画面右端ではなく、画面幅"720+マーキーラベルの長さ"の[0+マーキーラベルの長さ, 720+マーキーラベルの長さ]の右端としているのは、マーキーラベルのPivotが中央のため。
		}
	}

	//
	// 停止位置
	//
	private float StopPoint()
	{
		if (IsPivotLeft() && GuildDataManager.Instance.IsAllFront()) {
			return -225f; // 画面の左右端ではなく、画面幅"720"の[0, 720]範囲の中央としているのは、マーキーラベルのPivotが左のため。前後衛数で 5:0 はなく、5:1 か 4:1 のため
		} 
		else if (IsPivotLeft()) {
			return -330f; // 画面の左右端ではなく、画面幅"720"の[0, 720]範囲の中央としているのは、マーキーラベルのPivotが左のため。前後衛数で 6:0 でも画面幅の中央で止めアニメ
		} 
		else {
			return 0; // マーキーが画面中央に来たら、止まる
		}
	}

	//
	// 終了位置
	//
	private float EndPoint()
	{
		if (IsPivotLeft()) {
			// Example: a width of 300 gives -660, so the right edge of a left-pivoted label ends
			// 360 units left of center.
			return -GetComponent<UILabel>().width - 360; // 画面左端ではなく、画面幅"720"の[0, 720]範囲の左端と考え、さらに左(-360に加え, マーキーラベルの長さ)としているのは、マーキーラベルのPivotが左のため。
		} 
		else {
			// Example: a width of 300 gives -510, so a center-pivoted label's right edge also ends
			// at -360.
			return -GetComponent<UILabel>().width/2 - 360; // 画面左端をマーキーラベルのPivotである中央が越えたら、マーキー終了
		}
	}

	private void setupPivotCenter()
	{
		this.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
	}

	private void setupPivotLeft()
	{
		this.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;
	}

	//
	// ルール開始マーキー流し
	//
	public void StartAnimation(string rule) {
		if (GuildDataManager.Instance.IsAllFront()) {
			setupPivotCenter();
		} else {
			setupPivotLeft();
		}

		// 　汎用ルール種類／カスタムルール
		this.GetComponent<UILabel> ().text = string.Format ("「{0}」ルール中", rule).Replace("\n", string.Empty);

		StartCoroutine (this.startAnimationImpl());
	}

	//
	// メッセージマーキー流し
	//
	public void StartAnimation(GuildMessage message) {
		setupPivotLeft();

		// メッセージ
		var text = string.Empty;
		// A null or zero StampId means a text message; any other value shows fixed stamp text
		// instead of the body.
		if (message.StampId == null || message.StampId == 0) {
			text = message.Text.Replace("\n", " "); // 改行は改行で良いけど、マーキーで一行単位になっちゃってるから。改行直後のスペースが残って事故ったり
			// Example with MAX_MARQUEE_LENGTH 50: a 49-character body is kept as is, while a
			// 50-character body (51 > 50) is cut to 50 characters plus "...".
			if (MAX_MARQUEE_LENGTH < (text.Length + 1)) { // 「［ギルド名］」とくっつけると＋であふれうるため
				text = text.Substring(0, MAX_MARQUEE_LENGTH) + "..."; // 長いの読んでも途中で切れるし
			}
			text = string.Format(format, message.GuildUser.Label, text);
		} else {
			text = string.Format(format, message.GuildUser.Label, "スタンプを送信しました");
		}
		this.GetComponent<UILabel>().text = text;

		StartCoroutine (this.startAnimationImpl());
	}

	//
	// ハートマーキー流し
	//
	public void StartAnimation(Heart heart) {
		setupPivotLeft();

		// マーキーに表示
		var user = GuildUser.Models.Find(GuildDataManager.Instance.GuildBattle.Status.HeartBootGuildUserId);
		// heart.Marquee is itself the format string, filled with the label of the user whose id
		// the battle status records and the heart's label.
		var marquee = string.Format(heart.Marquee, user.Label, heart.Label);
		this.GetComponent<UILabel>().text = marquee;

		StartCoroutine (this.startAnimationImpl());
	}

	//
	// コンボマーキー流し
	//
	public void StartAnimation(Skill.KIND kind, GuildBattleStatus own, GuildBattleStatus enemy) {
		if (GuildDataManager.Instance.IsAllFront()) {
			setupPivotCenter();
		} else {
			setupPivotLeft();
		}

		// 本文は文字色を統一
		string marquee = null;
		if (kind == Skill.KIND.Assault) {
			marquee = string.Format("[F29E2B]攻撃コンボ[-][ffffff]：[-][009EF9]{0}[-] [ffffff]vs[-] [F0595E]{1}[-]", own.AssaultCombosWithReset(), enemy.AssaultCombosWithReset());
		} else if (kind == Skill.KIND.Yell) {
			marquee = string.Format("[66ff43]応援コンボ[-][ffffff]：[-][009EF9]{0}[-] [ffffff]vs[-] [F0595E]{1}[-]", own.YellCombosWithReset(), enemy.YellCombosWithReset());
		} else if (kind == Skill.KIND.Shoot) {
			marquee = string.Format("[ffffff]遠距離コンボ：[-][009EF9]{0}[-] [ffffff]vs[-] [F0595E]{1}[-]", own.ShootCombosWithReset(), enemy.ShootCombosWithReset());
		}
		// Kinds other than the three above leave marquee null, so the text is unchanged and no
		// animation starts.
		if (marquee != null) {
			this.GetComponent<UILabel>().text = marquee;
			StartCoroutine (this.startAnimationImpl());
		}
	}

	private IEnumerator startAnimationImpl()
	{
		this.isMoving = true;
		this.transform.SetLocalX(StartPoint());
		yield return AsyncManager.Instance.StartToPosition(this.gameObject, MOVE_IN_DURATION, new Vector3(StopPoint(), 0, 0));
		yield return new WaitForSeconds(WAIT_DURATION);
		// The scroll-out time grows with label width: width/24 * MOVE_OUT_SPEED, so a width of 480
		// at 0.5 takes 10 seconds.
		yield return AsyncManager.Instance.StartToPosition(this.gameObject, GetComponent<UILabel>().width/24f * MOVE_OUT_SPEED, new Vector3(EndPoint(), 0, 0));
		// Returning to StartPoint hides the label off to the right until the next run.
		this.transform.SetLocalX(StartPoint());
		this.isMoving = false;
		EndAtMarqueeMovingOut = Times.Now;
	}
}
