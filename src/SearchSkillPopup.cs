/*
 * Lets the user set skill search filters (category, cost and sort order) and returns them through
 * a listener. Init reads the listener, the available costs and the current selections from the
 * param table, and Start fills the three labels. The cost and order pickers update their fields
 * and labels as choices come back. Search closes the popup and reports all three values; Cancel
 * only closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SearchSkillPopup : BasePopup
{
    public UILabel skillCategoryLabel;
    public UILabel skillCostLabel;
    public UILabel skillOrderLabel;
    /// <summary>
    /// Cost choices offered by the cost picker, in the order given by the caller.
    /// </summary>
    private int[] skillCosts;
    private Skill.KIND? selectedSkillKind;
    /// <summary>
    /// 0 stands for no cost filter and shows as ALL.
    /// </summary>
    private int selectedSkillCost;
    private SearchSkillPopup.SKILL_ORDER selectedSkillOrder;
    private SearchSkillPopup.ISearchSkillPopup iSearchSkillPopup;

    public interface ISearchSkillPopup
    {
        void OnSearchSkill(Skill.KIND? selectedSkillCategory, int selectedSkillCost, SearchSkillPopup.SKILL_ORDER selectedSkillOrder);
    }

    public enum SKILL_ORDER
    {
        /// <summary>
        /// Although the members are declared out of order, Enum.GetValues returns them sorted by
        /// value. Every list built from it therefore runs NONE through LOW_MAX_USE_COUNT, 0 to 8.
        /// </summary>
        HIGH_MAX_USE_COUNT = 7,
        NONE = 0,
        HIGH_SKILL_COST = 1,
        LOW_SKILL_COST = 2,
        HIGH_AP = 3,
        LOW_AP = 4,
        HIGH_USE_COUNT = 5,
        LOW_USE_COUNT = 6,
        LOW_MAX_USE_COUNT = 8
    }

    public SearchSkillPopup()
    {
    }

    /// <summary>
    /// Gives the Japanese display text for each order. NONE gives the generic sort heading, and any
    /// value outside the enum gives an empty string.
    /// </summary>
    public string SkillOrederDisplayName(SKILL_ORDER order)
    {
        switch (order)
        {
            case SKILL_ORDER.NONE:
                return "並び替え";
            case SKILL_ORDER.HIGH_SKILL_COST:
                return "スキルコストが大きい順";
            case SKILL_ORDER.LOW_SKILL_COST:
                return "スキルコストが小さい順";
            case SKILL_ORDER.HIGH_AP:
                return "消費APが大きい順";
            case SKILL_ORDER.LOW_AP:
                return "消費APが小さい順";
            case SKILL_ORDER.HIGH_USE_COUNT:
                return "使用可能回数が多い順";
            case SKILL_ORDER.LOW_USE_COUNT:
                return "使用可能回数が少ない順";
            case SKILL_ORDER.HIGH_MAX_USE_COUNT:
                return "最大使用可能回数が多い順";
            case SKILL_ORDER.LOW_MAX_USE_COUNT:
                return "最大使用可能回数が少ない順";
            default:
                return string.Empty;
        }
    }

    public override void Init(Hashtable param = null)
    {
        if (param != null)
        {
            this.iSearchSkillPopup = (SearchSkillPopup.ISearchSkillPopup)param["iSearchSkillPopup"];
            this.skillCosts = (int[])param["skillCosts"];
            // All four keys must be present; a missing cost or order throws on the unboxing. A null
            // category (none chosen yet) shows "ALL".
            this.selectedSkillKind = (Skill.KIND?)param["selectedSkillCategory"];
            this.selectedSkillCost = (int)param["selectedSkillCost"];
            this.selectedSkillOrder = (SKILL_ORDER)((int)param["selectedSkillOrder"]);
        }
        base.Init(null);
    }

    private void Start()
    {
        this.UpdateSkillCategoryLabel();
        this.UpdateSkillCostLabel();
        this.UpdateSkillOrderLabel();
    }

    private void Update()
    {
    }

    private void UpdateSkillCategoryLabel()
    {
        if (this.selectedSkillKind.HasValue)
        {
            // ToString on the nullable yields the enum member's name.
            this.skillCategoryLabel.text = this.selectedSkillKind.ToString();
        }
        else
        {
            this.skillCategoryLabel.text = "ALL";
        }
    }

    private void UpdateSkillCostLabel()
    {
        if (this.selectedSkillCost > 0)
        {
            this.skillCostLabel.text = this.selectedSkillCost + " Pt";
        }
        else
        {
            this.skillCostLabel.text = "ALL";
        }
    }

    private void UpdateSkillOrderLabel()
    {
        this.skillOrderLabel.text = SkillOrederDisplayName(this.selectedSkillOrder);
    }

    public void OnSkillCategoryClicked()
    {
    }

    public void OnSkillCostClicked()
    {
        Picker picker = new Picker();
        Action<long> onDone = delegate(long idx)
        {
            Debug.Log("callback " + idx);
            // Index 0 is the prepended ALL entry, so index k maps to skillCosts[k - 1]. For
            // example, with costs {3, 5} the list is ALL, 3 Pt, 5 Pt, and picking index 2 gives 5.
            if (idx > 0)
            {
                this.selectedSkillCost = this.skillCosts[idx - 1];
            }
            else
            {
                this.selectedSkillCost = 0;
            }
            this.UpdateSkillCostLabel();
        };
        string[] labels = new string[this.skillCosts.Length];
        int index = 0;
        int[] costs = this.skillCosts;
        for (int i = 0; i < costs.Length; i++)
        {
            int cost = costs[i];
            labels[index++] = cost + " Pt";
        }
        picker.show(new string[]
        {
            "ALL"
        }.Concat(labels).ToArray<string>(), onDone, null);
    }

    public void OnSkillOrderClicked()
    {
        Picker picker = new Picker();
        Action<long> onDone = delegate(long idx)
        {
            Debug.Log("callback " + idx);
            // Because GetValues is sorted by value, index idx yields the order whose value is idx.
            this.selectedSkillOrder = (SKILL_ORDER)Enum.GetValues(typeof(SKILL_ORDER)).GetValue(idx);
            this.UpdateSkillOrderLabel();
        };
        List<string> list = new List<string>();
        foreach (SKILL_ORDER order in Enum.GetValues(typeof(SKILL_ORDER)))
        {
            list.Add(this.SkillOrederDisplayName(order));
        }
        // The current order's value is also its position in the list, so it is passed as the
        // initially selected row; the cost picker passes no initial row.
        picker.show(list.ToArray(), (int)this.selectedSkillOrder, onDone, null);
    }

    public void OnSearchClicked()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(base.gameObject);
        if (this.iSearchSkillPopup != null) {
            // The category is reported as null when none was chosen, and the cost as 0 for ALL.
            this.iSearchSkillPopup.OnSearchSkill(this.selectedSkillKind, this.selectedSkillCost, this.selectedSkillOrder);
        }
    }

    public void OnCancelClicked()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(base.gameObject);
    }
}
