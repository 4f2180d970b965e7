/*
 * Guild summary popup. Init loads the leader card face for User.Me.Guild, fills the name, rank,
 * average level and member count from User.Me.GuildUser.Guild, and stores an optional callback
 * found under the key constant. OnClickGuild runs that callback, destroys the popup and goes to
 * the guild page.
 */
using UnityEngine;
using System.Collections;
using System;

public class ResignPopup : BasePopup
{
    public const string SET_RESIGN_AND_GOTO_GUILD_PAGE_TO_TRUE_KEY = "SetIsResiginAndGOtoGuildPageToTrue";

    public UITexture IconTexture;

    public UILabel LabelGuildName;
    public UILabel LabelGuildRank;
    public UILabel LabelLv;
    public UILabel LabelMember;

    public GameObject ConfirmGuildButton;

    Action SetIsResiginAndGOtoGuildPageToTrue;

    public override void Init(Hashtable param = null)
    {
        base.Init();

        StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Card.Find(User.Me.Guild.LeaderCardId), CARD_PING_TYPE.Face256,IconTexture.GetComponent<UITexture>()));

        LabelGuildName.GetComponent<UILabel>().text = User.Me.GuildUser.Guild.Label;
        LabelGuildRank.GetComponent<UILabel>().text = User.Me.GuildUser.Guild.Grade.Label;

        AvgLv();

        LabelMember.GetComponent<UILabel>().text = User.Me.GuildUser.Guild.UsersCount.ToString();

        // 退会時の処理を登録
        if (param != null && param.ContainsKey(SET_RESIGN_AND_GOTO_GUILD_PAGE_TO_TRUE_KEY))
        {
            // The value under this key must be an Action, or the cast throws.
            SetIsResiginAndGOtoGuildPageToTrue = (Action)param[SET_RESIGN_AND_GOTO_GUILD_PAGE_TO_TRUE_KEY];
        }
    }


    void AvgLv()
    {
        var gusers = User.Me.GuildUser.Guild.GuildUsers;

        int lv = 0;
        foreach (var guser in gusers)
        {
            lv += guser.Level;
        }

        // Integer division drops the remainder and divides by UsersCount; levels 10 and 11 with
        // UsersCount 2 give 21 / 2 = 10.
        LabelLv.GetComponent<UILabel>().text = (lv / User.Me.GuildUser.Guild.UsersCount).ToString();
    }

    public void OnClickGuild()
    {
        if (SetIsResiginAndGOtoGuildPageToTrue != null)
        {
            // The callback runs before the popup is destroyed and the scene changes.
            SetIsResiginAndGOtoGuildPageToTrue();
        }
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GuildPage", null, PageManager.REFRESH_TYPE.Force, true, true);
    }


}
