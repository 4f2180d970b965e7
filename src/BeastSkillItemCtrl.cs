/*
 * Shows one beast skill row: the heart's label and level, plus the background height for layout.
 */
using UnityEngine;

public class BeastSkillItemCtrl : MonoBehaviour {

    public UISprite BGSprite;
    public UILabel SkillNameLabel;
    public UILabel SkillLevelLabel;

	/*
	 *  Method
	 */ 
	public void Init( UserBeastHeart heart )
	{
        DispSkillName(heart);
	}

    private void DispSkillName(UserBeastHeart heart)
    {
        SkillNameLabel.text = heart.Heart.Label;
        // Pads the level to two characters, so level 3 shows as "Lv.  3".
        SkillLevelLabel.text = string.Format("Lv. {0,2}", heart.Level);
    }

    public int GetHeight()
    {
        return BGSprite.height;
    }

}
