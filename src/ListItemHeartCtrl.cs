/*
 * Builds one heart card from a heart and its beast: names, level, latency and reaction times, tag
 * chips, body text and a beast thumbnail. It then sizes the card and shows or hides the button
 * rows according to the button type. The two public Init overloads store the data and the
 * hide_bottom flag, then hand off to the private Init, which does all the layout. Only the
 * UserBeastHeart overload keeps an owned heart, which OnClickSelect, OnClickRemove and
 * OnClickChange pass on to the select page or to the deck's skill control.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ListItemHeartCtrl : MonoBehaviour
{
    /// <summary>
    /// Fixed card and text-background heights, used only for UserBeastDetail in place of the
    /// text-driven growth.
    /// </summary>
    private const int FIXED_BG_HEIGHT = 404;
    private const int FIXED_TEXT_BG_HEIGHT = 198;
    public enum BUTTON_TYPE
    {
        None,           // なし
        Deck,
        Select,         // 所持ハート画面への遷移
        HeartDictionary,// ハートカタログ用
        UserBeastDetail,
    };

    // root
    [SerializeField]
    private GameObject root;

    // ビーストサムネイル
    [SerializeField]
    private GameObject beastThumbRoot;
    
    // ハートテキスト背景
    [SerializeField]
    private UISprite heartTextBgSprite;
    [SerializeField]
    private UISprite bgSprite;

    // シングルテキスト
    [SerializeField]
    private UILabel singleLvTitleLabel;

    [SerializeField]
    private UILabel singleLvLabel;

    // 名前ラベル
    [SerializeField]
    private UILabel beastNameLabel;
    [SerializeField]
    private UILabel heartNameLabel;

    // Lvラベル
    [SerializeField]
    private UILabel heartLvLabel;
    
    // 秒数ラベル
    [SerializeField]
    private UILabel latencyTimeLabel;
    [SerializeField]
    private UILabel reactionTimeLabel;

    // タグ
    [SerializeField]
    private GameObject tagRoot;

    // テキストラベル
    [SerializeField]
    private UILabel heartTextLabel;

    // ボタンレイアウト
    [SerializeField]
    private GameObject beastLayout;
    [SerializeField]
    private GameObject buttonLayout;
    [SerializeField]
    private GameObject deckButtons;
    [SerializeField]
    private GameObject selectButtons;

    // ハート
    private UserBeastHeart	userBeastHeart	= null;
    private Beast beast;		// 表示用ビースト
    private Heart heart;		// 表示用ハート

    /// <summary>
    /// When true, no button row is shown and the card grows only by the extra text height.
    /// </summary>
    private bool _hideBottom;

    // ユーザーデック
    private UserDeck userDeck;

    // ボタンタイプ
    private BUTTON_TYPE buttonType = BUTTON_TYPE.Deck;

    public void Init(UserBeastHeart userBeastHeart, BUTTON_TYPE buttonType,
                     UserDeck userDeck = null,System.Collections.Hashtable param = null)
    {
        this.userBeastHeart = userBeastHeart;
        this.beast = userBeastHeart.UserBeast.Beast;
        this.heart = userBeastHeart.Heart;
        this.buttonType = buttonType;
        this.userDeck = userDeck;
        // An explicit hide_bottom entry wins. Otherwise a None type hides the bottom, and any
        // other type leaves the field at false.
        if (param != null && param["hide_bottom"] != null) this._hideBottom = (bool)param["hide_bottom"];
        else if (buttonType == BUTTON_TYPE.None) this._hideBottom = true;
        Init();
    }

    public void Init(BeastHeart beastHeart, BUTTON_TYPE buttonType,
                     UserDeck userDeck = null, System.Collections.Hashtable param = null)
    {
        // No owned heart is stored here, so userBeastHeart stays null: the level shows 1 and the
        // times use the heart's base values. A None type does not set the hide flag in this
        // overload.
        this.beast = beastHeart.Beast;
        this.heart = beastHeart.Heart;
        this.buttonType = buttonType;
        this.userDeck = userDeck;
        if (param != null && param["hide_bottom"] != null) this._hideBottom = (bool)param["hide_bottom"];
        Init();
    }
    
    private void Init()
    {
        this.heartNameLabel.text = this.heart.Label;
        this.beastNameLabel.text = this.beast.Label;
        if (userBeastHeart == null)
            singleLvLabel.text = heartLvLabel.text = " 1";
        else
            singleLvLabel.text = heartLvLabel.text = string.Format("{0,2}", userBeastHeart.Level);

        bool showSingleLv = buttonType != BUTTON_TYPE.HeartDictionary;
        singleLvTitleLabel.gameObject.SetActive(showSingleLv);
        singleLvLabel.gameObject.SetActive(showSingleLv);
        beastLayout.SetActive(buttonType == BUTTON_TYPE.Deck || buttonType == BUTTON_TYPE.Select);
        
        // The check uses the heart's base latency, while the shown value prefers the owned heart's
        // actual latency. For example, 125 seconds gives 2 minutes and 5 seconds, shown as "2:05".
        if (heart.LatencySecs > 0)
        {
            int seconds = (int)(userBeastHeart?.ActualLatencySecs ?? heart.LatencySecs);
            int minutes = seconds / 60;
            seconds = seconds % 60;
            this.latencyTimeLabel.text = minutes + ":"+ string.Format("{0:00}", seconds);
        }
        else this.latencyTimeLabel.text = "---";
        
        if (heart.ReactionSecs > 0)
        {
            int seconds = (int)(userBeastHeart?.ActualReactionSecs ?? heart.ReactionSecs);
            int minutes = seconds / 60;
            seconds = seconds % 60;
            this.reactionTimeLabel.text = minutes + ":"+ string.Format("{0:00}", seconds);
        }
        else this.reactionTimeLabel.text = "---";
        
        if (!string.IsNullOrEmpty(heart.Tag))
        {
            int x = 0;
            // Tags are colon-separated, one chip per tag, laid out left to right. Each chip starts
            // 4 units past the previous chip's width, so "A:B" puts B at A's width plus 4.
            foreach (var s in heart.Tag.Split(':'))
            {
                GameObject obj = NGUITools.AddChild(tagRoot, ResourceUtil.LoadPrefab("Prefab/SelectSkill/ListItemSkillTagCtrl"));
                obj.transform.SetLocalX(x);
                var tagCtrl = obj.GetComponent<ListItemSkillTagCtrl>();
                tagCtrl.Init(s);
                x += tagCtrl.GetWidth() + 4;
            }
        }

        heartTextLabel.text = heart.Text;
        // The text background grows by this extra height and the button row moves down by the same
        // amount, so the buttons stay below the text.
        int addTextHeight = WhCommon.CalcAddTextHeight(this.heartTextLabel, this.heartTextLabel.text, 2);
        heartTextBgSprite.height += addTextHeight;
        
        deckButtons.SetActive(!_hideBottom && buttonType == BUTTON_TYPE.Deck);
        selectButtons.SetActive(!_hideBottom && buttonType == BUTTON_TYPE.Select);
        buttonLayout.SetActive(!_hideBottom && buttonType != BUTTON_TYPE.HeartDictionary);
        this.buttonLayout.transform.SetLocalY(this.buttonLayout.transform.localPosition.y - addTextHeight);
        
        // With the bottom hidden, the card grows only by the text growth. UserBeastDetail uses
        // fixed heights that replace the growth just added to the text background. Otherwise the
        // card grows by the text growth plus 160 when Deck or Select shows a button row.
        if (_hideBottom)
        {
            bgSprite.height += addTextHeight;
        }
        else if (buttonType == BUTTON_TYPE.UserBeastDetail)
        {
            bgSprite.height = FIXED_BG_HEIGHT;
            heartTextBgSprite.height = FIXED_TEXT_BG_HEIGHT;
        }
        else
        {
            int buttonHeight = buttonType == BUTTON_TYPE.Deck || buttonType == BUTTON_TYPE.Select ? 160 : 0;
            int addHeight = addTextHeight + buttonHeight;
            this.bgSprite.height += addHeight;
        }

        // ビースト
        GameObject beastThumbObj = NGUITools.AddChild(beastThumbRoot, ResourceUtil.LoadPrefab("Prefab/Card/ThumbBeastCtrl"));
        beastThumbObj.GetComponent<ThumbBeastCtrl>().Init(this.beast, ThumbBeastCtrl.DECK_ICON.None);

        this.root.SetActive(true);
    }

    public void OnClickSelect()
    {
        // GameObject.Find with a slash-separated name looks the page up by its hierarchy path, so
        // the page must be active in the scene.
        SelectHeartPage selectHeartPage = GameObject.Find("Prefab/Page/SelectHeartPage").GetComponent<SelectHeartPage>();
        selectHeartPage.SelectHeart(userBeastHeart);
    }

    public void OnClickRemove() {
        // The deck's skill control is found by a name built from the deck number, so this needs
        // both a deck and an owned heart from the UserBeastHeart Init.
        UserDeckSkillCtrl deckSkillCtrl = GameObject.Find("UserDeckSkill_" + userDeck.No).GetComponent<UserDeckSkillCtrl>();
        deckSkillCtrl.RemoveHeart(userBeastHeart.Heart);
    }
    public void OnClickChange() {
        UserDeckSkillCtrl deckSkillCtrl = GameObject.Find("UserDeckSkill_" + userDeck.No).GetComponent<UserDeckSkillCtrl>();
        deckSkillCtrl.ChangeHeart(userBeastHeart);
    }

    public void Show()
    {
        this.root.SetActive(true);
    }

    public void Hide()
    {
        this.root.SetActive(false);
    }
}
