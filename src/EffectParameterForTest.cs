using System.Collections.Generic;
using UnityEngine;

public class EffectParameterForTest : EffectParameter
{
    private int effectId;
    private int targetCount;
    private int[] targetCardIds;
    private int[] targetDamages;
    public bool ShowBuffAndDebuffEffect;
    private int damageCount;
    private int comboCount;
    private int cutinComboCount;
    private List<int> targets = new List<int>();
    private int mainCardId;
    private int[] prevComboCardIds;
    private string m_se1_filename;
    private string m_se2_filename;

    private GameObject m_EffectPfb;

    public EffectParameterForTest(GuildBattleLog log, GameObject skillEffectPrefab, int effectId, int targetCount, int[] targetCardIds, int[] targetDamages, bool showBuffAndDebuffEffect, int damageCount, int comboCount, int cutinComboCount, string se1Name = "", string se2Name = "", GameObject pfb = null)
        : base(log)
    {

        this.effectId = effectId;
        // The base constructor is called without the prefab, which is assigned here through the
        // protected field.
        this.skillEffectPrefab = skillEffectPrefab;
        this.targetCount = targetCount;
        this.targetCardIds = targetCardIds;
        this.targetDamages = targetDamages;
        this.ShowBuffAndDebuffEffect = showBuffAndDebuffEffect;
        this.damageCount = damageCount;
        this.comboCount = comboCount;
        this.cutinComboCount = cutinComboCount;
        // Default combo cards can be replaced through SetMainCardId and SetPrevComboCardIds.
        this.mainCardId = 5;
        this.prevComboCardIds = new int[5] { 5, 5, 5, 5, 5 };
        m_se1_filename = se1Name;
        m_se2_filename = se2Name;
        m_EffectPfb = pfb;
    }

    public string SE1_FILENAME
    {
        get { return m_se1_filename; }
    }

    public string SE2_FILENAME
    {
        get { return m_se2_filename; }
    }

    public override Skill GetSkill()
    {
        // The same effectId serves as both skill ID and heart ID.
        return Skill.Find(effectId);
    }

    public override Heart GetHeart()
    {
        return Heart.Find(effectId);
    }

    public override int? GetLevel()
    {
        return 1;
    }

    public void SetMainCardId(int mainCardId)
    {
        this.mainCardId = mainCardId;
    }

    public void SetPrevComboCardIds(int[] prevComboCardIds)
    {
        this.prevComboCardIds = prevComboCardIds;
    }

    public void SetTarget(int i)
    {
        targets.Clear();
        targets.Add(i);
    }

    public override int GetTargetCount()
    {
        return targetCount;
    }

    public int[] GetTargetCardIds()
    {
        return targetCardIds;
    }

    public override bool IsDamagedEffect()
    {
        return true;
    }

    public override bool IsSingleAssault()
    {
        return true;
    }

    public override bool IsMultiAssault()
    {
        return false;
    }

    /// <summary>
    /// Requires effectId to resolve to an existing skill.
    /// </summary>
    public override bool IsMagic()
    {
        return Skill.Find(effectId).KindEnum == Skill.KIND.Magic;
    }

    public override bool IsYell()
    {
        return false;
    }

    public override bool IsHeal()
    {
        return false;
    }

    public override int GetTotalDamage()
    {
        return damageCount;
    }

    /// <summary>
    /// Returned as given, with none of the base class's fallback to 1.
    /// </summary>
    public override int GetComboCount()
    {
        return comboCount;
    }

    public override Card GetMainCard()
    {
        return Card.Find(mainCardId);
    }

    public override List<int> GetPrevComboCardIds()
    {
        List<int> prevComboCardIdList = new List<int>();
        // Takes the first cutinComboCount IDs, so cutinComboCount must not exceed the array
        // length, which is 5 by default.
        for (int i = 0; i < cutinComboCount; i++)
        {
            prevComboCardIdList.Add(prevComboCardIds[i]);
        }
        return prevComboCardIdList;
    }

    public override List<KeyValuePair<int, int>> DamageTargetList()
    {
        List<KeyValuePair<int, int>> targetList = new List<KeyValuePair<int, int>>();
        // Target slots are 0 to targetCount-1, taken in order with no enemy filtering.
        // targetDamages needs at least targetCount entries.
        for (int i = 0; i < targetCount; i++)
        {
            KeyValuePair<int, int> target = new KeyValuePair<int, int>(i, targetDamages[i]);
            targetList.Add(target);
        }
        return targetList;
    }

    /// <summary>
    /// Returns null rather than an empty map. DebuffKinds is not overridden and still reads the
    /// log.
    /// </summary>
    public override Dictionary<GuildUser, List<int>> BuffKinds()
    {
        return null;
    }

    public override Dictionary<GuildUser, int> BuffTargets()
    {
        // A single new GuildUser with value 1 gives buff and heal effects one target to animate.
        Dictionary<GuildUser, int> BuffTargets = new Dictionary<GuildUser, int>();
        BuffTargets.Add(new GuildUser(), 1);
        return BuffTargets;
    }

    public override Dictionary<GuildUser, int> HealTargets()
    {
        Dictionary<GuildUser, int> HealTargets = new Dictionary<GuildUser, int>();
        HealTargets.Add(new GuildUser(), 1);
        return HealTargets;
    }

    /// <summary>
    /// Lookup order is: the constructor prefab, then a prefab loaded by path when the pfb argument
    /// was null, then that argument.
    /// </summary>
    public override GameObject GetSkillEffectPrefab()
    {
        if (skillEffectPrefab != null)
        {
            return skillEffectPrefab;
        }

        if (m_EffectPfb == null)
        {
            Skill skill = GetSkill();
            string effectFolder = skill.GetSkillEffectNamePrefix();
            string effectFile = skill.GetSkillEffectName();
            Debug.Log(string.Format("Battle/BattleSkill/{0}/{1}/{1}", effectFolder, effectFile));
            // The path uses the skill's prefix as the folder and its effect name as both the
            // subfolder and the file name. The debug log above prints a shorter form without the
            // Assets prefix and the extension.
            GameObject asset = Resources.LoadAssetAtPath<GameObject>(string.Format("Assets/Tornevel/ResourcesStatic/Battle/BattleSkill/{0}/{1}/{1}.prefab", effectFolder, effectFile));
            return asset;
        }

        return m_EffectPfb;
    }
}
