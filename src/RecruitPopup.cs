/*
 * Popup where a guild sets its member recruitment conditions: rookie acceptance, needed level, two
 * moods and an appeal text. Init seeds the fields from the joined guild's current GuildSearch, or
 * from defaults. Each picker handler updates a label and its matching id field together.
 * OnClickRecruitExecute sends those fields to MyGuildsApi.RegisterGuild. On success it closes the
 * popup and reloads GuildSearchTopPage on the member search tab.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

public class RecruitPopup : BaseSearchPopup 
{
    /// <summary>
    /// The appeal limit is used both for the remaining-character counter and for the check before
    /// sending.
    /// </summary>
    private const int MAX_LABEL_NUMBER = 100;

    [SerializeField]
    private UILabel RookieLabel;
    [SerializeField]
    private UILabel NeededLevelLabel;
    [SerializeField]
    private UILabel FirstMoodLabel;
    [SerializeField]
    private UILabel SecondMoodLabel;
    [SerializeField]
    private UIInput AppealInput;
    [SerializeField]
    private UILabel TextNumLabel;

    private bool rookie;
    private int needed_level_id;
    private int first_mood_id;
    private int second_mood_id;
    private string appealStr;

    public override void Init(Hashtable param = null)
    {
        // With no saved conditions, the defaults are rookie allowed, all ids 0 and an empty
        // appeal.
        GuildSearch guildSearch = User.Me.JoinedGuild().GuildSearch;
        if(guildSearch == null)
        {
            rookie = true;
            needed_level_id = 0;
            first_mood_id = 0;
            second_mood_id = 0;
            appealStr = String.Empty;
        }
        else
        {
            rookie = guildSearch.Rookie;
            needed_level_id = (int)guildSearch.NeededLevelId;
            first_mood_id = (int)guildSearch.FirstMoodId;
            second_mood_id = (int)guildSearch.SecondMoodId;
            appealStr = guildSearch.Appeal;
        }
        // RookieItems key 1 means rookies allowed and key 2 means not allowed, matching the idx ==
        // 1 test in OnClickRookie.
        RookieLabel.text = RookieItems[rookie == true ? 1 : 2];
        NeededLevelLabel.text = NeededLevelItems[needed_level_id];
        FirstMoodLabel.text = MoodItems[first_mood_id];
        SecondMoodLabel.text = MoodItems[second_mood_id];
        AppealInput.value = appealStr;
    }
    
    public void OnTextChanged()
    {
        // The count can go negative: 105 trimmed characters show 残り文字数:-5. Internal newlines are
        // counted here, as they are at send time, where each becomes a space.
        int txtNum = MAX_LABEL_NUMBER - AppealInput.value.Trim().Length;
        TextNumLabel.text = string.Format("残り文字数:{0}", txtNum);
    }
    
    public void OnClickRookie()
    {
        Dictionary<int,string> items = RookieItems;
        // Key 0 is dropped so the picker offers only keys 1 and 2.
        items.Remove(0);
        var picker = new Picker();
        picker.show(items.Values.ToArray(),(val) => {
            // The picker returns a row index. The value list and the key list follow the same
            // dictionary order, so one index gives both the label and its id.
            RookieLabel.text = items.Values.ToList()[(int)val];
            int idx = items.Keys.ToList()[(int)val];
            rookie = (idx == 1);
        }); 
    }

    public void OnClickNeedLevel()
    {
        var items = NeededLevelItems;
        var picker = new Picker();
        picker.show(items.Values.ToArray(), (val) =>
        {
            NeededLevelLabel.text = items.Values.ToList()[(int)val];
            needed_level_id = items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickFirstMood()
    {
        var items = MoodItems;
        var picker = new Picker();
        picker.show(items.Values.ToArray(), (val) =>
        {
            FirstMoodLabel.text = items.Values.ToList()[(int)val];
            first_mood_id =items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickSecondMood()
    {
        var items = MoodItems;
        var picker = new Picker();
        picker.show(items.Values.ToArray(), (val) =>
        {
            SecondMoodLabel.text = items.Values.ToList()[(int)val];
            second_mood_id = items.Keys.ToList()[(int)val];
        });
    }

    public void OnClickRecruitExecute()
    {
        // Newlines become spaces before the length check, so the checked length is the length of
        // the string that is sent.
        string txtValue = AppealInput.value.Replace("\n", " ").Trim();
        if (txtValue.Length > MAX_LABEL_NUMBER)
        {
            string msg = string.Format("アピールポイントが{0}文字を超えています。",MAX_LABEL_NUMBER);
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(msg,null);
            return;
        }
        // The grade id is read with .Value from the player's guild, so that guild must have a
        // grade set.
        MyGuildsApi.RegisterGuild(rookie, txtValue, User.Me.GuildUser.Guild.GradeId.Value, needed_level_id, first_mood_id, second_mood_id, (data) =>
        {
            // 確認ポップアップ
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("メンバー募集条件を登録しました。", null);

            WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);

            //再表示
            var param = new Hashtable();
            param.Add("tab_member_search", true);
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildSearchTopPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force);
            return null;
        });
    }

    public void OnClickRecruitCancel()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
    }

}
