/*
 * Drives the popup shown after a failed scout. Init reads a ScoutPopupData from the parameter
 * table, shows the user's penny balance before and after paying, loads two textures and fills the
 * orb status view. It also clones two child popups, an info-buy prompt and a buy-done notice,
 * under the 00_PopupPanel object, and wires their buttons back to this class. Pressing buy opens
 * the prompt; confirming runs the BuyInfo request, and on success the prompt is hidden and the
 * done notice is shown, whose close button closes everything. Closing destroys both clones and
 * hands this popup to PopupManager for destruction.
 */
using UnityEngine;
using System.Collections;

public class ScoutPopupFaild : BasePopup
{

    /// <summary>
    /// Carries everything Init needs; the setters are protected, so outside code can only read the
    /// values the constructor set.
    /// </summary>
    public class ScoutPopupData
    {
        public ScoutPopupData(Card card, string label, int gill, int level, int hp, int maxHp, int count, GameObject popDone, GameObject popBuy, string illustTexturePath)
        {
            EnemyCardData = card;
            EnemyCardLabel = label;
            NecessaryGillToBuyInfo = gill;
            EnemyLevel = level;
            EnemyHp = hp;
            EnemyMaxHp = maxHp;
            SuccessCount = count;
            PopupBuyDoneGO = popDone;
            PopupBuyGO = popBuy;
            IllustTexturePath = illustTexturePath;
        }

        public Card EnemyCardData { get; protected set; }
        public string EnemyCardLabel { get; protected set; }
        public int NecessaryGillToBuyInfo { get; protected set; }
        public int EnemyLevel{ get; protected set; }
        public int EnemyHp{ get; protected set; }
        public int EnemyMaxHp{ get; protected set; }
        public int SuccessCount{ get; protected set; }
        /// <summary>
        /// These two are prefabs, not live objects: Init instantiates its own copy of each.
        /// </summary>
        public GameObject PopupBuyDoneGO { get; protected set; }
        public GameObject PopupBuyGO { get; protected set; }
        public string IllustTexturePath { get; protected set; }
    }

    private GameObject m_InfoBuyPopup;
    private GameObject m_InfoBuyDonePopup;

    [SerializeField]
    private UILabel m_HasGillLabel = null;
    [SerializeField]
    private UILabel m_WillGillLabel = null;
    [SerializeField]
    private UITexture m_IllustTexture = null;
    [SerializeField]
    private UITexture m_OrbThumbTexture = null;
    [SerializeField]
    private GameObject m_TouchEventCover = null;

    /// <summary>
    /// Balance snapshot taken once in Init and reused by both child popups for their before and
    /// after figures.
    /// </summary>
    private int m_UserGill;

    ScoutPopupData m_Data;

    public override void Init(System.Collections.Hashtable param)
    {
        // A missing key gives null, and the first later use of m_Data then throws; an entry of
        // another type makes the cast throw.
        m_Data = (ScoutPopupData)param[ScoutEventComponent.PARAM_HOME_SCOUT_FAILED_KEY];
        m_UserGill = User.Me.Amount(Item.Types.Penny);

        m_HasGillLabel.text = m_UserGill.ToString();
        // Example: a balance of 500 and a cost of 300 shows 200; nothing clamps the result, so a
        // cost above the balance shows a negative number.
        m_WillGillLabel.text = (m_UserGill - m_Data.NecessaryGillToBuyInfo).ToString();


        // Both clones start inactive and appear only when their own Enter is called.
        m_InfoBuyDonePopup = (GameObject)Instantiate(m_Data.PopupBuyDoneGO);
        m_InfoBuyDonePopup.transform.parent = GameObject.Find("00_PopupPanel").transform;
        m_InfoBuyDonePopup.transform.localScale = Vector3.one;
        m_InfoBuyDonePopup.transform.localPosition = Vector3.zero;
        m_InfoBuyDonePopup.SetActive(false);
        m_InfoBuyDonePopup.GetComponent<ScoutPopupBuyDone>().m_CloseBtnAction = CallBackBuyDoneBtn;

        m_InfoBuyPopup = (GameObject)Instantiate(m_Data.PopupBuyGO);
        m_InfoBuyPopup.transform.parent = GameObject.Find("00_PopupPanel").transform;
        m_InfoBuyPopup.transform.localScale = Vector3.one;
        m_InfoBuyPopup.transform.localPosition = Vector3.zero;
        m_InfoBuyPopup.SetActive(false);
        m_InfoBuyPopup.GetComponent<ScoutPopupInfoBuy>().m_BuyBtnAction = CallBackBuyBtn;
        m_InfoBuyPopup.GetComponent<ScoutPopupInfoBuy>().m_BuyCancelBtnAction = CallBackBuyCancelBtn;

        // This coroutine runs on the download manager, so it is not tied to this popup's lifetime,
        // unlike the illustration load below, which runs on this component.
        WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(m_Data.EnemyCardData, CARD_PING_TYPE.Face256, m_OrbThumbTexture));

        // Each call looks up the ScoutOrbStatus among the children again, so the first one found
        // receives all five values.
        gameObject.GetComponentInChildren<ScoutOrbStatus>().SetEnemyName(m_Data.EnemyCardLabel);
        gameObject.GetComponentInChildren<ScoutOrbStatus>().SetRarityForFaildPopup(m_Data.EnemyCardData.EvolOriginRarity);
        gameObject.GetComponentInChildren<ScoutOrbStatus>().SetLevel(m_Data.EnemyLevel);
        gameObject.GetComponentInChildren<ScoutOrbStatus>().SetScoutCount(m_Data.SuccessCount);
        gameObject.GetComponentInChildren<ScoutOrbStatus>().SetHP(m_Data.EnemyMaxHp, m_Data.EnemyHp, false);

        var e = ScoutEvent.CurrentEvent();
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(e, m_Data.IllustTexturePath, m_IllustTexture));
    }

    public void OnTouchUpCancel()
    {
        Close();
    }

    public void OnTouchUpBuy()
    {
        // Raised to block touches on this popup while the prompt is open; only the cancel callback
        // lowers it again.
        m_TouchEventCover.SetActive(true);
        m_InfoBuyPopup.GetComponent<ScoutPopupInfoBuy>().Enter(m_UserGill, m_UserGill - m_Data.NecessaryGillToBuyInfo, m_Data.EnemyCardLabel);
    }

    public void OnTouchUpPowerUp()
    {
        Close();
        // Closes first so the clones and this popup are torn down before the scene changes.
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/PowerupTopPage");
    }

    public void OnTouchUpGacha()
    {
        WhSingletonMonoBehaviour<AnalyticsManager>.Instance.TrackEvent(AnalyticsManager.AnalyticsType.TempClick, "ScoutGachaClick");

        Close();
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GachaPage");
    }

    public void CallBackBuyBtn()
    {
        // The prompt stays visible until the request answers; then exactly one of the two
        // callbacks runs.
        StartCoroutine(ConnectInfoBuy(CallbackAPIDone, CallbackAPIError));
    }

    public void CallBackBuyCancelBtn()
    {
        m_TouchEventCover.SetActive(false);
        m_InfoBuyPopup.SetActive(false);
    }

    public void CallBackBuyDoneBtn()
    {
        Close();
    }

    public void CallbackAPIDone()
    {
        m_InfoBuyPopup.GetComponent<ScoutPopupInfoBuy>().Exit();
        // Shows the same before and after figures as the prompt, both taken from the Init
        // snapshot.
        m_InfoBuyDonePopup.GetComponent<ScoutPopupBuyDone>().Enter(m_UserGill, m_UserGill - m_Data.NecessaryGillToBuyInfo, m_Data.EnemyCardLabel);
    }

    public void CallbackAPIError()
    {
        Debug.Log(">>>>> API Error <<<<<<");

    }

    /// <summary>
    /// Waits for the BuyInfo request, then calls onError or callback. Both default to null and are
    /// invoked without a check, so a caller must pass both, as CallBackBuyBtn does. On error, a
    /// non-null gohome entry in the response also closes this popup.
    /// </summary>
    IEnumerator ConnectInfoBuy(System.Action callback = null, System.Action onError = null)
    {
        var request =  ScoutApi.BuyInfo();
        yield return request.Wait;

        var e = request.Value;
        if (ApiCommon.HasError(e))
        {
            onError();
            if (e["gohome"] != null)
            {
                Close();
            }
            yield break;
        }
        callback ();
    }

    private void Close()
    {
        OnClickClose();
    }

    /// <summary>
    /// The two clones are destroyed first because Init instantiated them separately under the popup
    /// panel, so removing this popup alone would not remove them.
    /// </summary>
    public override void OnClickClose()
    {
        Destroy(m_InfoBuyPopup);
        Destroy(m_InfoBuyDonePopup);
        gameObject.SetActive(false);
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
    }

}
