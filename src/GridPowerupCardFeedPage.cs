/*
 * Feed selection grid for powering up a base unit, allowing up to eight feed units. The base is
 * shown in the attention panel alongside a penny cost tally. Init takes the base from param before
 * base initialisation, and UpdateLabels refreshes the attention panel and compares the pennies
 * held with the cost.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Grid powerup card feed page.
/// </summary>
public class GridPowerupCardFeedPage : BaseGridPage {
    private IUserUnit baseUserUnit;

    public override IEnumerator Init (Hashtable param)
    {
        baseUserUnit = (IUserUnit)param ["userCard"];
        // The attention panel is activated and given the base before base.Init runs.
        this.gridSelectCtrl.attentionCtrl.gameObject.SetActive (true);
        this.gridSelectCtrl.attentionCtrl.SetBaseUserCard (baseUserUnit);

        yield return StartCoroutine (base.Init (param));
    }

    /// <summary>
    /// The selectable count.
    /// </summary>
    protected override int SelectableCount { get { return 8; } }

    /// <summary>
    /// update UI Labels.
    /// </summary>
    protected override void UpdateLabels()
    {
        gridSelectCtrl.attentionCtrl.SetFeedUserCardList (gridSelectCtrl.SelectedUserUnitList);
        
        var havePennyVal = User.Me.Amount(Item.Types.Penny);
        // The cost grows linearly with the feed count: 3 feeds at 100 pennies each shows 300, in
        // pink if that exceeds the pennies held.
        var usePennyVal = baseUserUnit.PowerupPenny * gridSelectCtrl.SelectedUserUnitList.Count;
    
        gridSelectCtrl.myPennyLabel.text = havePennyVal.ToString();
        gridSelectCtrl.usePennyLabel.text = usePennyVal.ToString();
        
        if (havePennyVal < usePennyVal)
        {
            gridSelectCtrl.usePennyLabel.color = CustomLabelSetting.TextColor(CustomLabelSetting.COLOR_TYPE.PINK);
        } else
        {
            gridSelectCtrl.usePennyLabel.color = Color.white;
        }
    }
    
    /// <summary>
    /// The type of the sort.
    /// </summary>
    protected override SortPopup.SORT_TYPE SortType {
				get { return SortPopup.SORT_TYPE.PowerupCardFeed; }
		}
}
