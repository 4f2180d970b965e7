/*
 * Row for one deck card. It adds a thumbnail and shows the card label, then stacks every card
 * skill downward under SkillsRoot. BG grows after each skill is added.
 */
using UnityEngine;

public class OpenDeckSphereListItemCtrl : MonoBehaviour
{
	public ThumbCardCtrl	CardItemPrehav;
	public GameObject		CardImageRoot;
	public GameObject		SkillsRoot;
	public UISprite			BG;
	public UILabel			NameLabel;
	public SphereSkillItemCtrl SkillPrefav;

	private UserDeckCard	_userDeckCard;
	private UIAtlas			_atlas;
	/// <summary>
	/// Total height of the skills added so far, gaps included; the next skill is placed at its
	/// negative.
	/// </summary>
	private int				_skillsAddPosSum;

	public void Init(UserDeckCard card, UIAtlas atlas)
	{
		_userDeckCard		= card;
		_atlas			= atlas;
		DispCtrl();
	}

	private void DispCtrl()
	{
		GameObject cardImage	= NGUITools.AddChild(CardImageRoot, CardItemPrehav.gameObject);
		var listIcon = cardImage.GetComponent<ThumbCardCtrl>();
		listIcon.Init(_userDeckCard.UserCard, ThumbCardCtrl.DISPLAY_TYPE.Skill, ThumbCardCtrl.DECK_ICON.None);
		
		NameLabel.text		= _userDeckCard.UserCard.Card.Label;

		foreach(var skill in _userDeckCard.UserCard.UserCardSkills)
		{
			AddChildSkill(skill);
		}
	}


	private void AddChildSkill(UserCardSkill skill)
	{
		GameObject skillObj = NGUITools.AddChild(SkillsRoot.gameObject, SkillPrefav.gameObject);
		// Stacks downward: the first skill sits at y 0, the next at -(h1 + 8), and so on.
		skillObj.transform.localPosition = new Vector3 (skillObj.transform.localPosition.x, -_skillsAddPosSum);
		var skillCtrl = skillObj.GetComponent<SphereSkillItemCtrl>();
		skillCtrl.Init(skill);
		var skillHeight = skillCtrl.GetHeght() + 8;
		_skillsAddPosSum += skillHeight;

		// BG must cover SkillsRoot's offset plus the stack: with SkillsRoot at y -100 and skills
		// 30 and 40 high, this gives 100 + 38 + 48 = 186. BG never shrinks.
		var bgHeight = (int)Mathf.Abs(SkillsRoot.transform.localPosition.y) + _skillsAddPosSum;
		BG.height = BG.height <= bgHeight ? bgHeight : BG.height;
	}
}
