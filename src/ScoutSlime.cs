/*
 * Models the single scout-event slime as a lazily created singleton with a fixed id and group. Exp
 * and Ap are borrowed from the player's first slime of group 1. Lockon counts landings while the
 * event is in term and flags an encounter once five are counted or one is already flagged.
 * ReCreateSlime maps a slime back to the singleton only while an event is current and both id and
 * group match. Each drop yields one scout point item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ScoutSlime : IModel, MySlime
{
    public int SlimeGroupId
    {
        get
        {
            return slimeGroupId;
        }
    }

    public int Id
    {
        get
        {
            return id;
        }
    }

    public int? Exp
    {
        get
        {
            // Exp and Ap are read from the first user slime in group 1 on every access.
            return NormalSlime().Exp;
        }
    }

    public int Ap
    {
        get
        {
            return NormalSlime().Ap;
        }
    }

    public int Weight
    {
        get
        {
            // A fixed weight, independent of the borrowed slime.
            return 28;
        }
    }

    public Slime Slime
    {
        get
        {
            // Looked up by the fixed id on each access.
            return global::Slime.Find(Id);
        }
    }

    /// <summary>
    /// Copies the prefab's x scale to all three axes of the new child, so a prefab scaled (2, 1, 1)
    /// gives a child scaled (2, 2, 2).
    /// </summary>
    public GameObject Init(GameObject parent, GameObject prefab)
    {
        float scale = prefab.transform.localScale.x;
        GameObject go = WhCommon.AddChild(parent, prefab);
        go.transform.localScale = new Vector3(scale, scale, scale);
        return go;
    }

    /// <summary>
    /// Outside the event term nothing changes. Otherwise the landing counter goes up by one and the
    /// slime is removed from the partition; going from 4 to 5, or landing while already
    /// encountered, sets the encounter flag. The just-encountered flag and the block overlay are
    /// set only when the user is not in battle.
    /// </summary>
    public void Lockon(int partitionId)
    {
        if (ScoutEvent.InTerm() == false)
        {
            return;
        }

        Setting.ScoutEvent.DataGateP = Setting.ScoutEvent.DataGateP + 1;
        SlimePrefs.RemoveSlime(Slime, partitionId);

        if (Setting.ScoutEvent.IsEncouted || Setting.ScoutEvent.DataGateP >= 5)
        {
            Setting.ScoutEvent.IsEncouted = true;
            //着地時のフェーズではバトルの起動を行わない為、直後のエンカウント時に登録を行う.
            if (User.Me.InBattle == false)
            {
                Setting.ScoutEvent.JustEncounted = true;
                Singleton<BlockManager>.Instance.Show();
            }
        }
    }

    /// <summary>
    /// Always one scout point item.
    /// </summary>
    public Hashtable DropItem()
    {
        Hashtable hash = new Hashtable();
        hash.Add(UserSlime.kItemType, HOME_ITEM_TYPE.SCOUT_P);
        hash.Add(UserSlime.kItemAmount, 1);
        return hash;
    }

    protected UserSlime NormalSlime()
    {
        return UserSlime.Where(us => us.Slime.SlimeGroupId == 1).First();
    }

    /// <summary>
    /// ReCreateSlime matches on both of these values.
    /// </summary>
    private static readonly int id = 95;
    private static readonly int slimeGroupId = 5;

    private static ScoutSlime _instance;

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public static ScoutSlime Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            _instance = new ScoutSlime();
            return _instance;
        }
    }

    private static List<ScoutSlime> _list;

    /// <summary>
    /// A cached list holding only the singleton.
    /// </summary>
    public static List<ScoutSlime> List
    {
        get
        {
            if (_list != null)
            {
                return _list;
            }
            _list = new List<ScoutSlime>();
            _list.Add(Instance);
            return _list;
        }
    }

    /// <summary>
    /// Returns null when no event is current or when the group or id differs from the fixed values;
    /// otherwise returns the singleton.
    /// </summary>
    public static ScoutSlime ReCreateSlime(Slime slime)
    {
        if (ScoutEvent.CurrentEvent() == null)
        {
            return null;
        }
        if (slime.SlimeGroupId != slimeGroupId)
        {
            return null;
        }
        if (slime.Id != id)
        {
            return null;
        }
        return Instance;
    }
}
