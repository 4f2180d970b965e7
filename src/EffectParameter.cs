/*
 * Wraps one GuildBattleLog and exposes what an effect player needs from it: skill kind, targets,
 * damage, combos, buffs and the prefab. The virtual members read straight from the log, so a
 * subclass can replace any of them without a real log. Only enemy-side damage entries become
 * targets, keyed by display number.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectParameter
{
    private GuildBattleLog log;
    /// <summary>
    /// Protected so a subclass can set it after calling the base constructor.
    /// </summary>
    protected GameObject skillEffectPrefab;

    public EffectParameter(GuildBattleLog log, GameObject skillEffectPrefab = null)
    {
        this.log = log;
        this.skillEffectPrefab = skillEffectPrefab;
    }

    public bool IsEnemy()
    {
        return log.IsEnemy();
    }

    public GuildBattleLog GetLog()
    {
        return log;
    }

    public virtual int GetTargetCount()
    {
        // Counts only enemy-side damage entries, so it can be lower than log.Damages.Count.
        return DamageTargetList().Count;
    }

    // Key: slot no Value: damage volume
    public virtual List<KeyValuePair<int, int>> DamageTargetList()
    {
        List<KeyValuePair<int, int>> targetList = new List<KeyValuePair<int, int>>();

        foreach (var damage in log.Damages)
        {
            // Entries for non-enemy keys are skipped. Kept keys become display slot numbers
            // through DisplayNo.
            if (GuildDataManager.Instance.GuildBattle.IsEnemy(damage.Key))
            {
                KeyValuePair<int, int> target = new KeyValuePair<int, int>(GuildDataManager.Instance.DisplayNo(damage.Key), damage.Value);
                targetList.Add(target);
            }
        }
        return targetList;
    }

    public virtual Dictionary<GuildUser, List<int>> BuffKinds()
    {
        return log.GuildUserBuffKinds();
    }

    public virtual Dictionary<GuildUser, List<int>> DebuffKinds()
    {
        return log.GuildUserDebuffKinds();
    }

    public virtual Dictionary<GuildUser, int> BuffTargets()
    {
        return log.GuildUserGainVolumes();
    }

    public virtual Dictionary<GuildUser, int> HealTargets()
    {
        return log.Recovers;
    }

    public GuildUser GetBetrayer()
    {
        // Returns null when MainEffects is missing or empty, or when the first entry's Betrayer is
        // 0. Otherwise it looks up a guild user first and falls back to an enemy guild user.
        if (log.MainEffects == null) return null;

        if (log.MainEffects.Count > 0 && log.MainEffects[0].Betrayer != 0)
        {
            var key = log.MainEffects[0].Betrayer;
            return GuildUser.Models.Find(key) ?? EnemyGuildUser.Models.Find(key);
        }
        return null;
    }

    public virtual Skill GetSkill()
    {
        return log.Skill;
    }

    public virtual Heart GetHeart()
    {
        return log.Heart;
    }

    public virtual int? GetLevel()
    {
        return log.Level;
    }

    public virtual bool IsDamagedEffect()
    {
        // The skill predicates below all read log.Skill, so they require a log that has a skill.
        return log.Skill.IsAssault || log.Skill.IsMagic;
    }

    public virtual bool IsSingleAssault()
    {
        // Counts every damage entry, not only enemy ones, unlike DamageTargetList.
        return log.Skill.IsAssault && log.Damages.Count == 1;
    }

    public virtual bool IsMultiAssault()
    {
        return log.Skill.IsAssault && log.Damages.Count > 1;
    }

    public virtual bool IsMagic()
    {
        return log.Skill.IsMagic;
    }

    public virtual bool IsYell()
    {
        return log.Skill.IsYell;
    }

    public virtual bool IsHeal()
    {
        return log.Skill.IsHeal;
    }

    public virtual bool IsBackup()
    {
        return log.Skill.IsBackup;
    }

    public virtual bool IsShoot()
    {
        return log.Skill.IsShoot;
    }

    public virtual int GetTotalDamage()
    {
        int total = 0;
        // Sums all damage values, including non-enemy entries.
        foreach (int damage in new List<int>(log.Damages.Values))
        {
            total += damage;
        }
        return total;
    }

    public virtual int GetComboCount()
    {
        // Without a combo the count is 1. With a combo but no Combos value, GetValueOrDefault
        // gives 0.
        return log.HasCombo ? log.Combos.GetValueOrDefault() : 1;
    }

    public virtual Card GetMainCard()
    {
        return log.Card;
    }

    public virtual List<int> GetPrevComboCardIds()
    {
        // If no combo card IDs are present, it returns a one-element list holding the log's own
        // CardId.
        if (log.ComboCardIds == null || log.ComboCardIds.Count == 0)
        {
            var defaultList = new List<int>();
            defaultList.Add(log.CardId);
            return defaultList;
        }
        else
        {
            return log.ComboCardIds;
        }
    }

    public bool IsLimitBreakReady()
    {
        return log.LimitId.HasValue;
    }

    public Skill GetLimitBreakSkill()
    {
        return Skill.Find(log.LimitId);
    }

    public virtual GameObject GetSkillEffectPrefab()
    {
        if (skillEffectPrefab != null)
        {
            return skillEffectPrefab;
        }

        // The base version only returns the prefab passed in, or null.
        return null;
    }
}
