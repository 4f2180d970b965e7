/*
 * Reward summary for a home treasure: optional experience, a level-up flag, reward models and a
 * container type. Present lists always give a box with no experience. Boss results copy the
 * experience and level-up flag and pick the type from their rewards.
 */
using System.Collections.Generic;
using System.Linq;

public class HomeReward
{
    public int? exp { get; set; }

    public bool isLevelup { get; set; }

    public List<HomeRewardModel> rewardModels { get; set; }

    public HomeTreasureType type { get; set; }

    public HomeReward()
    {
    }

    public HomeReward(List<Present> presents)
    {
        exp = null;
        isLevelup = false;
        rewardModels = HomeRewardModel.CreateFromPresents(presents);
        type = HomeTreasureType.Box;
    }

    public HomeReward(HomeQuestPage.ParamFromBoss paramFromBoss)
    {
        exp = new int?(paramFromBoss.bossParam.exp);
        isLevelup = paramFromBoss.bossParam.isLevelup;
        rewardModels = HomeRewardModel.CreateFromBossRewards(paramFromBoss.bossParam.bossRewards);
        type = TreasureType(rewardModels.Cast<IHomeRewardModel>().ToList());
    }

    /// <summary>
    /// Returns the egg type for the first beast reward whose rarity is R or SR. Beasts of other
    /// rarities are skipped, and with no such beast the result is a box.
    /// </summary>
    public static HomeTreasureType TreasureType(List<IHomeRewardModel> rewardModels)
    {
        foreach (IHomeRewardModel rewardModel in rewardModels)
        {
            if (rewardModel.IsBeast())
            {
                Beast beast = Beast.Find(rewardModel.BeastId);
                if (beast.RarityEnum == Beast.RARITY.R)
                {
                    return HomeTreasureType.EggR;
                }
                if (beast.RarityEnum == Beast.RARITY.SR)
                {
                    return HomeTreasureType.EggSR;
                }
            }
        }
        return HomeTreasureType.Box;
    }
}
