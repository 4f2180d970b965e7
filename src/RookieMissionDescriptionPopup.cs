/*
 * Mission description popup. Init needs "mission" and "isCompleted" in its parameters; it sets the
 * title and description, grows the background by the extra text height, and shows either the
 * completed or the not-complete layout. It also starts the home header background download, and
 * OnClickTry opens the mission's link through PageLinkUtil.
 */
using System.Collections;
using UnityEngine;

public class RookieMissionDescriptionPopup : BasePopup
{
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private UISprite descriptionBgSprite;

    [SerializeField]
    private GameObject notCompleteLayout;

    [SerializeField]
    private GameObject completedLayout;

    [SerializeField]
    private UITexture bgTexture;

    private Mission mission;

    public override void Init(Hashtable param)
    {
        mission = (Mission)param["mission"];
        bool isCompleted = (bool)param["isCompleted"];

        titleLabel.text = mission.Label;
        descriptionLabel.text = mission.Description;
        var addHeight = WhCommon.CalcAddTextHeight(descriptionLabel, descriptionLabel.text, 4);
        descriptionBgSprite.height = descriptionBgSprite.height + addHeight;

        notCompleteLayout.SetActive(!isCompleted);
        completedLayout.SetActive(isCompleted);

        // The coroutine is started on the ImageDownloadManager, so it runs under that object, not
        // this popup.
        WhSingletonMonoBehaviour<ImageDownloadManager>.Instance
            .StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance
            .LoadTexture(BackGroundUtil.HomeHeaderBgKind, bgTexture));
    }

    public void OnClickTry()
    {
        PageLinkUtil.Open(mission);
    }
}
