/*
 * Describes a named boost with an integer Value owned by a guild user, and maps the boost's name
 * string to one of four single-bit flags. GuildUser uses an instance set through the protected
 * setter if there is one. Otherwise it looks up GuildUserId first in GuildUser.Models and then in
 * EnemyGuildUser.Models, and it repeats that lookup on every read.
 */
using System;

/// <summary>
/// 強化
/// </summary>
public class Gain
{
    /// <summary>
    /// Each kind takes its own bit (1, 2, 4, 8), so Kind2Int results can be combined with | and
    /// tested with &amp;.
    /// </summary>
    public const int ASSAULT_ATK = 1 << 0;
    public const int ASSAULT_DFN = 1 << 1;
    public const int MAGIC_ATK   = 1 << 2;
    public const int MAGIC_DFN   = 1 << 3;


    // Properties
	public string Name { get; protected set; }
	public int GuildUserId { get; protected set; }
    public GuildUser GuildUser {
        get { return _GuildUser ??
              GuildUser.Models.Find(GuildUserId) ??  //userメインの人の場合
              EnemyGuildUser.Models.Find(GuildUserId); //敵の場合
        }
        protected set {
            _GuildUser = value;
        }
    }
    private GuildUser _GuildUser;

	public int Value { get; protected set; }

    // method

    public bool IsAssaultAtk()
    {
        // This is an ordinal, case-sensitive comparison, and it throws when Name is null. The
        // other three Is* checks behave the same way.
        return Name.Equals("assault_atk");
    }

    public bool IsAssaultDfn()
    {
        return Name.Equals("assault_dfn");
    }

    public bool IsMagicAtk()
    {
        return Name.Equals("magic_atk");
    }

    public bool IsMagicDfn()
    {
        return Name.Equals("magic_dfn");
    }
    /// <summary>
    /// キング戦の強化をintにする
    /// </summary>
    public int Kind2Int()
    {
        // The first matching name wins. A name matching none of the four returns 0, which sets no
        // bit. For example, "magic_atk" gives 4 and "Magic_Atk" gives 0.
        if (IsAssaultAtk())
        {
            return ASSAULT_ATK;
        }
        if (IsAssaultDfn())
        {
            return ASSAULT_DFN;
        }
        if (IsMagicAtk())
        {
            return MAGIC_ATK;
        }
        if (IsMagicDfn())
        {
            return MAGIC_DFN;
        }
        return 0;
    }
}
