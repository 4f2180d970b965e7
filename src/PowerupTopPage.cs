/*
 * Shows the player's attack and defense figures and guild rank, and offers the cost-up button when
 * User.Me.UpCost is positive. Its click handlers open the deck, enhancement, sell and dictionary
 * pages. The labels are filled on Init and refreshed on every later AfterInit, so they are current
 * when the page is shown again.
 */
using UnityEngine;
using System.Collections;

public class PowerupTopPage : BasePage
{
    public UILabel atkDfnRankUpLabel;
    public UILabel atkDfnSumLabel;
    public UILabel innnerGuildRankLabel;

    public UISprite frameRankUp;
    
    private Hashtable param;
    
    public CostUpButtonCtrl costUpButtonCtrl;

    /// <summary>
    /// False until the first AfterInit finishes. That first call skips the refresh because Init has
    /// just filled the labels.
    /// </summary>
    private bool initialized = false;
    
    public override IEnumerator Init (Hashtable param = null)
    {
        this.param = param;
        UpdateUserInfo ();
        yield return null;
    }

    /// <summary>
    /// The base AfterInit runs to completion before the refresh check.
    /// </summary>
    public override IEnumerator AfterInit(Hashtable param)
    {
        yield return StartCoroutine(base.AfterInit(param));
        if (initialized)
        {
            UpdateUserInfo ();
        }
        initialized = true;
    }

    /// <summary>
    /// Reads all values from User.Me at call time. The rank label gets the Japanese rank suffix
    /// appended.
    /// </summary>
    void UpdateUserInfo ()
    {
        atkDfnRankUpLabel.text = User.Me.GuildUser.AtkDfnDelta.ToString ();
        atkDfnSumLabel.text = User.Me.AtkDfnSum.ToString ();
        innnerGuildRankLabel.text = User.Me.GuildUser.AtkDfnRank + "位";
        
        int? atkdfnRank = User.Me.GuildUser.AtkDfnRank;
        // The rank-up frame is hidden only when the rank is 1. This method never shows it again.
        if (atkdfnRank == 1 && atkdfnRank != null) {
            frameRankUp.gameObject.SetActive(false);
        }

        // Zero or a negative value hides the cost-up button instead of initializing it.
        if (User.Me.UpCost > 0)
        {
            costUpButtonCtrl.Init(User.Me.UpCost);
        } 
        else {
            costUpButtonCtrl.Hide();
        }
    }

    /// <summary>
    /// Every navigation handler uses the same transition and refresh options: the Black animation
    /// and a forced refresh.
    /// </summary>
    public void OnClickDeck ()
    {
        PageManager.Instance.Go ("Prefab/Page/DeckPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
    }

    /// <summary>
    /// PowerupPage.Init reads "tabState" to pick its starting tab. Here that is the card Powerup
    /// tab, and OnClickPowerupBeast passes BeastPowerup.
    /// </summary>
    public void OnClickPowerupCard ()
    {
        Hashtable dictionaryParam = new Hashtable ();
        
        dictionaryParam.Add ("tabState", PowerupPage.POWERUP_CARD_TAB_STATE.Powerup);

        PageManager.Instance.Go ("Prefab/Page/PowerupPage", PageManager.ANIME.Black, dictionaryParam, PageManager.REFRESH_TYPE.Force, false, true);
    }

    public void OnClickPowerupBeast ()
    {
        Hashtable dictionaryParam = new Hashtable ();
        
        dictionaryParam.Add ("tabState", PowerupPage.POWERUP_CARD_TAB_STATE.BeastPowerup);

        PageManager.Instance.Go ("Prefab/Page/PowerupPage", PageManager.ANIME.Black, dictionaryParam, PageManager.REFRESH_TYPE.Force, false, true);
    }

    /// <summary>
    /// When no card can be sold, a dialog is shown and the page stays open. Otherwise the sellable
    /// list is passed to the sell grid page.
    /// </summary>
    public void OnClickSellCard ()
    {
        var selectableCards = UserCard.SellableUserCards ();
        if (selectableCards.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("売却できるオーブがありません。");
            return;
        }

        Hashtable dictionaryParam = new Hashtable ();
        dictionaryParam.Add ("selectableUserCards", selectableCards);
        
        PageManager.Instance.Go ("Prefab/Page/GridSelectSellPage", PageManager.ANIME.Black, dictionaryParam, PageManager.REFRESH_TYPE.Force, false, true);
    }
    
    public void OnClickSellBeast ()
    {
        var selectableCards = UserBeast.SellableUserBeasts ();
        if (selectableCards.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("売却できるドラゴンがありません。");
            return;
        }
        
        Hashtable dictionaryParam = new Hashtable ();
        dictionaryParam.Add ("selectableUserCards", selectableCards);

        // Uses the same sell page as for cards, with this extra flag added for beasts.
        dictionaryParam.Add ("isBeastView", true);
        
        PageManager.Instance.Go ("Prefab/Page/GridSelectSellPage", PageManager.ANIME.Black, dictionaryParam, PageManager.REFRESH_TYPE.Force, false, true);
    }

    /// <summary>
    /// DictionaryCardPage is opened with "dictionaryType" set to Card here and to Beast in
    /// OnClickDictionaryBeast.
    /// </summary>
    public void OnClickDictionaryCard ()
    {
        Hashtable dictionaryParam = new Hashtable ();

        dictionaryParam.Add ("dictionaryType", DictionaryCardPage.DICTIONARY_TYPE.Card);
        
        PageManager.Instance.Go ("Prefab/Page/DictionaryCardPage", PageManager.ANIME.Black, dictionaryParam, PageManager.REFRESH_TYPE.Force, false, true);
    }

    public void OnClickDictionaryBeast ()
    {
        Hashtable dictionaryParam = new Hashtable ();
        
        dictionaryParam.Add ("dictionaryType", DictionaryCardPage.DICTIONARY_TYPE.Beast);
        
        PageManager.Instance.Go ("Prefab/Page/DictionaryCardPage", PageManager.ANIME.Black, dictionaryParam, PageManager.REFRESH_TYPE.Force, false, true);
    }


    public void OnClickDictionarySkill ()
    {
        PageManager.Instance.Go ("Prefab/Page/DictionarySkillPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
    }
}
