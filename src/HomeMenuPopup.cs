/*
 * Runs the home menu popup. Init fills the present badge, medal and cost labels and the sale
 * badge, rearranges buttons when the application manager's flag is set, refreshes the banner and
 * only then calls the base Init. Every button handler first closes this popup and then asks
 * PageManager to open a page in the "01_Home" scene with a forced refresh. Web-backed entries pass
 * their URL under the "UrlString" key, while the other entries pass null or an empty parameter
 * table.
 */
using UnityEngine;
using System.Collections;

public class HomeMenuPopup : BasePopup {
    [SerializeField] private PresentBadgeCtrl presentBadgeCtrl;
    [SerializeField] private UILabel medalLabel;
    [SerializeField] private UILabel scoutLabel;
    [SerializeField] private UILabel upCostLabel;
    [SerializeField] private BannerCtrl bannerCtrl;
    [SerializeField] private UISprite saleBadge;
    [Header("Buttons")]
    public UIButton NewsButton;
    public UIButton PresentButton;
    public UIButton ProfileButton;
    public UIButton ShopButton;
    public UIButton SerialCodeButton;
    public UIButton RareMedalButton;
    public UIButton HelpMedalButton;
    public UIButton SkillDictButton;

    public override void Init(Hashtable param) {
        presentBadgeCtrl.SetNum(User.Me.PresentsCount);
        medalLabel.text = User.Me.AmountWithUnit(Item.Types.Medal);
        scoutLabel.text = "TODO";
        // Shown with a "P" suffix, so 120 becomes "120P".
        upCostLabel.text = User.Me.UpCost + "P";
        // The sale badge shows only while a sale term is active.
        saleBadge.gameObject.SetActive(SellTerm.IsSell());

        // While the application manager's flag is set, the button layout is changed before the
        // banner refreshes.
        if(ApplicationManager.Instance.InReview)
        {
            ReSettingForReview();
        }
        
        bannerCtrl.UpdateBanner();

        // The base Init runs after every label and button is set.
        base.Init(param);
    }
    
    /// <summary>
    /// The skill dictionary button moves into the serial code button's slot, and the serial code
    /// button is hidden, so no gap is left.
    /// </summary>
    public void ReSettingForReview()
    {
        SkillDictButton.transform.localPosition = SerialCodeButton.transform.localPosition;
        SerialCodeButton.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Opens ProfilePage for the current user's own id.
    /// </summary>
    public void OnClickProfile() {
        OnClickClose();
        var param = new Hashtable ();
        param ["user_id"] = User.Me.Id;
        PageManager.Instance.GoScene ("01_Home", "Prefab/Page/ProfilePage", param, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    public void OnClickPresent() {
        OnClickClose();
        PageManager.Instance.GoScene ("01_Home", "Prefab/Page/PresentPage", null, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    /// <summary>
    /// Medal, news, serial code and help all reuse WebViewPage and differ only in the URL constant.
    /// </summary>
    public void OnClickMedal() {
        OnClickClose();
        Hashtable newParam = new Hashtable ();
        newParam.Add ("UrlString", WhConst.WEB_PAGE_URL_MEDAL);
        PageManager.Instance.GoScene ("01_Home", "Prefab/Page/WebViewPage", newParam, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    /// <summary>
    /// The shop opens ShopPage instead of WebViewPage but still receives a URL under "UrlString".
    /// </summary>
    public void OnClickShop() {
        OnClickClose();
        Hashtable newParam = new Hashtable ();
        newParam.Add ("UrlString", WhConst.WEB_PAGE_URL_SHOP);
        PageManager.Instance.GoScene ("01_Home", "Prefab/Page/ShopPage", newParam, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    public void OnClickNotification() {
        OnClickClose();
        Hashtable newParam = new Hashtable ();
        newParam.Add ("UrlString", WhConst.WEB_PAGE_URL_NEWS);
        PageManager.Instance.GoScene ("01_Home", "Prefab/Page/WebViewPage", newParam, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    public void OnClickSerialCode() {
        OnClickClose();
        Hashtable newParam = new Hashtable ();
        newParam.Add ("UrlString", WhConst.WEB_PAGE_URL_SERIAL);
        PageManager.Instance.GoScene ("01_Home", "Prefab/Page/WebViewPage", newParam, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    public void OnClickHelp() {
        OnClickClose();
        Hashtable newParam = new Hashtable ();
        newParam.Add ("UrlString", WhConst.WEB_PAGE_URL_HELP);
        PageManager.Instance.GoScene ("01_Home", "Prefab/Page/WebViewPage", newParam, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    /// <summary>
    /// Guild search, the skill dictionary and settings open native pages with no parameters.
    /// </summary>
    public void OnClickGuildSearch() {
        OnClickClose();
        PageManager.Instance.GoScene("01_Home", "Prefab/Page/GuildSearchTopPage", null, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    public void OnSkillDictionary()
    {
        OnClickClose();
        PageManager.Instance.GoScene("01_Home", "Prefab/Page/DictionarySkillPage", null, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    public void OnClickSettings() {
        OnClickClose();
        PageManager.Instance.GoScene("01_Home", "Prefab/Page/SettingsPage", null, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }
}
