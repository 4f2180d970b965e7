/*
 * Shows one decoration entry, either a user title or a guild trophy, in a selection list. Each
 * Init overload records the entry and its kind, fills the name and description, starts the image
 * download, and then sets the button state through UpdateRepresented. Callers can run
 * UpdateRepresented again after the represented decoration changes. The select button invokes the
 * callback given to Init.
 */
using System;
using UnityEngine;

public class ListItemDecorationCtrl : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UITexture imageTexture;
    [SerializeField]
    private GameObject selectButton;
    [SerializeField]
    private GameObject selectButtonDisabled;
    [SerializeField]
    private GameObject representedLabel;
    [SerializeField]
    private UISprite bgSprite;
    private Action onSelect;
    private UserTitle userTitle;
    private GuildTrophy guildTroply;
    /// <summary>
    /// Picks which of userTitle or guildTroply UpdateRepresented reads; only the one set by the
    /// matching Init is filled.
    /// </summary>
    private SelectDecorationPage.DECORATION_TYPE type;

    public ListItemDecorationCtrl()
    {
    }

    public void Init(UserTitle userTitle, Action onSelect)
    {
        this.onSelect = onSelect;
        this.userTitle = userTitle;
        this.type = SelectDecorationPage.DECORATION_TYPE.UserTitle;
        this.DisplayLabels(userTitle.Title.Label, userTitle.Title.Description);
        // The coroutine is started on the download manager singleton rather than on this item,
        // with -1 for both size arguments.
        WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(userTitle.Title, this.imageTexture, -1, -1));
        this.UpdateRepresented();
    }

    public void Init(GuildTrophy guildTrophy, Action onSelect)
    {
        this.onSelect = onSelect;
        this.guildTroply = guildTrophy;
        this.type = SelectDecorationPage.DECORATION_TYPE.GuildTrophy;
        this.DisplayLabels(guildTrophy.Trophy.Label, guildTrophy.Trophy.Description);
        WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(guildTrophy.Trophy, this.imageTexture, -1, -1));
        this.UpdateRepresented();
    }

    private void DisplayLabels(string name, string description)
    {
        this.nameLabel.text = name;
        this.descriptionLabel.text = description;
        UISprite sprite = this.bgSprite;
        // The background grows by the extra height that WhCommon.CalcAddTextHeight reports for the
        // description. That height is added to the current height, so the prefab's own size is the
        // base.
        sprite.height += WhCommon.CalcAddTextHeight(this.descriptionLabel, description, 2);
    }

    public void OnClickSelectButton()
    {
        this.onSelect();
    }

    public void UpdateRepresented()
    {
        bool isRepresented = false;
        bool canSelect = false;
        if (this.type != SelectDecorationPage.DECORATION_TYPE.UserTitle)
        {
            if (this.type == SelectDecorationPage.DECORATION_TYPE.GuildTrophy)
            {
                GuildTrophy representTrophy = User.Me.Guild.RepresentGuildTrophy();
                isRepresented = ((representTrophy != null) && (representTrophy.Id == this.guildTroply.Id));
                // A trophy is selectable only by a guild master of the guild that owns it.
                canSelect = (this.guildTroply.GuildId == User.Me.GuildUser.GuildId) && User.Me.GuildUser.HasGuildMasterRole;
            }
        }
        else
        {
            UserTitle representTitle = User.Me.RepresentUserTitle();
            isRepresented = (representTitle != null) && (User.Me.RepresentUserTitle().Id == this.userTitle.Id);
            // A title is selectable only by the user it belongs to.
            canSelect = this.userTitle.User.Id == User.Me.Id;
        }
        // Exactly one of the three is shown: the represented label when this entry is the current
        // one, otherwise the select button when allowed, otherwise the disabled button.
        this.representedLabel.SetActive(isRepresented);
        this.selectButton.SetActive(isRepresented ? false : canSelect);
        this.selectButtonDisabled.SetActive(!isRepresented && !canSelect);
    }
}
