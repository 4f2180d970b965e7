/*
 * Runs the enhancement screen, which has four card tabs (Powerup, Evol, Burst, Inherit) and one
 * beast tab, and keeps the base and feed units chosen for each. Init takes the page parameters, or
 * the ones saved before a scene change when there are any. It stores any units returned from a
 * selection screen into the matching property, passes every current selection to its tab
 * controller, and then shows the requested tab. Each selection property loads from PlayerPrefs the
 * first time it is read and writes the Id back whenever it is set, so choices survive leaving and
 * reopening the page.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Pairs a user card skill with an integer level-up amount.
/// </summary>
public class SkillUp
{
    public UserCardSkill UserCardSkill;
    public int LevelUp;
}

/// <summary>
/// Pairs a user beast heart with an integer level-up amount.
/// </summary>
public class HeartUp
{
    public UserBeastHeart UserBeastHeart;
    public int LevelUp;
}

/// <summary>
/// Holds four integer stat values.
/// </summary>
public class PowerupStatus
{
    public int AT;
    public int DF;
    public int MA;
    public int MD;
}

public class PowerupPage : BasePage
{
    /// <summary>
    /// Each value selects one tab controller in ChangeCardTab; BeastPowerup also hides the card tab
    /// bar and the header.
    /// </summary>
    public enum POWERUP_CARD_TAB_STATE {
        Powerup,
        Evol,
        Burst,
        Inherit,
        BeastPowerup
    }
    
    /// <summary>
    /// PlayerPrefs keys behind the selection properties below; a single selection is stored as one
    /// int Id, and a feed list as an int array of Ids.
    /// </summary>
    const string LAST_POWERUP_CARD_KEY = "last_powerup_card";
    const string LAST_POWERUP_FEED_CARDS_KEY = "last_powerup_feed_cards";
    const string LAST_EVOL_CARD_KEY = "last_evol_card";
    const string LAST_BURST_CARD_KEY = "last_burst_card";
    const string LAST_INHERIT_CARD_KEY = "last_inherit_card";
    const string LAST_INHERIT_FEED_CARD_KEY = "last_inherit_feed_card";
    const string LAST_BEAST_POWERUP_CARD_KEY = "last_beast_powerup_card";
    const string LAST_BEAST_POWERUP_FEED_CARDS_KEY = "last_beast_powerup_feed_card";

    /// <summary>
    /// Starts as Powerup, is replaced from the page parameters in Init, and is rewritten by every
    /// ChangeCardTab call.
    /// </summary>
    private POWERUP_CARD_TAB_STATE tabState = POWERUP_CARD_TAB_STATE.Powerup;

    public GameObject powerupTabs;

    /// <summary>
    /// The active tab's collider is disabled, so only the other tab buttons can be pressed.
    /// </summary>
    public BoxCollider powerupTabCollider;
    public BoxCollider evolTabCollider;
    public BoxCollider burstTabCollider;
    public BoxCollider inheritTabCollider;

    /// <summary>
    /// Only the active tab's sprite is enabled.
    /// </summary>
    public UISprite _SpriteTabPowerup;
    public UISprite _SpriteTabEvolution;
    public UISprite _SpriteTabBurst;
    public UISprite _SpriteTabInherit;

    public PowerupTabCtrl powerupTabCtrl;
    public EvolTabCtrl evolTabCtrl;
    public BurstTabCtrl burstTabCtrl;
    public InheritTabCtrl inheritTabCtrl;
    public BeastPowerupTabCtrl beastPowerupTabCtrl;

    public GameObject header;

    // ベースとして選択方一時保存
    UserCard _powerBaseCard;
    // 素材として選択中の一時保存
    List<UserCard> _powerupFeedCards;
    // ベースとして選択中の一時保存
    UserCard _evolBaseCard;
    // ベースとして選択中の一時保存
    UserCard _burstBaseCard;
    // ベースとして選択中の一時保存
    UserCard _inheritBaseCard;
    // 素材として選択中の一時保存
    UserCard _inheritFeedCard;

    // ベースとして選択方一時保存
    UserBeast _powerBaseBeast;
    // 素材として選択中の一時保存
    List<UserBeast> _powerupFeedBeasts;

    /// <summary>
    /// Resolves the parameters, applies any selection result, initializes all five tab controllers,
    /// and shows the tab. The tab controllers are initialized after the switch, so they receive the
    /// value just chosen rather than the previously stored one.
    /// </summary>
    public override IEnumerator Init(Hashtable param = null)
    {
        // 演出画面から戻った時は演出前に保存したパラメータで開く
        param = WhSingletonMonoBehaviour<DataManager>.Instance.GetBeforeSceneParam("Prefab/Page/PowerupPage") ?? param;
        tabState = param.GetValueOrDefault("tabState", POWERUP_CARD_TAB_STATE.Powerup);
        var selectType = param.GetValueOrDefault("selectType", CardBaseTabCtrl.SELECT_TYPE.None);
        // 選択画面から戻った時は選択結果を反映
        var selected = param == null ? null : param["selectUserCards"] as List<IUserUnit>;
        if (selected != null) {
            // Single-choice types keep only the first returned unit, and feed types convert the
            // whole list. Assigning through the properties also persists the Ids. For example,
            // returning from a BeastPowerupFeed selection with two beasts stores both of their
            // Ids. SELECT_TYPE.None matches no case.
            switch (selectType) {
            case CardBaseTabCtrl.SELECT_TYPE.Powerup: PowerupBaseCard = (UserCard)selected.FirstOrDefault(); break;
            case CardBaseTabCtrl.SELECT_TYPE.PowerupFeed: PowerupFeedCards = selected.ConvertAll(a => (UserCard)a); break;
            case CardBaseTabCtrl.SELECT_TYPE.Evol: EvolBaseCard = (UserCard)selected.FirstOrDefault(); break;
            case CardBaseTabCtrl.SELECT_TYPE.Burst: BurstBaseCard = (UserCard)selected.FirstOrDefault(); break;
            case CardBaseTabCtrl.SELECT_TYPE.Inherit: InheritBaseCard = (UserCard)selected.FirstOrDefault(); break;
            case CardBaseTabCtrl.SELECT_TYPE.InheritFeed: InheritFeedCard = (UserCard)selected.FirstOrDefault(); break;
            case CardBaseTabCtrl.SELECT_TYPE.BeastPowerup: PowerupBaseBeast = (UserBeast)selected.FirstOrDefault(); break;
            case CardBaseTabCtrl.SELECT_TYPE.BeastPowerupFeed: PowerupFeedBeasts = selected.ConvertAll(a => (UserBeast)a); break;
            }
        }
        powerupTabCtrl.Init(selectType, this, PowerupBaseCard, PowerupFeedCards);
        evolTabCtrl.Init(selectType, this, EvolBaseCard);
        burstTabCtrl.Init(selectType, this, BurstBaseCard);
        inheritTabCtrl.Init(selectType, this, InheritBaseCard, InheritFeedCard);
        beastPowerupTabCtrl.Init(selectType, this, PowerupBaseBeast, PowerupFeedBeasts);
        // Called last, so every controller already holds its data when its tab is activated.
        ChangeCardTab(tabState);
        yield return null;
    }

    /// <summary>
    /// Opens the same tab as ChangeTabPowerup.
    /// </summary>
    public void ChangeTabCard()
    {
        ChangeCardTab(POWERUP_CARD_TAB_STATE.Powerup);
    }
    
    public void ChangeTabBeast()
    {
        ChangeCardTab(POWERUP_CARD_TAB_STATE.BeastPowerup);
    }

    public void ChangeTabPowerup()
    {
        ChangeCardTab(POWERUP_CARD_TAB_STATE.Powerup);
    }

    public void ChangeTabEvolution()
    {
        ChangeCardTab(POWERUP_CARD_TAB_STATE.Evol);
    }

    public void ChangeTabBurst()
    {
        ChangeCardTab(POWERUP_CARD_TAB_STATE.Burst);
    }
    
    public void ChangeTabInherit()
    {
        ChangeCardTab(POWERUP_CARD_TAB_STATE.Inherit);
    }

    /// <summary>
    /// Exactly one of the five flags below is true. For example, for Evol the card tab bar and
    /// header are shown, evolTabCtrl is activated, its sprite is lit and its collider is disabled,
    /// while the other three card tabs stay pressable.
    /// </summary>
    public void ChangeCardTab(POWERUP_CARD_TAB_STATE tabState)
    {
        this.tabState = tabState;
        
        // The four card tabs share one tab bar, which is hidden only on the beast tab.
        bool isPowerupState = tabState != POWERUP_CARD_TAB_STATE.BeastPowerup;
        powerupTabs.SetActive(isPowerupState);

        bool activePower = (tabState == POWERUP_CARD_TAB_STATE.Powerup);
        powerupTabCtrl.SetTabActive(activePower);
        _SpriteTabPowerup.enabled = activePower;
        powerupTabCollider.enabled = !activePower;

        bool activeEvol = (tabState == POWERUP_CARD_TAB_STATE.Evol);
        evolTabCtrl.SetTabActive(activeEvol);
        _SpriteTabEvolution.enabled = activeEvol;
        evolTabCollider.enabled = !activeEvol;

        bool activeBurst = (tabState == POWERUP_CARD_TAB_STATE.Burst);
        burstTabCtrl.SetTabActive(activeBurst);
        _SpriteTabBurst.enabled = activeBurst;
        burstTabCollider.enabled = !activeBurst;

        bool activeIhneirt = (tabState == POWERUP_CARD_TAB_STATE.Inherit);
        inheritTabCtrl.SetTabActive(activeIhneirt);
        _SpriteTabInherit.enabled = activeIhneirt;
        inheritTabCollider.enabled = !activeIhneirt;

        bool activeBeastPowerup = (tabState == POWERUP_CARD_TAB_STATE.BeastPowerup);
        beastPowerupTabCtrl.SetTabActive(activeBeastPowerup);

        header.gameObject.SetActive (!activeBeastPowerup);

    }

    /// <summary>
    /// Goes through the property setter, so the new list's Ids are saved at once.
    /// </summary>
    public void UpdatePowerupFeedCards(List<UserCard> powerupFeeds)
    {
        PowerupFeedCards = powerupFeeds;
    }

    public void UpdatePowerupFeedBeasts(List<UserBeast> powerupFeeds)
    {
        PowerupFeedBeasts = powerupFeeds;
    }

    /// <summary>
    /// An empty list makes the setter write a one-element array holding 0. This is the same value
    /// the single-selection setters store when cleared.
    /// </summary>
    public void ResetPowerupFeedCards()
    {
        UpdatePowerupFeedCards(new List<UserCard>());
    }

    public void ResetPowerupFeedBeasts()
    {
        UpdatePowerupFeedBeasts(new List<UserBeast>());
    }

    #region Card
    /// <summary>
    /// Cached after the first lookup. A stored Id that UserCard.Models.Find cannot resolve leaves
    /// the field null, so the lookup runs again on the next read.
    /// </summary>
    UserCard PowerupBaseCard
    {
        get
        {
            if (_powerBaseCard == null) {
                _powerBaseCard = UserCard.Models.Find (PlayerPrefs.GetInt (LAST_POWERUP_CARD_KEY));            
            }
            return _powerBaseCard;
        }
        set
        {
            _powerBaseCard = value;
            if (_powerBaseCard == null) {
                PlayerPrefs.SetInt(LAST_POWERUP_CARD_KEY, 0);    
            } else {
                PlayerPrefs.SetInt(LAST_POWERUP_CARD_KEY, _powerBaseCard.Id);
            }
        }
    }
    /// <summary>
    /// Filtering happens only when the list is first loaded from PlayerPrefs. A list assigned
    /// through the setter is returned as it is.
    /// </summary>
    List<UserCard> PowerupFeedCards
    {
        get
        {
            if (_powerupFeedCards == null) {
                // Maps each saved Id to a card through UserCard.Models.Find and passes the result
                // through Compact before building the list.
                _powerupFeedCards = PlayerPrefsX.GetIntArray (LAST_POWERUP_FEED_CARDS_KEY).Select (cardId => UserCard.Models.Find (cardId)).Compact ().ToList ();
                // Cards in a deck and the current power-up base card are removed by Id, so a saved
                // feed cannot offer either of them.
                List<UserCard> removeList = User.Me.UserCardsInDeck ();
                if (PowerupBaseCard != null) {
                    removeList.Add(PowerupBaseCard);
                }
                _powerupFeedCards = _powerupFeedCards.ExceptBy (removeList, x => x.Id).ToList ();
            }
            return _powerupFeedCards;
        }
        set
        {
            _powerupFeedCards = value;
            // An empty list is saved as a single 0 rather than as an empty array.
            if (_powerupFeedCards != null && _powerupFeedCards.Count == 0) {
                PlayerPrefsX.SetIntArray (LAST_POWERUP_FEED_CARDS_KEY, new int[1]); 
            } else {
                PlayerPrefsX.SetIntArray (LAST_POWERUP_FEED_CARDS_KEY, _powerupFeedCards.Select (a => a.Id).ToArray ()); 
            }    
        }
    }

    /// <summary>
    /// Follows the same load-once and save-on-set pattern as PowerupBaseCard, using
    /// LAST_EVOL_CARD_KEY.
    /// </summary>
    UserCard EvolBaseCard
    {
        get
        {
            if (_evolBaseCard == null) {
                _evolBaseCard = UserCard.Models.Find(PlayerPrefs.GetInt(LAST_EVOL_CARD_KEY));            
            }
            return _evolBaseCard;
        }
        set
        {
            _evolBaseCard = value;
            if (_evolBaseCard == null) {
                PlayerPrefs.SetInt(LAST_EVOL_CARD_KEY, 0);    
            } else {
                PlayerPrefs.SetInt(LAST_EVOL_CARD_KEY, _evolBaseCard.Id);
            }
        }
    }

    /// <summary>
    /// Follows the same load-once and save-on-set pattern, using LAST_BURST_CARD_KEY.
    /// </summary>
    UserCard BurstBaseCard
    {
        get
        {
            if (_burstBaseCard == null) {
                _burstBaseCard = UserCard.Models.Find(PlayerPrefs.GetInt(LAST_BURST_CARD_KEY));            
            }
            return _burstBaseCard;
        }
        set
        {
            _burstBaseCard = value;
            if (_burstBaseCard == null) {
                PlayerPrefs.SetInt(LAST_BURST_CARD_KEY, 0);    
            } else {
                PlayerPrefs.SetInt(LAST_BURST_CARD_KEY, _burstBaseCard.Id);
            }
        }
    }

    UserCard InheritBaseCard
    {
        get {
            if (_inheritBaseCard == null)
            {
                _inheritBaseCard = UserCard.Models.Find(PlayerPrefs.GetInt(LAST_INHERIT_CARD_KEY));
            }
            return _inheritBaseCard;
        }
        set {
            _inheritBaseCard = value;
            if (_inheritBaseCard == null){
                PlayerPrefs.SetInt(LAST_INHERIT_CARD_KEY, 0);    
            } else {
                PlayerPrefs.SetInt(LAST_INHERIT_CARD_KEY, _inheritBaseCard.Id);
            }
        }
    }

    /// <summary>
    /// Unlike the other properties, the getter checks the feed card again on every read. It drops
    /// the card when there is no inherit base, when the base can inherit no skills from it, when it
    /// is not among the cards outside decks, or when it is the base card itself. Dropping a card
    /// sets only the field and not PlayerPrefs, so the stored Id is loaded and checked again on the
    /// next read.
    /// </summary>
    UserCard InheritFeedCard
    {
        get {
            if (_inheritFeedCard == null)
            {
                _inheritFeedCard = UserCard.Models.Find(PlayerPrefs.GetInt(LAST_INHERIT_FEED_CARD_KEY));
            }
            if (_inheritFeedCard != null)
            {
                if (InheritBaseCard == null || InheritBaseCard.InheritableSkillsByFeedUserCard(_inheritFeedCard).Count == 0) 
                {
                    _inheritFeedCard = null;
                }
            }
            if (User.Me.UserCardsNotInDeck().Contains(_inheritFeedCard) == false) 
            {
                _inheritFeedCard = null;
            }
            if (InheritBaseCard == _inheritFeedCard)
            {
                _inheritFeedCard = null;
            }
            return _inheritFeedCard;
        }
        set {
            _inheritFeedCard = value;
            if (_inheritFeedCard == null){
                PlayerPrefs.SetInt(LAST_INHERIT_FEED_CARD_KEY, 0);    
            } else {
                PlayerPrefs.SetInt(LAST_INHERIT_FEED_CARD_KEY, _inheritFeedCard.Id);
            }
        }
    }
    #endregion Card

    #region Beast

    /// <summary>
    /// Follows the same load-once and save-on-set pattern as the card bases, using UserBeast.Models
    /// and LAST_BEAST_POWERUP_CARD_KEY.
    /// </summary>
    UserBeast PowerupBaseBeast
    {
        get
        {
            if (_powerBaseBeast == null) 
            {
                _powerBaseBeast = UserBeast.Models.Find(PlayerPrefs.GetInt(LAST_BEAST_POWERUP_CARD_KEY));            
            }
            return _powerBaseBeast;
        }
        set
        {
            _powerBaseBeast = value;
            if (_powerBaseBeast == null) 
            {
                PlayerPrefs.SetInt(LAST_BEAST_POWERUP_CARD_KEY, 0);    
            } 
            else 
            {
                PlayerPrefs.SetInt(LAST_BEAST_POWERUP_CARD_KEY, _powerBaseBeast.Id);
            }
        }
    }

    /// <summary>
    /// Builds the list from the saved Ids and skips any Id that Models.Find cannot resolve. It then
    /// removes beasts that are in a deck or equal to the beast base. As with the card feed list,
    /// this filtering applies only on the first load.
    /// </summary>
    List<UserBeast> PowerupFeedBeasts
    {
        get
        {
            if (_powerupFeedBeasts == null) 
            {
				_powerupFeedBeasts = new List<UserBeast>();

				foreach (int index in PlayerPrefsX.GetIntArray(LAST_BEAST_POWERUP_FEED_CARDS_KEY))
				{
					var userBeast = UserBeast.Models.Find(index);

					if (userBeast != null)
					{
						_powerupFeedBeasts.Add(userBeast);
					}
				}

				// Beasts to drop are collected first and removed after the loop, because removing
				// items from _powerupFeedBeasts while enumerating it would throw. A beast added to
				// the list twice is still removed.
				List<UserBeast> removeList = new List<UserBeast>();

                foreach (UserBeast beast in _powerupFeedBeasts) 
                {
                    if (User.Me.UserBeastsNotInDeck().Contains(beast) == false) 
                    {
                        removeList.Add (beast);
                    }

                    if (PowerupBaseBeast == beast) 
                    {
                        removeList.Add (beast);
                    }
                }

                _powerupFeedBeasts.RemoveAll(a => removeList.Contains(a));
            }
            return _powerupFeedBeasts;
        }
        set
        {
            _powerupFeedBeasts = value;
            // Mirrors PowerupFeedCards: an empty list is saved as a single 0.
            if (_powerupFeedBeasts != null && _powerupFeedBeasts.Count == 0) 
            {
                PlayerPrefsX.SetIntArray (LAST_BEAST_POWERUP_FEED_CARDS_KEY, new int[1]); 
            } 
            else 
            {
                PlayerPrefsX.SetIntArray (LAST_BEAST_POWERUP_FEED_CARDS_KEY, _powerupFeedBeasts.Select (a => a.Id).ToArray ()); 
            }    
        }
    }

    #endregion Beast
}
