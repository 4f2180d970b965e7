/*
 * Drives a sort and filter popup. Init reads the sort type and a decide callback from a Hashtable.
 * SetLayout then shows only the control groups that type needs and sizes the background around
 * them. The starting selection comes from a passed option, from a JSON copy saved through ES2, or
 * from the controls as they stand. The static isNeed predicates keyed on SORT_TYPE are shared by
 * SetLayout, CreateOption and CreateSortOptionInstance, so they decide which groups count
 * everywhere. OnClickDecide turns the selected controls into a SortOption, saves it per sort type
 * through SortOptionDTO, passes it to the callback and destroys the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;
using JsonFx.Json;

public class SortPopup : BasePopup
{
    #region 以下ソート用に外だしにするとややこしさ増しそうだから入れとけ、ぐらいの強メンタリティ

    /// <summary>
    /// The sort type picks which filter groups the popup shows and collects. Its member name also
    /// forms the storage key in CreateStoreName, so renaming a member leaves the option saved under
    /// the old name unreachable.
    /// </summary>
    public enum SORT_TYPE
    {
        PowerupCardBase,         // 強化対象(カード選択)
        PowerupCardFeed,         // 強化素材(カード選択)
        EvolBase,                // 進化対象(カード選択)
        BurstBase,               // 極技チップ(カード選択)
        InheritBase,             // 継承(カード選択)
        InheritFeed,             // 技継承(カード選択:選択後技選択する場合有り)

        PowerupBeastBase,        // 強化対象(幻獣選択)
        PowerupBeastFeed,        // 強化素材(幻獣選択)

        DeckCard,                // デッキを作る(カード選択)
        DeckBeast,               // デッキを作る(幻獣選択)

        SellCard,  //カード売却
        SellBeast, //幻獣売却

        CardDictionary,          // カード図鑑
        BeastDictionary,         // 幻獣図鑑
    }

    /// <summary>
    /// Storage form of SortOption for the JSON serializer: enums become ints, and the check-box
    /// dictionary becomes two parallel lists with each key and its value at the same index.
    /// </summary>
    [Serializable]
    [JsonName("SortOptionDTO")]
    public class SortOptionDTO
    {
        /// <summary>
        /// Leaves every list null, while the converting SortOption constructor reads all of them
        /// without null checks.
        /// </summary>
        public SortOptionDTO() { }
        /// <summary>
        /// A Dictionary enumerates Keys and Values in matching order, so the two lists pair up by
        /// index. For example, {Lv1:false, Evol:true} becomes keys [0, 2] and values [false, true].
        /// </summary>
        public SortOptionDTO( SortOption options )
        {
            SortRule = (int)options.sortRule;
            SortOrder = (int)options.sortOrder;
            SearchWord = options.searchWord;

            CardKinds = options.cardKinds.Select( x => (int)x ).ToList();
            SkillKinds = options.skillKinds.Select( x => (int)x ).ToList();
            BurstItemCardRarities = options.burstItemCardRarities.Select( x => (int)x ).ToList();
            CardRarities = options.cardRarities.Select( x => (int)x ).ToList();
            BeastRarities = options.beastRarities.Select( x => (int)x ).ToList();
            SortCheckBoxesKeys = options.sortCheckBoxes.Keys.Select( x => (int)x ).ToList();
            SortCheckBoxesValues = options.sortCheckBoxes.Values.ToList();
        }
        public List<int> CardKinds { get; set; }           // :::ENUM_LIST:::
        public List<int> SkillKinds { get; set; }          // :::ENUM_LIST:::
        public List<int> BurstItemCardRarities { get; set; }
        public List<int> CardRarities { get; set; }        // :::ENUM_LIST:::
        public List<int> BeastRarities { get; set; }       // :::ENUM_LIST:::
        public int SortRule { get; set; }                  // :::ENUM:::
        public int SortOrder { get; set; }                 // :::ENUM:::
        public string SearchWord { get; set; }             
        public List<int> SortCheckBoxesKeys { get; set; }  // :::ENUM_LIST:::
        public List<bool> SortCheckBoxesValues { get; set; }
    }

    #endregion

    #region Unity側格納
    /// <summary>
    /// References assigned in the inspector. SetLayout toggles the layout objects, and CreateOption
    /// and RepairSortButtons read and write the control lists.
    /// </summary>
    [SerializeField]
    private UITable table;
    //ソートタイトル
    [SerializeField]
    private GameObject titleSort1;
    [SerializeField]
    private GameObject titleSort2;
    //カードの種類
    [SerializeField]
    private GameObject cardKindLayout;
    //スキル種類
    [SerializeField]
    private GameObject skillKindLayout;
    //極技チップ
    [SerializeField]
    private GameObject burstItemLayout;
    //ソート
    [SerializeField]
    private GameObject sortLayout;
	//カードレアリティ
	[SerializeField]
	private GameObject cardRarityLayout;
	//幻獣レアリティ
	[SerializeField]
	private GameObject beastRarityLayout;
    //ネーム
    [SerializeField]
    private GameObject nameSearchLayout;
    /// <summary>
    /// Hidden only for BeastDictionary, in SetLayout.
    /// </summary>
    [SerializeField]
    private GameObject firstLine;

    /// <summary>
    /// At most one of these three check-box layouts is active, chosen by the isNeedCheckBox
    /// predicates.
    /// </summary>
    [SerializeField]
    private GameObject checkBoxPowerupBaseLayout;
    [SerializeField]
    private GameObject checkBoxPowerupFeedLayout;
    [SerializeField]
    private GameObject checkBoxPowerupBeastFeedLayout;

    [SerializeField]
    private List<SortCardKindCtrl> sortCardKindCtrls;
    [SerializeField]
    private List<SortSkillKindCtrl> sortSkillKindCtrls;
    [SerializeField]
    private List<SortBurstCardCtrl> sortBurstCardCtrls;
    [SerializeField]
    private List<SortCardRarityCtrl> sortCardRarityCtrls;
	[SerializeField]
	private List<SortBeastRarityCtrl> sortBeastRarityCtrls;
    /// <summary>
    /// CreateOption and RepairSortButtons use this list for PowerupCardBase, and SetLayout
    /// initialises it alongside the other check-box lists.
    /// </summary>
    [SerializeField]
    private List<SortCheckBoxCtrl> checkBoxPowerupBeastCtrls;
    [SerializeField]
    private List<SortCheckBoxCtrl> checkBoxPowerupFeedCtrls;
    [SerializeField]
    private List<SortCheckBoxCtrl> checkBoxPowerupBeastFeedCtrls;
    [SerializeField]
    private List<SortRuleCtrl> sortRuleCtrls;
    [SerializeField]
    private List<SortOrderCtrl> sortOrderCtrls;
    [SerializeField]
    private UIInput searchWordInput;
    [SerializeField]
    private UISprite bgSprite;
    /// <summary>
    /// tableTop and tableBottom are read only for their local y positions, which give the
    /// background height in SetLayout.
    /// </summary>
    [SerializeField]
    private GameObject tableTop;
    [SerializeField]
    private GameObject tableBottom;
    #endregion

    #region ソート脳みそ
    /// <summary>
    /// Stored as its int position, so inserting or reordering members changes the meaning of saved
    /// options. New, at position 0, is the rule a fresh SortOption starts with.
    /// </summary>
    public enum SORT_RULE
    {
        New,
        Cost,
        Rarity,
        Lv,
        TotalPower,
        AssaultAtk,
        AssaultDfn,
        MagicAtk,
        MagicDfn,
    }
    public enum SORT_ORDER
    {
        Asc,
        Desc,
    }
    /// <summary>
    /// Keys of SortOption.sortCheckBoxes, saved as int positions 0 to 5. Reordering them would
    /// remap check boxes in already stored JSON.
    /// </summary>
    public enum CHECK_BOX
    {
        Lv1,
        Deck,
        Evol,
        R,
        Sr,
        Skill
    }
    /// <summary>
    /// The filter result handed to the callback. A list left empty means that group was not
    /// collected for the sort type, not that nothing was chosen.
    /// </summary>
    public class SortOption
    {
        public List<Card.KIND> cardKinds = new List<Card.KIND>();                           // :::ENUM_LIST:::
        public List<Skill.DISPLAY_KIND> skillKinds = new List<Skill.DISPLAY_KIND>();        // :::ENUM_LIST:::
        public List<Card.RARITY> burstItemCardRarities = new List<Card.RARITY>();           // :::ENUM_LIST:::
        public List<Card.RARITY> cardRarities = new List<Card.RARITY>();                    // :::ENUM_LIST:::
        public List<Beast.RARITY> beastRarities = new List<Beast.RARITY>();                 // :::ENUM_LIST:::
        public SORT_RULE sortRule;
        /// <summary>
        /// Defaults for a fresh option: sortRule New, sortOrder Desc, searchWord empty, and every
        /// list and the dictionary empty.
        /// </summary>
        public SORT_ORDER sortOrder = SORT_ORDER.Desc;
        public string searchWord = string.Empty;
        public Dictionary<CHECK_BOX, bool> sortCheckBoxes = new Dictionary<CHECK_BOX, bool>();

        public SortOption() { }
        /// <summary>
        /// Every DTO list must be non-null, and SortCheckBoxesValues must be at least as long as
        /// SortCheckBoxesKeys. A shorter list, a null list or a duplicate key throws here, and
        /// LoadStoredInstance catches that and returns null instead.
        /// </summary>
        public SortOption( SortOptionDTO dto )
        {
            cardKinds = dto.CardKinds.Cast<Card.KIND>().ToList();
            skillKinds = dto.SkillKinds.Cast<Skill.DISPLAY_KIND>().ToList();
            burstItemCardRarities = dto.BurstItemCardRarities.Cast<Card.RARITY>().ToList();
            cardRarities = dto.CardRarities.Cast<Card.RARITY>().ToList();
            beastRarities = dto.BeastRarities.Cast<Beast.RARITY>().ToList();
            sortRule = (SORT_RULE)dto.SortRule;
            sortOrder = (SORT_ORDER)dto.SortOrder;
            searchWord = dto.SearchWord;
            sortCheckBoxes = new Dictionary<CHECK_BOX, bool>();
            for( int i = 0; i < dto.SortCheckBoxesKeys.Count; ++i )
            {
                sortCheckBoxes.Add( (CHECK_BOX)dto.SortCheckBoxesKeys[i], dto.SortCheckBoxesValues[i] );
            }
        }
    }
    #endregion

    /// <summary>
    /// Called once with the built option from OnClickDecide. It comes from the Init parameters and
    /// must be set before a decide click.
    /// </summary>
    private Action<SortOption> onClickDecide;
    /// <summary>
    /// Fixed by Init. It selects the layout, the collected groups, the check-box list and the
    /// storage key.
    /// </summary>
    private SORT_TYPE sortType;
    /// <summary>
    /// Option used to restore the controls. Init always leaves it non-null, because it falls back
    /// to reading the controls.
    /// </summary>
    private SortOption lastOption;

    /// <summary>
    /// Builds the ES2 key from the enum name, e.g. SORT_TYPE.DeckCard gives "sort_DeckCard".
    /// OnClickDecide saves under this key and LoadStoredInstance reads it back.
    /// </summary>
    public static string CreateStoreName( SortPopup.SORT_TYPE sortType )
    {
        return "sort_" + sortType;
    }
    /// <summary>
    /// The Hashtable must contain "sortType". Without it, unboxing null to the enum throws.
    /// </summary>
    public override void Init( Hashtable param )
    {
        base.Init( param );
        sortType = (SortPopup.SORT_TYPE)param["sortType"];
        onClickDecide = (Action<SortOption>)param["onClickDecide"];

        // Runs before any selection is restored or read, so each control has been given this popup
        // through Init first.
        SetLayout();

        // An explicitly passed option takes precedence over the one stored for this sort type.
        if( param.ContainsKey( "lastOption" ) )
        {
            lastOption = (SortOption)param["lastOption"];
            RepairSortButtons();
        }
        else
        {
            // When no option is passed in, lastOption comes from storage or from the controls'
            // current state. A stored option is applied to the buttons; otherwise the buttons
            // keep whatever state they had in the prefab.
            lastOption = LoadStoredInstance( sortType );
            if( lastOption != null )
                RepairSortButtons();
            else
                lastOption = CreateOption();
        }
    }

    /// <summary>
    /// Shows or hides each group for the sort type, rebuilds the table, stretches the background
    /// between the two markers and initialises every control.
    /// </summary>
    private void SetLayout()
    {
        //カードの種類ボタンを表示するか
        cardKindLayout.SetActive( isNeedCardKind( sortType ) );
        skillKindLayout.SetActive( isNeedSkillKind( sortType ) );
        burstItemLayout.SetActive( isNeedBurstItems( sortType ) );
        cardRarityLayout.SetActive( isNeedCardRarity( sortType ) );              
		beastRarityLayout.SetActive( isNeedBeastRarity( sortType ) );
        checkBoxPowerupBaseLayout.SetActive( isNeedCheckBoxPowerupBase( sortType ) );
        checkBoxPowerupFeedLayout.SetActive( isNeedCheckBoxPowerupFeed( sortType ) );
        checkBoxPowerupBeastFeedLayout.SetActive( isNeedCheckBoxPowerupBeastFeed( sortType ) );
        nameSearchLayout.SetActive( isNeedNameSearch( sortType ) );
        sortLayout.SetActive( isNeedSort( sortType ) );

        //カードtitle
        titleSort1.SetActive( sortType != SORT_TYPE.CardDictionary && sortType!=SORT_TYPE.BeastDictionary);
        // The condition is the exact complement of titleSort1's, so exactly one of the two titles
        // is active.
        titleSort2.SetActive( sortType == SORT_TYPE.CardDictionary || sortType == SORT_TYPE.BeastDictionary);

        //幻獣titleおよび一段目削除
        firstLine.SetActive( sortType != SORT_TYPE.BeastDictionary );

        // Repositioning happens before the measurement below, so the height reflects the groups
        // just shown or hidden.
        table.Reposition();

        //背景を大きさ伸ばして移動
        int height;
        // Each y is truncated to int before subtracting. For example, top at 300.4 and bottom at
        // -250.7 give |-250 - 300| = 550.
        height = Math.Abs( (int)(tableBottom.transform.localPosition.y) - (int)(tableTop.transform.localPosition.y) );
        bgSprite.height = height;
        // With a height of 550, the table is moved to local y 275, half the background height.
        table.transform.SetLocalY( height / 2 );

        // Every group is initialised, including those hidden for this sort type. RepairSortButtons
        // also sets hidden groups later.
        foreach( var sortCardKindCtrl in sortCardKindCtrls )
            sortCardKindCtrl.Init( this );
        foreach( var sortSkillKindCtrl in sortSkillKindCtrls )
            sortSkillKindCtrl.Init( this );
        foreach( var sortBurstCardCtrl in sortBurstCardCtrls )
            sortBurstCardCtrl.Init( this );
        foreach( var sortCardRarityCtrl in sortCardRarityCtrls )
            sortCardRarityCtrl.Init( this );
        foreach( var sortBeastRarityCtrl in sortBeastRarityCtrls )
            sortBeastRarityCtrl.Init( this );
        foreach( var sortCheckBoxCtrl in checkBoxPowerupFeedCtrls )
            sortCheckBoxCtrl.Init( this );
        foreach( var sortCheckBoxCtrl in checkBoxPowerupBeastFeedCtrls )
            sortCheckBoxCtrl.Init( this );
        foreach( var sortCheckBoxCtrl in checkBoxPowerupBeastCtrls )
            sortCheckBoxCtrl.Init( this );
        foreach( var sortRuleCtrl in sortRuleCtrls )
            sortRuleCtrl.Init( this );
        foreach( var sortOrderCtrl in sortOrderCtrls )
            sortOrderCtrl.Init( this );
    }

    /// <summary>
    /// 選択中の項目が2つ以上あればOffにできるのでtrue
    /// </summary>
    public bool CanOffCardKind()
    {
        // For example, three selected kinds give a count of 3 and true, while a single selected
        // kind gives false, so the last one cannot be turned off.
        return sortCardKindCtrls.Where( a => a.IsSelected ).Count() > 1;
    }
    /// <summary>
    /// The other four groups follow the same rule of more than one selected.
    /// </summary>
    public bool CanOffSkillKind()
    {
        return sortSkillKindCtrls.Where( a => a.IsSelected ).Count() > 1;
    }
    public bool CanOffBurstItemCardRarity()
    {
        return sortBurstCardCtrls.Where( a => a.IsSelected ).Count() > 1;
    }
    public bool CanOffCardRarity()
    {
        return sortCardRarityCtrls.Where( a => a.IsSelected ).Count() > 1;
    }
    public bool CanOffBeastRarity()
    {
        return sortBeastRarityCtrls.Where( a => a.IsSelected ).Count() > 1;
    }

    /// <summary>
    /// Works like a radio group: only the controls whose sortRule equals the clicked rule end up
    /// selected.
    /// </summary>
    public void OnClickSortRule( SortPopup.SORT_RULE sortRule )
    {
        foreach( var sortRuleCtrl in sortRuleCtrls )
        {
            sortRuleCtrl.SetSelected( sortRule == sortRuleCtrl.sortRule );
        }
    }
    /// <summary>
    /// Same radio behaviour for ascending or descending order.
    /// </summary>
    public void OnClickSortOrder( SortPopup.SORT_ORDER sortOreder )
    {
        foreach( var sortOrderCtrl in sortOrderCtrls )
        {
            sortOrderCtrl.SetSelected( sortOreder == sortOrderCtrl.sortOrder );
        }
    }

    /// <summary>
    /// The option is saved before the callback runs and the popup is destroyed last. A missing
    /// callback from Init throws before the destroy.
    /// </summary>
    public void OnClickDecide()
    {
        SortOption option = CreateOption();
        // Overwrites any earlier option for this sort type, so the next Init without "lastOption"
        // restores this selection.
        ES2.Save( WhCommon.Serializer.SerializeToJson( new SortOptionDTO( option ) ), CreateStoreName( sortType ) );       
        onClickDecide( option );

        PopupManager.Instance.DestroyPopup( gameObject );
    }

    /// <summary>
    /// Reads the current control state. Groups hidden for this sort type stay as empty lists.
    /// </summary>
    private SortOption CreateOption()
    {
        SortOption option = new SortOption();

        if( isNeedCardKind( sortType ) )
        {
            foreach( var sortCardKindCtrl in sortCardKindCtrls )
            {
                if( sortCardKindCtrl.IsSelected )
                {
                    option.cardKinds.Add( sortCardKindCtrl.cardKind );
                }
            }
        }

        if( isNeedSkillKind( sortType ) )
        {
            foreach( var sortSkillKindCtrl in sortSkillKindCtrls )
            {
                if( sortSkillKindCtrl.IsSelected )
                {
                    option.skillKinds.Add( sortSkillKindCtrl.skillKind );
                }
            }
        }

        if( isNeedBurstItems( sortType ) )
        {
            foreach( var sortBurstCardCtrl in sortBurstCardCtrls )
            {
                if( sortBurstCardCtrl.IsSelected )
                {
                    option.burstItemCardRarities.Add( sortBurstCardCtrl.cardRarity );
                }
            }
        }

        if( isNeedCardRarity( sortType ) )
        {
            foreach( var sortCardRarityCtrl in sortCardRarityCtrls )
            {
                if( sortCardRarityCtrl.IsSelected )
                {
                    option.cardRarities.Add( sortCardRarityCtrl.cardRarity );
                }
            }
        }

        if( isNeedBeastRarity( sortType ) )
        {
            foreach( var sortBeastRarityCtrl in sortBeastRarityCtrls )
            {
                if( sortBeastRarityCtrl.IsSelected )
                {
                    option.beastRarities.Add( sortBeastRarityCtrl.beastRarity );
                }
            }
        }
        
        // If several controls are selected, the last one in list order wins. If none is selected,
        // sortRule stays New.
        foreach( var sortRuleCtrl in sortRuleCtrls )
        {
            if( sortRuleCtrl.IsSelected )
            {
                option.sortRule = sortRuleCtrl.sortRule;
            }
        }

        // Same rule for order; with no selection it stays Desc.
        foreach( var sortOrderCtrl in sortOrderCtrls )
        {
            if( sortOrderCtrl.IsSelected )
            {
                option.sortOrder = sortOrderCtrl.sortOrder;
            }
        }

        // Only the three power-up types carry check boxes. Every other type leaves the dictionary
        // empty.
        List<SortCheckBoxCtrl> sortCheckBoxCtrls = null;
        switch( sortType )
        {
            case SORT_TYPE.PowerupCardBase:
                sortCheckBoxCtrls = checkBoxPowerupBeastCtrls;
                break;
            case SORT_TYPE.PowerupCardFeed:
                sortCheckBoxCtrls = checkBoxPowerupFeedCtrls;
                break;
            case SORT_TYPE.PowerupBeastFeed:
                sortCheckBoxCtrls = checkBoxPowerupBeastFeedCtrls;
                break;
        }
        if( sortCheckBoxCtrls != null )
        {
            foreach( var sortCheckBoxCtrl in sortCheckBoxCtrls )
            {
                // Dictionary.Add throws if two controls in the list share the same checkBox value.
                option.sortCheckBoxes.Add( sortCheckBoxCtrl.checkBox, sortCheckBoxCtrl.IsSelected );
            }
        }

        // Read for every sort type, even when the name search layout is hidden.
        option.searchWord = searchWordInput.value;

        return option;
    }

    /// <summary>
    /// ES2に保存されたインスタンスを読み込む
    /// </summary>
    private static SortOption LoadStoredInstance( SORT_TYPE type )
    {
        // Returns null when nothing is stored under the key, or when loading, deserialising or
        // converting throws. The empty catch swallows any failure.
        var storeName = CreateStoreName( type );
        if( ES2.Exists( storeName ) )
        {
            try
            {
                string json = ES2.Load<string>( storeName );
                var dto = WhCommon.Serializer.DeserializeFromJson<SortOptionDTO>( json );
                return new SortOption( dto );
            }
            catch { }
        }
        return null;
    }

    /// <summary>
    /// Copies lastOption into every control group, hidden ones included. It needs lastOption to be
    /// non-null, which Init ensures before calling it.
    /// </summary>
    private void RepairSortButtons()
    {
        foreach( var sortCardKindCtrl in sortCardKindCtrls )
        {
            // A control is selected exactly when its value appears in the option's list, so an
            // empty list clears the whole group.
            sortCardKindCtrl.SetSelected( lastOption.cardKinds.Contains( sortCardKindCtrl.cardKind ) );
        }
        foreach( var sortSkillKindCtrl in sortSkillKindCtrls )
        {
            sortSkillKindCtrl.SetSelected( lastOption.skillKinds.Contains( sortSkillKindCtrl.skillKind ) );
        }
        foreach( var sortBurstCardCtrl in sortBurstCardCtrls )
        {
            sortBurstCardCtrl.SetSelected( lastOption.burstItemCardRarities.Contains( sortBurstCardCtrl.cardRarity ) );
        }
        foreach( var sortCardRarityCtrl in sortCardRarityCtrls )
        {
            sortCardRarityCtrl.SetSelected( lastOption.cardRarities.Contains( sortCardRarityCtrl.cardRarity ) );
        }
        foreach( var sortBeastRarityCtrl in sortBeastRarityCtrls )
        {
            sortBeastRarityCtrl.SetSelected( lastOption.beastRarities.Contains( sortBeastRarityCtrl.beastRarity ) );
        }
        foreach( var sortRuleCtrl in sortRuleCtrls )
        {
            sortRuleCtrl.SetSelected( lastOption.sortRule == sortRuleCtrl.sortRule );
        }
        foreach( var sortOrderCtrl in sortOrderCtrls )
        {
            sortOrderCtrl.SetSelected( lastOption.sortOrder == sortOrderCtrl.sortOrder );
        }

        List<SortCheckBoxCtrl> sortCheckBoxCtrls = null;
        switch( sortType )
        {
            case SORT_TYPE.PowerupCardBase:
                sortCheckBoxCtrls = checkBoxPowerupBeastCtrls;
                break;
            case SORT_TYPE.PowerupCardFeed:
                sortCheckBoxCtrls = checkBoxPowerupFeedCtrls;
                break;
            case SORT_TYPE.PowerupBeastFeed:
                sortCheckBoxCtrls = checkBoxPowerupBeastFeedCtrls;
                break;
        }
        if( sortCheckBoxCtrls != null )
        {
            foreach( var sortCheckBoxCtrl in sortCheckBoxCtrls )
            {
                // Check boxes missing from the stored dictionary are shown as unselected.
                sortCheckBoxCtrl.SetSelected( lastOption.sortCheckBoxes.GetValueOrDefault( sortCheckBoxCtrl.checkBox, false ) );
            }
        }

        // Restores the typed search text, even for sort types that hide the search field.
        searchWordInput.value = lastOption.searchWord;
    }

    /// <summary>
    /// ソート種類そのものが必要かどうか
    /// </summary>
    private static bool isNeedCardKind( SORT_TYPE sortType )
    {

        // True for every card-selection type, including SellCard and CardDictionary. False for the
        // five beast types.
        return
            sortType != SORT_TYPE.PowerupBeastBase         //幻獣強化対象
            && sortType != SORT_TYPE.PowerupBeastFeed      //幻獣強化素材
            && sortType != SORT_TYPE.DeckBeast             //デッキを作る(幻獣選択)
            && sortType != SORT_TYPE.BeastDictionary       //幻獣図鑑
            && sortType != SORT_TYPE.SellBeast             //幻獣売却
            ;
    }
    /// <summary>
    /// Only InheritBase shows skill kinds. InheritFeed does not.
    /// </summary>
    private static bool isNeedSkillKind( SORT_TYPE sortType )
    {
        return
            sortType == SORT_TYPE.InheritBase              //継承(カード選択)
            ;
    }
    /// <summary>
    /// Burst item rarities are used only by BurstBase.
    /// </summary>
    private static bool isNeedBurstItems( SORT_TYPE sortType )
    {
        return
            sortType == SORT_TYPE.BurstBase                //極技チップ(カード選択)
            ;
    }
    /// <summary>
    /// Card rarity filtering is used only by the card dictionary.
    /// </summary>
    private static bool isNeedCardRarity( SORT_TYPE sortType )
    {
        return
			sortType == SORT_TYPE.CardDictionary            //カード図鑑
            ;
    }
	/// <summary>
	/// Beast rarity filtering is used only by the beast dictionary.
	/// </summary>
	private static bool isNeedBeastRarity( SORT_TYPE sortType )
	{
		return
            sortType == SORT_TYPE.BeastDictionary
            ;
	}
    /// <summary>
    /// Each of the three check-box predicates matches exactly one sort type, so at most one
    /// check-box group applies.
    /// </summary>
    private static bool isNeedCheckBoxPowerupBase( SORT_TYPE sortType )
    {
        return
            sortType == SORT_TYPE.PowerupCardBase
        ;
    }
    private static bool isNeedCheckBoxPowerupFeed( SORT_TYPE sortType )
    {
        return
            sortType == SORT_TYPE.PowerupCardFeed
        ;
    }
    private static bool isNeedCheckBoxPowerupBeastFeed( SORT_TYPE sortType )
    {
        return
            sortType == SORT_TYPE.PowerupBeastFeed
        ;
    }
    /// <summary>
    /// The dictionary types get name search instead of sorting. isNeedSort below is the exact
    /// complement, so exactly one of the two is true.
    /// </summary>
    private static bool isNeedNameSearch( SORT_TYPE sortType )
    {
        return sortType == SORT_TYPE.CardDictionary || sortType == SORT_TYPE.BeastDictionary;
    }
    private static bool isNeedSort( SORT_TYPE sortType )
    {
        return sortType != SORT_TYPE.CardDictionary && sortType != SORT_TYPE.BeastDictionary;
    }

    /// <summary>
    /// Gives callers an option without opening the popup. A stored option wins; otherwise the
    /// defaults select every value in each group the type uses.
    /// </summary>
    public static SortOption CreateSortOptionInstance( SORT_TYPE type )
    {
        SortOption option = LoadStoredInstance( type );
        if( option != null )
            return option;
        option = new SortOption();
        // CardKinds default to all three kinds, so a fresh card list starts unfiltered by kind.
        if( isNeedCardKind( type ) )
        {
            option.cardKinds = new List<Card.KIND>
            {
                Card.KIND.Daemon,
                Card.KIND.God,
                Card.KIND.Human
            };                                                         // :::ENUM_LIST:::
        }
        if( isNeedSkillKind( type ) )
        {
            option.skillKinds = new List<Skill.DISPLAY_KIND>
            {
                Skill.DISPLAY_KIND.Front,
                Skill.DISPLAY_KIND.Back,
                Skill.DISPLAY_KIND.Reactive
            };                                                          // :::ENUM_LIST:::
        }
        if( isNeedBurstItems( type ) )
        {
            option.burstItemCardRarities = new List<Card.RARITY>
            {
                Card.RARITY.R,
                Card.RARITY.SR,
                Card.RARITY.UR
            };
        }
        if( isNeedCardRarity( type ) )
        {
            option.cardRarities = new List<Card.RARITY>
            {
                Card.RARITY.N,
                Card.RARITY.R,
                Card.RARITY.SR,
                Card.RARITY.UR,
                Card.RARITY.LG
            };                                                          // :::ENUM_LIST:::
        }
		if( isNeedBeastRarity( type ) )
		{
			option.beastRarities = new List<Beast.RARITY>
            { 
				Beast.RARITY.N,
				Beast.RARITY.R,
				Beast.RARITY.SR,
				Beast.RARITY.UR,
				Beast.RARITY.LG
			};                                                          // :::ENUM_LIST:::
		}
       
        // PowerupCardBase starts with Lv1 and Deck off. RepairSortButtons shows keys missing from
        // the dictionary as off too.
        if( isNeedCheckBoxPowerupBase( type ) )
        {
            option.sortCheckBoxes[CHECK_BOX.Lv1] = false;
            option.sortCheckBoxes[CHECK_BOX.Deck] = false;
        }
        // For PowerupCardFeed the defaults are Lv1 off and Evol, R and Skill on. Deck and Sr are
        // absent, so they read as off.
        if( isNeedCheckBoxPowerupFeed( type ) )
        {
            option.sortCheckBoxes[CHECK_BOX.Lv1] = false;
            option.sortCheckBoxes[CHECK_BOX.Evol] = true;
            option.sortCheckBoxes[CHECK_BOX.R] = true;
            option.sortCheckBoxes[CHECK_BOX.Skill] = true;
        }
        // PowerupBeastFeed starts with Lv1 off and Evol and Sr on. R and Skill are absent from its
        // dictionary.
        if( isNeedCheckBoxPowerupBeastFeed( type ) )
        {
            option.sortCheckBoxes[CHECK_BOX.Lv1] = false;
            option.sortCheckBoxes[CHECK_BOX.Evol] = true;
            option.sortCheckBoxes[CHECK_BOX.Sr] = true;
        }
        return option;
    }
}
