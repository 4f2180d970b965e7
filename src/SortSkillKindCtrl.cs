/*
 * Skill-kind sort item. A click on an already selected item is ignored when the popup says kinds
 * can't be turned off.
 */
using UnityEngine;

public class SortSkillKindCtrl : BaseSortItemCtrl {
    [SerializeField] public Skill.DISPLAY_KIND skillKind;

    protected override void OnClickItem(){
        if (!sortPopup.CanOffSkillKind() && isSelected) {
            return;
        }
        base.OnClickItem ();
    }
}
