/*
 * Fills one present row. The present's kind picks the display: a card or beast adds a thumbnail
 * prefab, and an item starts an icon download. It then sets the title, the amount with its unit,
 * the reason and a date. The flag passed to Init chooses between CreatedAt and DeletedAt for the
 * date and decides the accept button; accepting hands the present to the PresentPage found in the
 * scene.
 */
using UnityEngine;


public class PresentItemCtrl : MonoBehaviour {

    public UILabel ReasonLabel;
    public UILabel PresentTitle;
    public UILabel PresentNum;
    public UILabel PresentDate;
    public UIButton AcceptButton;


    [Header("Image")]
    public GameObject PresentCardImageRoot;
    public GameObject PresentBeastImageRoot;

    public ThumbCardCtrl PresentCardPrefav;
    public ThumbBeastCtrl PresentBeastPrefav;

    public UITexture PresentItemImageTexture;

    private Present present;

    public void Init(Present present, bool isAcceptButtonDisp)
    {
        this.present = present;

        string presentTitle = string.Empty;
        string unit = string.Empty;

        // カードアイコン
        if (present.IsCard)
        {
            // An invalid present gets a placeholder title. The card thumbnail is added only when
            // Card is not null, so a card present can show no image.
            presentTitle = !present.IsInvalid ? present.Card.Label : "存在しないアイテムです。";
            unit = "体";
            if (present.Card != null)
            {
                PresentCardImageRoot.gameObject.SetActive(true);
                var core = NGUITools.AddChild(PresentCardImageRoot, PresentCardPrefav.gameObject);

                core.GetComponent<ThumbCardCtrl>().Init(present.Card, ThumbCardCtrl.DISPLAY_TYPE.CardKind, ThumbCardCtrl.DECK_ICON.None);
                // Card thumbnails are shrunk to 95 percent; beast thumbnails use 85 percent.
                core.transform.SetLocalScaleX(0.95f);
                core.transform.SetLocalScaleY(0.95f);
            }
        }
        // ビーストアイコン
        else if (present.IsBeast)
        {
            presentTitle = !present.IsInvalid ? present.Beast.Label : "存在しないアイテムです。";
            unit = "体";
            PresentBeastImageRoot.gameObject.SetActive(true);
            var core = NGUITools.AddChild(PresentBeastImageRoot, PresentBeastPrefav.gameObject);

            core.GetComponent<ThumbBeastCtrl>().Init(present.Beast, ThumbBeastCtrl.DECK_ICON.None);
            core.transform.SetLocalScaleX(0.85f);
            core.transform.SetLocalScaleY(0.85f);
        }
        // アイテムアイコン
        else if (present.IsItem)
        {
            PresentItemImageTexture.gameObject.SetActive(true);
            presentTitle = !present.IsInvalid ? present.Item.Label : "存在しないアイテムです。";
            // Valid items take their unit from the item; invalid ones fall back to 個.
            unit = !present.IsInvalid ? present.Item.Unit : "個";
            if(present.Item != null && present.Item.Icon != null) StartCoroutine(ImageDownloadManager.Instance.LoadTexture(present.Item, ICON_PING_TYPE.Small, PresentItemImageTexture));
        }

        // The trailing [-] is NGUI's colour terminator, ending any colour tag carried in the
        // title.
        PresentTitle.text = string.Format("{0}[-]", presentTitle);
        // An amount of 3 with unit 体 shows as 3体.
        PresentNum.text = string.Format("{0}{1}", present.Amount, unit);
        //受領理由取得
        ReasonLabel.text = present.Reason;
        if (isAcceptButtonDisp)
        {
            PresentDate.text = present.CreatedAt.ToString("MM/dd H:mm");
        }
        else
        {
            // Without the accept button, DeletedAt must hold a value, because .Value throws when
            // it is null.
            PresentDate.text = present.DeletedAt.Value.ToString("MM/dd H:mm");
        }
        // The button shows only when the caller asks for it and the present is valid.
        AcceptButton.gameObject.SetActive(isAcceptButtonDisp && !present.IsInvalid);
    }

    public void OnClickRecieve()
    {
        PresentPage presentPage = FindObjectOfType<PresentPage>().GetComponent<PresentPage>();
        presentPage.OnClickAcceptButton(present);
    }
}
