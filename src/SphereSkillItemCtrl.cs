/*
 * Skill label item. It shows the skill name and level, or a fixed notice without a level for
 * inherited or secret skills. It picks its background sprite from the skill's line and kind.
 */
using UnityEngine;

public class SphereSkillItemCtrl : MonoBehaviour
{
	public UISprite BGSprite;
	public UILabel SkillNameLabel;
	public UILabel SkillLevelLabel;

	public void Init(UserCardSkill skill)
	{
		DispSkillName(skill);
		BGSprite.spriteName = MakeSkillSpriteName(skill);
	}

	private void DispSkillName(UserCardSkill skill)
	{
		var skillName = skill.Skill.Label;
		bool showLevel = true;
		// The inheritance check runs first, so a skill matching both checks gets the inheritance
		// notice.
		if (skill.IsNotLeanInherits())
		{
			skillName = "[FFABAB]継承で追加";
			showLevel = false;
		}
		else if (skill.IsSecret())
		{
			skillName = "[FFABAB]最終進化で解放";
			showLevel = false;
		}
		SkillNameLabel.text = skillName;
		// {0,2} right-aligns the level in two characters, e.g. "Lv. 5".
		SkillLevelLabel.text = showLevel ? string.Format("Lv.{0,2}", skill.Level) : string.Empty;
	}

	private string MakeSkillSpriteName(UserCardSkill skill)
	{
		bool hasFront = skill.Skill.IsFront();
		bool hasBack = skill.Skill.IsBack();
		// Front and back gives common, front only gives front, and anything else, including
		// neither, gives back; e.g. a front-only reactive skill yields skill_front_reactive.
		string line = (hasFront && hasBack) ? "common" : ((hasFront) ? "front" : "back");
		string kind = string.Empty;
		switch (skill.Skill.KindEnum)
		{
		// Both reactive kinds share one sprite kind; every other kind uses its lowercased enum
		// name.
		case Skill.KIND.FrontReactive:
		case Skill.KIND.BackReactive:
			kind = "reactive";
			break;
		default:
			kind = skill.Skill.KindEnum.ToString().ToLower();
			break;
		}

		return string.Format("skill_{0}_{1}", line, kind);
	}

	public int GetHeght()
	{
		return BGSprite.height;
	}
}
