/*
 * Draws one skill row: a background sprite chosen from the skill's type, the name and level text,
 * and the inherit or secret badge. The public Init overloads store the skill and layer and then
 * call the private Init; a null user skill draws an empty row instead.
 */
using UnityEngine;

public class ElmSKillCtrl : MonoBehaviour
{
	public	UISprite	secretBadgeSprite;
	public	UISprite	inheritBadgeSprite;

	public 	UILabel		lvLabel;
	public	UILabel		levelLabel;
	public 	UILabel 	nameLabel;
	
	[SerializeField]	private UISprite	bgSprite;
	
	private UserCardSkill 	userCardSkill;
	private Skill			skill;
	private int				layer;

	private void ChangeLayer( Transform tf , int layer )
	{
		foreach( Transform ttrr in tf ) {
			if( ttrr.gameObject.layer != layer ) ttrr.gameObject.layer = layer;
			if( ttrr.childCount > 0	)			 ChangeLayer( ttrr , layer );
		}
	}

	public void Init( UserCardSkill userCardSkill , int layer )
	{
		// The empty row stores nothing and applies no layer.
		if (userCardSkill == null)
		{
			bgSprite.spriteName = "label_skill_empty";
			lvLabel.text = string.Empty;
			levelLabel.text = string.Empty;
			nameLabel.text = string.Empty;
			inheritBadgeSprite.gameObject.SetActive(false);
			secretBadgeSprite.gameObject.SetActive(false);
		}
		else
		{
			this.userCardSkill = userCardSkill;
			skill = userCardSkill.Skill;
			this.layer = layer;
			Init();
		}
	}

	/// <summary>
	/// userCardSkill is left as it is, so on a fresh row the text shows level "1" and no secret
	/// badge can appear.
	/// </summary>
	public void Init( CardSkill cardSkill , int layer )
	{
		skill 	 = cardSkill.Skill;
		this.layer = layer;
		Init();
	}

	private void Init()
	{
		//レイヤーをかませる
		ChangeLayer( transform , layer );
		
		//画像、文字列の呼び出し
		if( skill.IsInherit ) {
			if ( skill.IsDisplayFront() ) {
				bgSprite.spriteName = "label_skill_front_inherit";
			} else if ( skill.IsDisplayBack() ) {
				bgSprite.spriteName = "label_skill_back_inherit";
			} else if ( skill.IsDisplayReactive() ) {
				bgSprite.spriteName = "label_skill_reactive_inherit";
			}
		} else if ( skill.IsAssault 			) {
			bgSprite.spriteName = "label_skill_assault";
		} else if ( skill.IsMagic 				) {
			bgSprite.spriteName = "label_skill_magic";
		} else if ( skill.IsHeal 				) {
			bgSprite.spriteName = "label_skill_heal";
		} else if ( skill.IsBackup 				) {
			bgSprite.spriteName = "label_skill_backup";
		} else if ( skill.IsShoot 				) {
			bgSprite.spriteName = "label_skill_shoot";
		} else if ( skill.IsYell 				) {
			bgSprite.spriteName = "label_skill_yell";
		} else if ( skill.IsReactive 			) {
			bgSprite.spriteName = "label_skill_reactive";
		} else if ( skill.IsFrontReactive 		) {
			bgSprite.spriteName = "label_skill_front_reactive";
		} else if ( skill.IsBackReactive 		) {
			bgSprite.spriteName = "label_skill_back_reactive";
		}

		// Text priority is inherited, then secret (name hidden), then user level, then level 1;
		// lvLabel is only cleared in the first two cases.
		if (skill.IsInherit)
		{
			lvLabel.text	= string.Empty;
			levelLabel.text = string.Empty;
			nameLabel.text 	= "[FFABAB]継承で追加";
		}
		else if (userCardSkill != null && userCardSkill.IsSecret())
		{
			lvLabel.text	= string.Empty;
			levelLabel.text = string.Empty;
			nameLabel.text 	= "[FFABAB]最終進化で解放";
		}
		else if ( userCardSkill != null )
		{
			levelLabel.text = userCardSkill.Level.ToString();
			nameLabel.text 	= skill.Label;
		}
		else
		{
			levelLabel.text = "1";
			nameLabel.text 	= skill.Label;
		}

		// At most one badge is shown: inherit for inherited skills, secret for secret or
		// learned-secret user skills.
		if (skill.IsInherit)
		{
			inheritBadgeSprite.gameObject.SetActive(true);
			secretBadgeSprite.gameObject.SetActive(false);
		}
		else if (userCardSkill != null && (userCardSkill.IsSecret() || userCardSkill.IsLearnedSecret()))
		{
			inheritBadgeSprite.gameObject.SetActive(false);
			secretBadgeSprite.gameObject.SetActive(true);
		}
		else
		{
			inheritBadgeSprite.gameObject.SetActive(false);
			secretBadgeSprite.gameObject.SetActive(false);
		}
	}

}
