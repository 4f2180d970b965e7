/*
 * Runs the shared footer bar: the back button, page shortcut buttons, and a home menu toggle with
 * a badge. Static helpers reach the live footer through INSTANCE, which Awake sets; each helper
 * does nothing when no footer exists. Back navigation prefers the current page's web view history
 * over the page stack. A one-shot static flag can make the next back press force a page reload.
 * The home menu toggle saves its state and waits for the home quest page's animation before it
 * accepts another press.
 */
using System.Collections;
using UnityEngine;

public class CommonFooterCtrl : MonoBehaviour
{
  [SerializeField]
  private GameObject backButton;
  [SerializeField]
  private GameObject backButtonDisable;
  [SerializeField]
  private GameObject homeMenuButton;
  [SerializeField]
  private GameObject homeMenuIconDown;
  [SerializeField]
  private GameObject homeMenuIconUp;
  [SerializeField]
  private GameObject homeMenuBadge;
  private static CommonFooterCtrl INSTANCE;
  /// <summary>
  /// Static, so it survives footer instances; OnClickBack consumes it.
  /// </summary>
  private static bool _isBackPageForceInitOnce;
  /// <summary>
  /// Blocks overlapping home menu toggles until waitHomeMenu finishes.
  /// </summary>
  private bool isAnimating;
  private bool isHomeMenuOpen;
  private HomeQuestPage homeQuestPage;

  private void Awake()
  {
    CommonFooterCtrl.INSTANCE = this;
  }

  private void Start()
  {
    if (!this.homeMenuButton.activeSelf)
      return;
    // The badge poll is started only when the home menu button is shown.
    this.StartCoroutine(this.checkHomeMenuBadge());
  }

  private void Update()
  {
  }

  public static void SetBackButtonDisabled()
  {
    if ((Object) CommonFooterCtrl.INSTANCE == (Object) null)
      return;
    CommonFooterCtrl.INSTANCE.backButton.SetActive(false);
    CommonFooterCtrl.INSTANCE.backButtonDisable.SetActive(true);
  }

  public static void UpdateBackButtonActive()
  {
    if ((Object) CommonFooterCtrl.INSTANCE == (Object) null)
      return;
    // The back button is disabled only when neither the page stack nor the current web view can go
    // back.
    if (!WhSingletonMonoBehaviour<PageManager>.Instance.CanGoBack() && !WhSingletonMonoBehaviour<WebViewManager>.Instance.CanGoBackCurrentPageWebView())
    {
      CommonFooterCtrl.SetBackButtonDisabled();
    }
    else
    {
      CommonFooterCtrl.INSTANCE.backButton.SetActive(true);
      CommonFooterCtrl.INSTANCE.backButtonDisable.SetActive(false);
    }
  }

  public static void SetBackPageForceInitOnce()
  {
    CommonFooterCtrl._isBackPageForceInitOnce = true;
  }

  public static void ResetBackPageForceInitOnce()
  {
    CommonFooterCtrl._isBackPageForceInitOnce = false;
  }

  public void OnClickBack()
  {
    // The web view call is last in the short-circuit, so it only runs when the button is active
    // and no tutorial is running. If it went back inside the web view, the page stays put.
    if (!this.backButton.activeSelf || WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial || WhSingletonMonoBehaviour<WebViewManager>.Instance.GoBackCurrentPageWebView())
      return;
    PageManager.REFRESH_TYPE type = !CommonFooterCtrl._isBackPageForceInitOnce ? PageManager.REFRESH_TYPE.None : PageManager.REFRESH_TYPE.ForcePage;
    WhSingletonMonoBehaviour<PageManager>.Instance.Back(PageManager.ANIME.Black, (Hashtable) null, type);
    // Cleared after every back so the forced reload applies to one back only.
    CommonFooterCtrl.ResetBackPageForceInitOnce();
  }

  public static void Back()
  {
    if ((Object) CommonFooterCtrl.INSTANCE == (Object) null)
      return;
    CommonFooterCtrl.INSTANCE.OnClickBack();
  }

  public void OnClickHomeQuest()
  {
    WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("HomeQuest", "Prefab/Page/HomeQuestPage", (Hashtable) null, PageManager.REFRESH_TYPE.Force, true, true);
  }

  public void OnClickGacha()
  {
    WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GachaPage", (Hashtable) null, PageManager.REFRESH_TYPE.Force, true, true);
  }

  public void OnClickPowerup()
  {
    WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/PowerupTopPage", (Hashtable) null, PageManager.REFRESH_TYPE.Force, true, true);
  }

  public void OnClickGuild()
  {
    WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GuildPage", (Hashtable) null, PageManager.REFRESH_TYPE.Force, true, true);
  }

  public void OnClickHomeMenu()
  {
    // Always true, so the up icon simply follows isHomeMenuOpen.
    bool flag = true;
    if (this.isAnimating)
      return;
    this.isAnimating = true;
    // The home quest page is looked up once and cached for later toggles.
    if ((Object) this.homeQuestPage == (Object) null)
      this.homeQuestPage = Object.FindObjectOfType<HomeQuestPage>();
    this.isHomeMenuOpen = !this.isHomeMenuOpen;
    // The open state is saved each time it flips.
    Setting.User.SaveIsOpenHomeMenu(this.isHomeMenuOpen);
    this.homeMenuIconDown.SetActive(!this.isHomeMenuOpen);
    this.homeMenuIconUp.SetActive(this.isHomeMenuOpen == flag);
    this.StartCoroutine(this.waitHomeMenu());
  }

  private IEnumerator waitHomeMenu()
  {
    yield return (object) this.StartCoroutine(this.homeQuestPage.OnClickFooterHomeMenu());
    this.isAnimating = false;
  }

  /// <summary>
  /// Uses the toggle path, so the close is ignored while a toggle animation is still running.
  /// </summary>
  public void CloseHomeMenu()
  {
    if (!this.isHomeMenuOpen)
      return;
    this.OnClickHomeMenu();
  }

  /// <summary>
  /// In a tutorial it hides the badge once and ends. Otherwise it checks every second, with no
  /// exit, and shows the badge while stamina is above zero or the user has any mission reward.
  /// </summary>
  public IEnumerator checkHomeMenuBadge()
  {
    if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
    {
      this.homeMenuBadge.SetActive(false);
    }
    else
    {
      while (true)
      {
        if (User.Me.Stamina > 0 || UserMissionReward.FindByUserId(User.Me.Id).Count > 0)
          this.homeMenuBadge.SetActive(true);
        else
          this.homeMenuBadge.SetActive(false);
        yield return (object) new WaitForSeconds(1f);
      }
    }
  }
}
