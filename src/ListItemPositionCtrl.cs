/*
 * Renders one guild position row: its name and description, with placeholder texts when the
 * position is null, an optional appoint area and an icon that loads asynchronously. Tapping
 * appoint opens PositionSelectPage and passes it this row's position.
 */
using System.Collections;
using UnityEngine;

public class ListItemPositionCtrl : MonoBehaviour {
    [SerializeField] UILabel Label_Position_Name;
    [SerializeField] UILabel Label_Position;
    [SerializeField] UITexture PositionTexture;
    [SerializeField] UIButton AppointButton;
    [SerializeField] GameObject AppointObj;
    private GuildPosition gp;

    public void Init(GuildPosition guildPosition, bool showApoint) {
        this.gp = guildPosition;

        bool hasPosition = (guildPosition != null);

        this.Label_Position_Name.text = (!hasPosition) ? "---" : guildPosition.Position.Label;
        this.Label_Position.text = (!hasPosition) ? "（役職が任命されていません。）" : guildPosition.Position.Text;
        // AppointButton is only ever switched off here, for players without the guild master role.
        // In every other case its visible state comes from the prefab.
        AppointObj.SetActive(showApoint);

        // 権限なしはボタンを表示しない
        if (!this.isAuthor()) {
            this.AppointButton.gameObject.SetActive(false);
        }

        // No icon is requested for a null position, so the texture stays as set in the prefab.
        if (hasPosition) {
            StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(guildPosition.Position, ICON_PING_TYPE.Small, this.PositionTexture) );
        }
    }

    public void OnClickListAppointment() {
        Hashtable dataHash = new Hashtable();
        // The stored position is passed even when it is null, so an empty row sends a null
        // "position" entry.
        dataHash.Add("position", this.gp);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/PositionSelectPage", PageManager.ANIME.Black, dataHash);
    }

    // ポジション管理権限があるかの判定
    private bool isPositionAdmin() {
        return this.gp.Position.IsLeader || this.gp.Position.IsSubLeader;
    }

    // ギルドマスター権限があるかの判定
    private bool isAuthor() {
        return User.Me.GuildUser.HasGuildMasterRole;
    }
}
