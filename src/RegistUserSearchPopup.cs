/*
 * Popup where the player registers their own search profile: the wanted guild size, a mood and an
 * appeal text. Init loads the saved values from User.Me, and the pickers change each label
 * together with its id. OnClickRegistExec checks that the player may move to another guild and
 * that the text fits, then calls MyApi.RegisterSearch.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public class RegistUserSearchPopup : BaseSearchPopup 
{
    private const int MAX_LABEL_NUMBER = 100;

    public UILabel NeededUserCountLabel;
    public UILabel MoodLabel;
    public UIInput AppealInput;
    public UILabel TextNumLabel;
    public UIButton DecideButton;

    private int needed_users_count_id;
    private int mood_id;

    public override void Init(Hashtable param = null)
    {
        // サーバからもらった情報で初期化
        var userSearch = User.Me.UserSearch;
        if(userSearch == null)
        {
            needed_users_count_id = 0;
            mood_id = 0;
        }
        else
        {
            // A missing record or a null id falls back to 0, so both item tables must have key 0
            // for the label lookups below.
            needed_users_count_id = userSearch.NeededUsersCountId ?? 0;
            mood_id = userSearch.MoodId ?? 0;
        }
        NeededUserCountLabel.text = NeededUserCountItems[needed_users_count_id];
        MoodLabel.text = MoodItems[mood_id];
        // The appeal comes from User.Me.SearchedCaption, not from the UserSearch record.
        AppealInput.value = User.Me.SearchedCaption;
    }

    public void OnTextChanged()
    {
        // Remaining count against the 100 limit; it goes negative once the trimmed text is longer,
        // e.g. 103 characters show -3.
        int txtNum = MAX_LABEL_NUMBER - AppealInput.value.Trim().Length;
        TextNumLabel.text = string.Format("残り文字数:{0}", txtNum);
    }

    public void OnClickNeedUserCount()
    {
        var _items = NeededUserCountItems;
        var _picker = new Picker();
        _picker.show(_items.Values.ToArray(), (val) =>
        {
            NeededUserCountLabel.text = _items.Values.ToList()[(int)val];
            needed_users_count_id = _items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickMood()
    {
        var _items = MoodItems;
        var _picker = new Picker();
        _picker.show(_items.Values.ToArray(), (val) =>
        {
            MoodLabel.text = _items.Values.ToList()[(int)val];
            mood_id = _items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickRegistExec()
    {
        // Registration is refused while IsMoveableOtherGuild is false; the alert says the master
        // role must be handed over first.
        if (User.Me.GuildUser.IsMoveableOtherGuild() == false)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("マスターを引き継がないと、メンバー登録できません。",null);
            return;
        }
        string appealStr = AppealInput.value.Trim();
        // Newlines turn into spaces, and the result is trimmed again, so the length check measures
        // exactly the string that is sent.
        string txtValue = appealStr.Replace("\n", " ").Trim();
        if (txtValue.Length > MAX_LABEL_NUMBER)
        {
            string msg = string.Format("アピールポイントが{0}文字を超えています。",MAX_LABEL_NUMBER);
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(msg, null);
            return;
        }
        MyApi.RegisterSearch(needed_users_count_id, mood_id, txtValue, (data) =>
        {
            // Only a response carrying a message closes the popup, shows the first message and
            // reloads GuildSearchTopPage without parameters; without a message the popup stays
            // open.
            if (ApiCommon.HasMessage(data))
            {
                WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0], null);
                WhSingletonMonoBehaviour<PageManager>.Instance.Go(
                "Prefab/Page/GuildSearchTopPage",
                PageManager.ANIME.Black,
                null,
                PageManager.REFRESH_TYPE.Force
            );
            }
            return null;
        });
    }

    public void OnClickRegistCancel()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
    }

}
