/*
 * Shows a popup that spends one MP potion to restore stamina. Init takes the caller's callback
 * from the Param entry, fills the potion, stamina and regain-time labels, and loads the item icon.
 * It then shows either the use button or the shop button, and starts a coroutine that updates the
 * regain-time balloon every second. A successful recovery API call runs the callback, cancels the
 * MaxMP local notification and closes the popup; the shop button clears every popup and moves to
 * the shop page.
 */
using System;
using System.Collections;
using UnityEngine;

public class ConfirmRegainStaminaPopup : BasePopup
{
    public class Param
    {
        public Action onRegainStamina;
    }

    [SerializeField]
    private UILabel mpLeftLabel;
    [SerializeField]
    private UILabel mpRightLabel;
    [SerializeField]
    private UILabel mpRegainTimeLabel;

    // 回復ボタン
    [SerializeField]
    private GameObject DecideButton;
    // ショップページを開くボタン
    [SerializeField]
    private GameObject OpenShopButton;

    // アイテム
    [SerializeField]
    private UITexture itemTexture;
    [SerializeField]
    private UILabel itemNameLabel;
    [SerializeField]
    private UILabel itemCountLabel;
    [SerializeField]
    private UILabel itemTextLabel;

    // アラート
    [SerializeField]
    private UILabel alertLabel;
    // 回復時間の吹き出し
    [SerializeField]
    private GameObject regainTimeBalloon;
    [SerializeField]
    private UILabel regainTimeLabel;

    private Action onRegainStamina;

    public override void Init(Hashtable param)
    {
        // The Hashtable must hold a Param under the key "Param"; a missing key yields null here
        // and the next line throws a NullReferenceException.
        var castParam = (Param)param["Param"];
        this.onRegainStamina = castParam.onRegainStamina;

        // MP回復薬
        Item mpRegainItem = Item.Find(91);

        // MP回復薬（個数）
        var mpRegainItemCount = User.Me.Amount(Item.Types.MpElixir);
        // A zero count is wrapped in NGUI color markup so it stands out; any other count is shown
        // plain.
        if (mpRegainItemCount == 0)
        {
            this.itemCountLabel.text = string.Format("[ff9daf]{0}[-]", mpRegainItemCount); // コメント「red_color」
        }
        else
        {
            this.itemCountLabel.text = mpRegainItemCount.ToString();
        }
        this.itemNameLabel.text = mpRegainItem.Label;
        this.itemTextLabel.text = mpRegainItem.FlavorText;

        // MP
        this.mpLeftLabel.text = User.Me.Stamina.ToString();
        this.mpRightLabel.text = 3.ToString();
        // 次の回復
        this.mpRegainTimeLabel.text = WhCommon.RemainTimeFormatMS(User.Me.GetRegainStaminaSpan());

        // アイテム取得
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(mpRegainItem, ICON_PING_TYPE.Small, itemTexture, -1, -1));

        // MPが0かつMP回復薬の個数が0
        if (User.Me.Stamina == 0 && User.Me.Amount(mpRegainItem.Id) == 0)
        {
            // The use button is hidden only when stamina and the potion count are both zero; for
            // example, stamina 1 with 0 potions still shows it.
            DecideButton.SetActive(false);
            OpenShopButton.SetActive(true);
            this.alertLabel.text = "[ff9daf]◆MP回復薬を所持していません。[-]";    // コメント「red_color」
        }
        else
        {
            DecideButton.SetActive(true);
            OpenShopButton.SetActive(false);
            this.alertLabel.text = "◆MP回復薬を1個使用します。";
        }

        // Runs until this MonoBehaviour is disabled or destroyed, since the loop never exits on
        // its own.
        StartCoroutine(checkTimeLabel());
    }
    // 満タンになるまでの残り時間吹き出しの表示非表示と残り時間表示
    private IEnumerator checkTimeLabel()
    {
        while (true)
        {
            // When stamina counting regain equals 3, the same value the right label shows, the
            // balloon is hidden; otherwise its remaining time is refreshed.
            if (User.Me.GetStaminaWithRegain() == 3)
            {
                this.regainTimeBalloon.SetActive(false);
            }
            else
            {
                this.regainTimeBalloon.SetActive(true);
                this.regainTimeLabel.text = WhCommon.RemainTimeFormatMS(User.Me.GetRegainStaminaSpan());
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void OnClickRegainStamina()
    {
        // APIを叩く
        MyApi.RecoverStamina(
            delegate(Data data)
            {
                this.onRegainStamina();
                // 通知を消す
                WhSingletonMonoBehaviour<NotificationManager>.Instance.CancelLocalNotification(NotificationManager.LOCAL_NOTIFICATION_TYPE.MaxMP);
                this.OnClickClose();
                return null;
            },
            delegate(Data data, Exception ex)
            {
                // On failure only the response's _errors entry is logged, and the popup stays
                // open.
                Debug.Log(data["_errors"].ToString());
                return null;
            });
    }

    public void OnClickOpenShop()
    {
        Hashtable param = new Hashtable();
        param.Add("UrlString", WhConst.WEB_PAGE_URL_SHOP);

        // 全てのポップアップ削除
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();

        // ページ遷移
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ShopPage", param, PageManager.REFRESH_TYPE.Force, false, true);
    }
}
