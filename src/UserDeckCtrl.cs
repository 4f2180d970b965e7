/*
 * Holds one deck's two panels, the card/dragon editor and the skill editor, as children of root,
 * and shows one at a time according to the deckState held by DeckPage. Init creates both child
 * controllers with the same parameters, then applies the current view and the use-button state.
 * ChangeView and UpdateUseButton need both controllers to exist already.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 各デッキ・デッキ外のコントロール
/// </summary>
public class UserDeckCtrl : MonoBehaviour
{
    #region SerializeField
    public GameObject userDeckCardCtrlPrefab;
    public GameObject userDeckSkillCtrlPrefab;
    public GameObject root;
    #endregion SerializeField

    private DeckPage deckPage;

    /// <summary>
    /// DeckPage is looked up in the scene on first access and cached afterwards.
    /// </summary>
    private DeckPage DeckPage
    {
        get
        {
            if (this.deckPage == null)
            {
                this.deckPage = Object.FindObjectOfType<DeckPage>().GetComponent<DeckPage>();
            }
            return this.deckPage;
        }
    }

    private UserDeck userDeck;
    private UserDeckCardCtrl userDeckCardCtrl;
    private UserDeckSkillCtrl userDeckSkillCtrl;

    private bool _isLockEdit = false;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="userDeck"></param>
    public void Init(UserDeck userDeck, UIAtlas skillAtlas, Hashtable param = null)
    {
        this.userDeck = userDeck;
        // The lock comes from the same "isEditLock" key that the child controllers read from
        // param.
        _isLockEdit = param.GetValueOrDefault("isEditLock", false);

        var cardobj = NGUITools.AddChild(this.root, this.userDeckCardCtrlPrefab);
        cardobj.name = "UserDeckCard_" + userDeck.No.ToString();
        this.userDeckCardCtrl = cardobj.GetComponent<UserDeckCardCtrl>();
        this.userDeckCardCtrl.Init(userDeck, param);

        var skillobj = NGUITools.AddChild(this.root, this.userDeckSkillCtrlPrefab);
        skillobj.name = "UserDeckSkill_" + userDeck.No.ToString();
        this.userDeckSkillCtrl = skillobj.GetComponent<UserDeckSkillCtrl>();
        this.userDeckSkillCtrl.Init(userDeck, skillAtlas, param);

        this.ChangeView();
        this.UpdateUseButton();
    }

    private void Start()
    { }

    /// <summary>
    /// Flips the deckState shared on DeckPage, so other decks follow it when they are next shown
    /// through SetActive.
    /// </summary>
    public void ToggleCardAndSkill()
    {
        if (this.DeckPage.deckState == DeckPage.DECK_STATE.Card)
        {
            this.DeckPage.deckState = DeckPage.DECK_STATE.Skill;
        }
        else
        {
            this.DeckPage.deckState = DeckPage.DECK_STATE.Card;
        }
        this.ChangeView();
    }

    /// <summary>
    /// ページ切り替え
    /// </summary>
    private void ChangeView()
    {
        if (this.DeckPage.deckState == DeckPage.DECK_STATE.Card)
        {
            this.userDeckCardCtrl.Show();
            this.userDeckSkillCtrl.Hide();
        }
        else
        {
            this.userDeckCardCtrl.Hide();
            this.userDeckSkillCtrl.Show();
        }
    }

    /// <summary>
    /// アクティブにする
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActive(bool isActive)
    {
        // The view is refreshed before root is shown, so the panel matches a state that may have
        // changed while this deck was hidden.
        this.ChangeView();
        this.root.SetActive(isActive);
    }

    /// <summary>
    /// 「つかう」の更新
    /// </summary>
    public void UpdateUseButton()
    {
        // Reloads the deck with the same number from User.Me so Used reflects the latest data. The
        // button is enabled only when the deck is not in use and editing is not locked.
        this.userDeck = User.Me.UserDecks.Find(x => x.No == this.userDeck.No);
        this.userDeckCardCtrl.SetUseButtonEnabled(!this.userDeck.Used && !_isLockEdit);
    }
}
