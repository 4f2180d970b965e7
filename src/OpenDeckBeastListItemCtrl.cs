/*
 * List row for one deck beast. It shows the beast's thumbnail and label, then adds a skill item
 * for the beast's heart under SkillsPanel. It also grows the background to fit that item.
 */
using UnityEngine;

public class OpenDeckBeastListItemCtrl : MonoBehaviour
{
	public ThumbBeastCtrl	CardImage;
	public UISprite			BG;
	public UILabel			NameLabel;
	public GameObject		SkillsPanel;
	public BeastSkillItemCtrl SkillPrefav;

	private UserDeckBeast	_userDeckBeast;
	private UIAtlas			_atlas;

	public void Init(UserDeckBeast beast, UIAtlas atlas)
	{
		_userDeckBeast = beast;
		_atlas = atlas;

		DispCtrl();
	}

	private void DispCtrl()
	{
		CardImage.Init(_userDeckBeast.UserBeast.Beast, ThumbBeastCtrl.DECK_ICON.None);
		NameLabel.text = _userDeckBeast.UserBeast.Beast.Label;

		DispSkill();
	}

	private void DispSkill()
	{
		int height = 0;
		// The loop runs over a one-element array holding the beast's single heart, so exactly one
		// item is created.
		foreach (UserBeastHeart userBeastHeart in new UserBeastHeart[]{_userDeckBeast.UserBeast.UserBeastHeart})
		{
			GameObject skillCardImage	= NGUITools.AddChild(SkillsPanel, SkillPrefav.gameObject);
			skillCardImage.name	= string.Format("01_haerts_{0}", userBeastHeart.HeartId);
			
			var skillImageCtrl = skillCardImage.GetComponent<BeastSkillItemCtrl>();
			skillImageCtrl.Init(userBeastHeart);
			skillCardImage.transform.localPosition = new Vector3(skillCardImage.transform.localPosition.x, height);
			// Each item is placed at the running height; e.g. an item 40 high moves height from 0
			// to 45, with 5 as the gap.
			height += skillImageCtrl.GetHeight() + 5;
		}

		// Adds 20 units of padding, and the background only ever grows: with height 65, a BG
		// already 100 high stays 100.
		height += 20;
		BG.height = BG.height <= height ? height : BG.height;
	}
}
