/*
 * Stamina recovery popup over a ScoutPage. Init reads the recovery item from the page's
 * ScDataBridge, fills the labels, and shows either the use-item controls or the go-to-shop
 * controls depending on whether the player owns any of the item. It then subscribes to the
 * bridge's stamina and timer delegates. Recovery blocks repeat taps with m_IsBtnActive and
 * disabled UIEventTriggers, then calls RecoverSpApi. At full stamina the popup closes; otherwise
 * it refreshes the count and re-enables the buttons. Every closing path goes through Exit, which
 * unsubscribes, plays the exit animation and closes once it ends. Start reads m_ParentPage, so
 * Init must run before it.
 */
using UnityEngine;
using System.Collections;

public class ScoutPopupStamina : BasePopup
{

	// 親画面
	private ScoutPage m_ParentPage;

	/*	ボタン 	*/
	[SerializeField] private UnityEngine.GameObject m_CancelBtn;		// キャンセルボタン
	[SerializeField] private UnityEngine.GameObject m_RecoveryBtn;		// 回復ボタン
	[SerializeField] private UnityEngine.GameObject m_GotoShopBtn;		// ショップへボタン
	
	/*	テキスト		*/
	[SerializeField] private UITexture m_ItemTexture;					// アイテムアイコン
	[SerializeField] private UILabel m_HasItemNumberLabel;				// アイテムの所持数
	[SerializeField] private UILabel m_CurrentSpLabel;					// 現在の保有体力値
	[SerializeField] private UILabel m_MaxSpLabel;						// 現在の保有体力値の上限
	[SerializeField] private UILabel m_RemainRecoverTime;				// 次回復までの残り時間
	[SerializeField] private UILabel m_ItemNameLabel;					// 回復アイテムの名前
	[SerializeField] private UILabel m_ItemEffectLabel;					// 回復アイテムの回復量
	

	/* 	バルーン	*/
	[SerializeField] private UnityEngine.GameObject m_RemainRecoverBallon;	// 次回復までの残り時間ラベルアクティブコントロール用

	
	/*	ラベル		*/
	[SerializeField] private UILabel m_PowderUseLabel;					// 回復アイテムを使うラベル
	[SerializeField] private UILabel m_PowderBuyLabel;					// 回復アイテムを買いに行くラベル
	

	// アニメーション
	private readonly string ANIME_POPUPEXIT       = "PopupExit";

	// カラー
	[SerializeField] private UnityEngine.Color m_LabelItemEmptyColor;	// アイテム個数0の時のカラー
	[SerializeField] private UnityEngine.Color m_LabelItemhaveColor;	// アイテム個数0でないときのカラー

	// アニメーター
	private Animator	m_Animator;

	// ボタンの重複処理防止フラグ
	private bool m_IsBtnActive = true;

	/*	初期化		*/
	public override void Init (System.Collections.Hashtable param)
	{
		gameObject.SetActive (true);

		// アニメーターを取得
		m_Animator = gameObject.GetComponent<Animator>();

		// Init, Start and all handlers use this page's ScDataBridge, so param must carry it under
		// "page".
		m_ParentPage = (ScoutPage)param ["page"];

		//　要回復画面でキャンセルボタンは基本的に表示する
		m_CancelBtn.SetActive(true);

		// 回復アイテムによって情報を変える
		Item recover_sp_item = Item.Find(m_ParentPage.ScDataBridge.GetRecoverSPItemID());

		// アイテムの持ち数を取得しておく
		int sp_item_have = User.Me.Amount( recover_sp_item.Id );

		m_HasItemNumberLabel.		text = sp_item_have.ToString();// 持ち数
		m_ItemNameLabel.				text = recover_sp_item.Label; // アイテム名
		m_ItemEffectLabel.			text = m_ParentPage.ScDataBridge.GetRecoverSPItemText();// アイテムの効果
		m_MaxSpLabel.				text = m_ParentPage.ScDataBridge.GetUserSpMax().ToString();// 保有体力値の上限

		// 持ち数によってビューを変える
		if (sp_item_have > 0) {
			// With at least one item: owned-count color, the recovery button and the use label are
			// shown. OnRecoveryCallBack repeats this same branch after each use.
			m_HasItemNumberLabel.color = m_LabelItemhaveColor;

			m_RecoveryBtn.SetActive(true);// 回復ボタンをアクティブに
			m_GotoShopBtn.SetActive(false);// アイテム補充ボタンを非アクティブに

			m_PowderUseLabel.gameObject.SetActive(true);// 回復アイテムを使うラベルを表示
			m_PowderBuyLabel.gameObject.SetActive(false);// 回復アイテムを買いに行くラベルを非表示

		} else {
			// With zero or fewer items, the shop button and buy label replace the recovery
			// controls.
			m_HasItemNumberLabel.color = m_LabelItemEmptyColor;

			m_RecoveryBtn.SetActive(false);// 回復ボタンを非アクティブに
			m_GotoShopBtn.SetActive(true);// アイテム補充ボタンをアクティブに

			m_PowderUseLabel.gameObject.SetActive(false);// 回復アイテムを使うラベルを非表示
			m_PowderBuyLabel.gameObject.SetActive(true);// 回復アイテムを買いに行くラベルを表示
		}

		// ビューの更新通知の追加
		m_ParentPage.ScDataBridge.m_stamina_delegate += this.CheckStaminaValue;
		// The current stamina label and the timer balloon are filled only when the bridge raises
		// these delegates, not here. Exit removes both handlers.
		m_ParentPage.ScDataBridge.m_staminaTime_delegate += this.CheckStaminaRecoveryTime;
	}

	//  アイコン取得
	void Start(){

		// 回復アイテムによって情報を変える
		Item sp_item = Item.Find(m_ParentPage.ScDataBridge.GetRecoverSPItemID());

		// The icon download runs as a coroutine on this popup, using the item looked up again from
		// the same ID.
		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(sp_item, ICON_PING_TYPE.Small, m_ItemTexture));
	}

	/*	キャンセルタッチアップ		*/
	public void OnTcouUpCancel()
	{
		// Ignored while a recovery request is in flight.
		if( !m_IsBtnActive ){
			return;
		}

		// ビュー更新通知の削除
		Exit();
	}

	/*	回復処理タッチアップ		*/
	public void OnTouchUpRecovery()
	{

		if( !m_IsBtnActive ){	return;		}// ボタンの重複禁止フラグ
		// The flag and the disabled triggers together block both buttons until the API answers.
		m_IsBtnActive = false;

		// ボタンを無効化
		m_RecoveryBtn.GetComponent<UIEventTrigger>().enabled = false;
		m_CancelBtn.GetComponent<UIEventTrigger>().enabled = false;

		// つかう
		m_ParentPage.ScDataBridge.RecoverSpApi(
			OnRecoveryCallBack, // 成功時
			OnRecoveryOnError   // 失敗時
		);
	}

	/*	成功時		*/
	public void OnRecoveryCallBack()
	{
		// Only exact equality closes the popup: with max 50, a result of 50 closes it, while 40
		// refreshes the count and keeps it open.
		if( m_ParentPage.ScDataBridge.GetUserSpNow () == m_ParentPage.ScDataBridge.GetUserSpMax () ){

			// 現在体力値が保有体力値の上限に達した場合画面ごと閉じる
			Exit();

		} else {

			// 残りの回復アイテムの数を取得
			int sp_item_have = User.Me.Amount( m_ParentPage.ScDataBridge.GetRecoverSPItemID() );
			// The owned count is re-read from User.Me after the use, so the label shows what is
			// left.
			m_HasItemNumberLabel.text = sp_item_have.ToString();// 持ち数

			// Undo the blocking done in OnTouchUpRecovery so another use is possible.
			m_IsBtnActive = true; // ボタンの重複禁止を解除

			// ボタンを有効化
			m_RecoveryBtn.GetComponent<UIEventTrigger>().enabled = true;
			m_CancelBtn.GetComponent<UIEventTrigger>().enabled = true;


			// ビューを更新
			if (sp_item_have > 0) {
				m_HasItemNumberLabel.color = m_LabelItemhaveColor;				// アイテムが0でないときのカラー
				
				m_RecoveryBtn.SetActive(true);									// 回復ボタンを表示
				m_GotoShopBtn.SetActive(false);									// アイテム購入へ促すボタンを非表示
				
				m_PowderUseLabel.gameObject.SetActive(true);					// 回復アイテムを使うラベルを表示
				m_PowderBuyLabel.gameObject.SetActive(false);					// 回復アイテムを買いに行くラベルを非表示
				
			} else {
				m_HasItemNumberLabel.color = m_LabelItemEmptyColor;				// アイテムが0の時のカラー
				
				m_RecoveryBtn.SetActive(false);									// 回復ボタンを非表示
				m_GotoShopBtn.SetActive(true);									// アイテム購入へ促すボタンを表示
				
				m_PowderUseLabel.gameObject.SetActive(false);					// 回復アイテムを使うラベルを非表示
				m_PowderBuyLabel.gameObject.SetActive(true);					// 回復アイテムを買いに行くラベルを表示
			}

		}
	}
	
	/* 失敗時		*/
	public void OnRecoveryOnError()
	{
		// A failed recovery closes the popup instead of restoring the buttons.
		Exit();
	}

	/*	ショップへ行くをボタンタッチアップ		*/
	public void OnTouchUpGotoShop()	{
		// 閉じて
		Exit();

		// ショップへ行く
		m_ParentPage.GoShop();
	}

	/*	外部から閉じる為の処理追加	*/
	private void Exit()
	{
		// ビューの更新を通知を削除
		m_ParentPage.ScDataBridge.m_stamina_delegate -= this.CheckStaminaValue;
		m_ParentPage.ScDataBridge.m_staminaTime_delegate -= this.CheckStaminaRecoveryTime;

		// アニメーションして
		m_Animator.Play(ANIME_POPUPEXIT);

		// The guard flag is reset here too, since Exit can be reached from the recovery path while
		// it is blocked.
		m_IsBtnActive = true;

		// 閉じる
		StartCoroutine(CheckCloseAnimation());
	}

	/*	閉じるポップアップアニメーション	*/
	private IEnumerator CheckCloseAnimation()
	{
		// Same wait as in the other popups: skip one frame, loop until the exit clip's
		// normalizedTime reaches 1.0, then close.
		var loop = true;
		yield return null;
		while(loop) {
			if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
				loop = false;	
			}
			yield return null;
		}
		OnClickClose();
	}

	/*	体力値が更新された/アイテムを使った	*/
	public void CheckStaminaValue(int stamina)
	{
		// Called through the bridge's m_stamina_delegate while subscribed.
		m_CurrentSpLabel.text = stamina.ToString();
	}

	// タイム表記が更新された
	public void CheckStaminaRecoveryTime(System.DateTime time)
	{	
		// Any nonzero time shows the balloon with "mm:ss". A DateTime with zero ticks hides the
		// balloon and leaves the last text in place.
		if (time.Ticks > 0) {

			// 非表示タイムラベルバルーンを非表示の状態の場合は表示する
			if (!m_RemainRecoverBallon.activeSelf) {
				m_RemainRecoverBallon.SetActive(true);
			}
			
			// 回復タイム情報を更新する
			m_RemainRecoverTime.text = time.ToString("mm:ss");

		} else {
			// 非表示タイムラベルバルーンを表示の場合は非表示にする
			if (m_RemainRecoverBallon.activeSelf) {
				m_RemainRecoverBallon.SetActive(false);
			}
		}
	}
}
