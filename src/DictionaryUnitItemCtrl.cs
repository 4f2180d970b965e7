/*
 * Shows one grid cell for a unit: a locked orb placeholder until the unit is in the dictionary,
 * then a thumbnail built lazily from shared prefabs. InitPrefabs must run before any
 * LoadUnitTexture call so the static templates are set, and Init must run before LoadUnitTexture
 * or ShowDetailPopup because both read the unit and the dictionary flag it stores.
 */
using UnityEngine;

public class DictionaryUnitItemCtrl : GridUnitItemCtrl
{
    [SerializeField]
    private GameObject thumbRoot;
    [SerializeField]
    private UISprite notGetSprite;
    [SerializeField]
    private UIButton button;
    [SerializeField]
    private GameObject buttonDetail;
    /// <summary>
    /// Static templates shared by every cell; they are set by InitPrefabs and cloned under
    /// thumbRoot by NGUITools.AddChild.
    /// </summary>
    private static GameObject beastTmpl;
    private static GameObject cardTmpl;
    private IUnit unit;
    private bool isInDictionary;

    public static void InitPrefabs()
    {
        beastTmpl = ResourceUtil.LoadPrefab("Prefab/Card/ThumbBeastCtrl");
        cardTmpl = ResourceUtil.LoadPrefab("Prefab/Card/ThumbCardCtrl");
    }

    public void Init(IUnit unit, bool isInDictionary)
    {
        this.unit = unit;
        this.isInDictionary = isInDictionary;

        // Only units outside the dictionary that are not beasts get an orb sprite chosen here,
        // with a separate sprite for units at their maximum evolution step; beasts keep the sprite
        // name the prefab already has.
        if (!isInDictionary && !unit.IsBeast) {
            if (unit.EvolStep == unit.MaxEvolStep) {
                notGetSprite.spriteName = "grid_orb_last_evol";
            } else {
                notGetSprite.spriteName = "grid_orb";
            }
        }
        this.notGetSprite.gameObject.SetActive(!isInDictionary);
        this.buttonDetail.SetActive(isInDictionary);
        this.button.GetComponent<BoxCollider>().enabled = true;
    }

    public void ShowDetailPopup()
    {
        if (isInDictionary) {
            WhSingletonMonoBehaviour<PopupManager>.Instance.CreateCardDetailPopup(unit, 0);
        }
    }

    public override void LoadUnitTexture()
    {
        // Units outside the dictionary never get a thumbnail, and isTextureAlloc, inherited and
        // set at the end, stops a second thumbnail being added on a repeated call.
        if(!isInDictionary || isTextureAlloc) {
            return;
        }

        if (unit.IsBeast) {
            GameObject thumb = NGUITools.AddChild(thumbRoot, beastTmpl);
            ThumbBeastCtrl thumbCtrl = thumb.GetComponent<ThumbBeastCtrl>();
            thumbCtrl.Init((Beast)unit, ThumbBeastCtrl.DECK_ICON.None);
        } else {
            GameObject thumb = NGUITools.AddChild(thumbRoot, cardTmpl);
            ThumbCardCtrl thumbCtrl = thumb.GetComponent<ThumbCardCtrl>();
            thumbCtrl.Init((Card)unit, ThumbCardCtrl.DISPLAY_TYPE.Skill, ThumbCardCtrl.DECK_ICON.None);
        }
        isTextureAlloc = true;
    }
}
