/*
 * Builds a collection page that lists every published card or beast, marks the ones the user has
 * registered as unlocked, and shows registered and total counts. Init chooses the data source from
 * the dictionaryType parameter, fills allUnits and unitsInDictionary, then runs the UpdateGrid
 * coroutine to rebuild paged containers under the grid. OnClickSort opens a popup whose decide
 * callback calls SortUserUnit, which filters the registered units and reruns UpdateGrid with the
 * result. The methods share dictionaryType, sortType, sortOption, the two unit lists and
 * unitDatas, the containers the next rebuild destroys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DictionaryCardPage : BasePage
{
    public enum DICTIONARY_TYPE
    {
        Card,
        Beast,
    }

    private DICTIONARY_TYPE dictionaryType;

    [SerializeField] private UILabel currentCountLabel;
    [SerializeField] private UILabel maxCountLabel;
    [SerializeField] private UISprite countBGSprite;
    [SerializeField] private UIGrid grid;
    [SerializeField] private GalleryView galleryView;
    [SerializeField] private UILabel cautionLabel;

    private List<IUnit> unitsInDictionary = new List<IUnit>();
    private List<IUnit> allUnits = new List<IUnit>();
    private SortPopup.SORT_TYPE sortType;
    private SortPopup.SortOption sortOption;
    private List<GameObject> unitDatas = new List<GameObject>();

    /// <summary>
    /// Number of units per container object, so each container holds 16 cards or 12 beasts.
    /// </summary>
    private static int PAGE_MAX_CARD_ITEM = 16;
    private static int PAGE_MAX_BEAST_ITEM = 12;

    public override IEnumerator Init(Hashtable param = null)
    {
        // The caller must supply a "dictionaryType" entry; indexing a null Hashtable throws.
        dictionaryType = (DICTIONARY_TYPE)param["dictionaryType"];

        List<int> idsInDictionary = new List<int>();

        switch (dictionaryType)
        {
            case DICTIONARY_TYPE.Card:
                idsInDictionary = UserCardDictionary.GetMyDictionaries().Where(x => x.CardId.HasValue).Select(x => x.CardId.Value).ToList();
                // Keeps units with Id below EXTRA_UNIT_ID that are either their own evolution
                // origin or at their final evolution step, so intermediate evolution stages are
                // left out of the total.
                allUnits.AddRange(Card.PublishingCards().Where(a => a.Id < Unit.EXTRA_UNIT_ID).Where(a => a.EvolOrigin == a.Id || a.EvolStep == a.MaxEvolStep).Cast<IUnit>().ToList());
                sortType = SortPopup.SORT_TYPE.CardDictionary;
                countBGSprite.spriteName = "elm_orb_num";
                break;
            case DICTIONARY_TYPE.Beast:
                idsInDictionary = UserBeastDictionary.GetMyDictionaries().Where(x => x.BeastId.HasValue).Select(x => x.BeastId.Value).ToList();
                allUnits.AddRange(Beast.PublishingBeasts().Cast<IUnit>().ToList());
                sortType = SortPopup.SORT_TYPE.BeastDictionary;
                countBGSprite.spriteName = "elm_beast_num";
                break;
        }

        sortOption = SortPopup.CreateSortOptionInstance(sortType);

        // unitsInDictionary is a subset of allUnits, so registered ids with no matching published
        // unit are not counted.
        unitsInDictionary = allUnits.Where(a => idsInDictionary.Contains(a.Id)).ToList();

        currentCountLabel.text = unitsInDictionary.Count.ToString();
        maxCountLabel.text = allUnits.Count.ToString();

        galleryView.Init(false, true);

        cautionLabel.text = dictionaryType == DICTIONARY_TYPE.Card ? "◆これまでに獲得したオーブを閲覧することができます。" : "◆これまでに獲得したドラゴンを閲覧することができます。";
        
        // The first build shows every published unit, locked ones included.
        yield return StartCoroutine(UpdateGrid(allUnits));
    }

    private IEnumerator UpdateGrid(List<IUnit> units)
    {
        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.LoadingSmall, false);

        // The grid is hidden, then moved far off-screen before the rebuild and moved back to zero
        // only after the final wait.
        grid.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        grid.transform.SetLocalY(-10000);
        grid.gameObject.SetActive(true);

        galleryView.SetUpdateActiveEnabled(false);

        // Destroys the containers from the previous build so that repeated rebuilds do not pile
        // up.
        foreach (GameObject go in unitDatas)
        {
            go.SetActive(false);
            NGUITools.Destroy(go);
        }
        unitDatas.Clear();

        // Units are reordered by Id through SortBy before paging.
        units = units.SortBy(a => a.Id);

        bool isBeast = dictionaryType == DICTIONARY_TYPE.Beast;

        int pageMax = isBeast ? PAGE_MAX_BEAST_ITEM : PAGE_MAX_CARD_ITEM;

        var unitDataPrefab = ResourceUtil.LoadPrefab(isBeast ? "Prefab/Dictionary/GridDictionaryBeastItemData" : "Prefab/Dictionary/GridDictionaryCardItemData");
        var unitPrefab = ResourceUtil.LoadPrefab(isBeast ? "Prefab/Dictionary/DictionaryBeastItemCtrl" : "Prefab/Dictionary/DictionaryCardItemCtrl");

        GameObject pffUnitDataInstance = null;
        GameObject pffUnitInstance = null;

        GridUnitContainerCtrl gridUnitContainerCtrl = null;
        int unitsCount = units.Count;

        DictionaryUnitItemCtrl.InitPrefabs();

        for (int i = 0; i < unitsCount; ++i)
        {
            // A new container starts at every multiple of pageMax; for example, 40 cards with
            // pageMax 16 give containers named 000_UnitData, 016_UnitData and 032_UnitData, the
            // last holding 8 units. The previous container's inner grid is repositioned when the
            // next one starts.
            if (i % pageMax == 0)
            {
                if (pffUnitDataInstance != null)
                {
                    pffUnitDataInstance.GetComponentInChildren<UIGrid>().Reposition();
                }
                pffUnitDataInstance = NGUITools.AddChild(grid.gameObject, unitDataPrefab);
                pffUnitDataInstance.name = string.Format("{0:000}_UnitData", i);
                gridUnitContainerCtrl = pffUnitDataInstance.AddComponent<GridUnitContainerCtrl>();
                gridUnitContainerCtrl.gameObjectPrefab = unitPrefab;
                gridUnitContainerCtrl.grid = pffUnitDataInstance.GetComponentInChildren<UIGrid>();
                unitDatas.Add(pffUnitDataInstance);
            }

            // A unit is unlocked when it appears in unitsInDictionary.
            gridUnitContainerCtrl.pffUnits.Add(new PFF_DictionaryUnit
            {
                unitTag = string.Format("{0:000}_Unit", i),
                isUnlocked = unitsInDictionary.Contains(units[i]),
                unit = units[i]
            });
        }

        grid.Reposition();

        yield return new WaitForSeconds(0.3f);
        grid.transform.SetLocalY(0);
        galleryView.ResetPosition();
        galleryView.PostInit();
        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
    }

    public void OnClickSort()
    {
        var param = new Hashtable();

        param["sortType"] = sortType;

        // The popup calls this delegate with the chosen option, which leads back into SortUserUnit
        // on this page.
        Action<SortPopup.SortOption> onClickDecide = delegate (SortPopup.SortOption option)
        {    
            SortUserUnit(option);
        };

        param["onClickDecide"] = onClickDecide;

        // The previous option is passed as lastOption only after it has been set.
        if (sortOption != null)
        {
            param["lastOption"] = sortOption;
        }

        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Card/SortPopup", param, null);
    }

    private void SortUserUnit(SortPopup.SortOption option)
    {
        // The option is stored before filtering, so it is kept even when nothing matches.
        sortOption = option;

        var tmpList = new List<IUnit>();
        
        // Only registered units are candidates, so after a sort the grid no longer shows locked
        // units.
        foreach (var unit in unitsInDictionary)
        {
            IUnit tmp = unit;
            // A unit stays only if every check passes: beasts need an allowed rarity, and cards
            // need both an allowed kind and an allowed rarity. A non-empty search word must also
            // occur in the label as a substring.
            bool filtered = true;
            if (tmp.IsBeast)
            {
                var beast = (Beast)tmp;
                if (!option.beastRarities.Contains(beast.RarityEnum))
                    filtered = false;
            }
            else
            {
                var card = (Card)tmp;
                if (!option.cardKinds.Contains(card.KindEnum))
                    filtered = false;
                if (!option.cardRarities.Contains(card.RarityEnum))
                    filtered = false;
            }

            if (option.searchWord != null && option.searchWord.Length > 0)
            {
                if (!tmp.Label.Contains(option.searchWord))
                    filtered = false;
            }

            if (filtered)
                tmpList.Add(tmp);
        }

        // When no unit matches, an alert appears and the existing grid is left as it is.
        if (tmpList.Count == 0)
        {
            // The message is chosen by checking whether the first unit in allUnits is a beast.
            if (allUnits[0].IsBeast)
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ソート条件にあてはまるドラゴンがありません。", null);
            else
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ソート条件にあてはまるオーブがありません。", null);
            return;
        }
     
        StartCoroutine(UpdateGrid(tmpList));
    }

}
