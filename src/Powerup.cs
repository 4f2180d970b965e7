/*
 * Answers three questions about fusing the Feeds cards into one Target card: whether any feed is
 * IsGERare, whether the feeds' combined exp reaches the target's cap, and whether a skill would be
 * leveled up.
 */
using System.Collections.Generic;
using System.Linq;

public class Powerup
{
	public Powerup(UserCard target)
	{
		Target = target;
		Feeds = new List<UserCard>(0);
	}
	
	UserCard Target { get; set; }
	public List<UserCard> Feeds { get; set; }
	
	/// <summary>合成対象が殿堂カードを含むか？</summary>
	public bool IsMedal() 
	{
		return Feeds.Exists(uc => uc.Unit.IsGERare);
	}

	/// <summary>経験値が最大値を上回るか？</summary>
	public bool IsLvMax() 
	{
		// With MaxLevelExp 1000, Exp 800 and feed exp of 150 and 60, the check is 200 <= 210,
		// which is true. An empty Feeds list sums to 0.
		return (Target.MaxLevelExp - Target.Exp) <= Feeds.Select(uc => uc.PowerupExp).Sum();
	}
	
	/// <summary>ちからの器強化されるスキルがあるか？</summary>
	public bool IsSkillUp() 
	{
		// A target skill matches a feed skill by SkillId. Secret skills on either side, and target
		// skills already at max level, are excluded.
		return Target.UserCardSkills.Exists(ucs => !ucs.IsSecret() && !ucs.IsMaxLevel() && Feeds.Exists(feed => feed.UserCardSkills.Exists(fs => fs.SkillId == ucs.SkillId && !fs.IsSecret()))); 
	}
}
