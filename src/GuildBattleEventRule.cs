/*
 * Describes guild battle event rule rows, each with a numeric Kind, a label, a description and an
 * optional float Factor, loaded into a static table like the other models. Kind is protected, so
 * callers read it through KindEnum or the Is flags, which compare it against the KIND values 1 to
 * 9. A null or unrecognised Kind maps KindEnum to 0, which is no named KIND member, and makes
 * every flag false. Creator fills rows from hashed column names, and Reload replaces the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildBattleEventRule : IModel
{
	public int Id { get; protected set; }
	public string Label { get; protected set; }
	public string Description { get; protected set; }
	/// <summary>
	/// Protected in both directions, so outside code sees the raw value only through ToString.
	/// </summary>
	protected int? Kind { get; set; }
	public float? Factor { get; protected set; }

    /// <summary>
    /// The numbering must match the integers stored in the kind column, because KindEnum and every
    /// Is flag compare against these values.
    /// </summary>
    public enum KIND {
        ApControl = 1,
        InitSkillCount = 2,
        InitHpAmount = 3,
        AllFront = 4,
        ComboPlusAssaultYell = 5,
        FullRecoverOnRevival = 6,
        IncreaseYell = 7,
        DecreaseDragonBrakeWaitingTime = 8,
        RevengeBonus = 9,
    }

    /// <summary>
    /// A switch on int? matches no case for null. Kind 3 gives InitHpAmount, while Kind 12 or null
    /// falls through to (KIND)0.
    /// </summary>
    public KIND KindEnum {
        get {
            switch(Kind) {
            case 1:
                return KIND.ApControl;
            case 2:
                return KIND.InitSkillCount;
            case 3:
                return KIND.InitHpAmount;
            case 4:
                return KIND.AllFront;
            case 5:
                return KIND.ComboPlusAssaultYell;
            case 6:
                return KIND.FullRecoverOnRevival;
            case 7:
                return KIND.IncreaseYell;
            case 8:
                return KIND.DecreaseDragonBrakeWaitingTime;
            case 9:
                return KIND.RevengeBonus;
            }
            return 0;
        }
    }

    /// <summary>
    /// Seeded with a one-cell table holding only "id" until Reload assigns real data.
    /// </summary>
    private static Models<GuildBattleEventRule> _models = new Models<GuildBattleEventRule>(
        data: new object[,] { { "id" } },
        creator: Creator()
    );

    /// <summary>
    /// This is a lifted comparison, so a null Kind gives false here and in every flag below instead
    /// of throwing.
    /// </summary>
    public bool IsApControl {
        get {
            return Kind == (int)KIND.ApControl;
        }
    }

    public bool IsInitSkillCount {
        get {
            return Kind == (int)KIND.InitSkillCount;
        }
    }

    public bool IsInitHpAmount {
        get {
            return Kind == (int)KIND.InitHpAmount;
        }
    }

    public bool IsAllFront {
        get {
            return Kind == (int)KIND.AllFront;
        }
    }

    public bool IsComboPlusAssaultYell {
        get {
            return Kind == (int)KIND.ComboPlusAssaultYell;
        }
    }

    public bool IsFullRecoverOnRevival {
        get {
            return Kind == (int)KIND.FullRecoverOnRevival;
        }
    }

    public bool IsIncreaseYell {
        get {
            return Kind == (int)KIND.IncreaseYell;
        }
    }

    public bool IsDecreaseDragonBrakeWaitingTime {
        get {
            return Kind == (int)KIND.DecreaseDragonBrakeWaitingTime;
        }
    }

    public bool IsRevengeBonus {
        get {
            return Kind == (int)KIND.RevengeBonus;
        }
    }

    public static IEnumerable<GuildBattleEventRule> Where(Func<GuildBattleEventRule, bool> func)
    {
        return Models.Where(func);
    }

    public static GuildBattleEventRule Find(int? id)
    {
        return Models.Find(id);
    }

    public static GuildBattleEventRule First()
    {
        return Models.FirstOrDefault();
    }

    public static GuildBattleEventRule Last()
    {
        return Models.LastOrDefault();
    }

    public static Models<GuildBattleEventRule> Models {
        get {
            return _models;
        }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<GuildBattleEventRule>(
            data: data,
            creator: Creator()
        );
    }

    /// <summary>
    /// Five column names are hashed once per Creator call. Factor goes through Convert.ToSingle,
    /// which parses a string cell with the current culture, so "1.5" and "1,5" may read differently
    /// depending on the locale. Null cells leave Factor and Kind null and Id at 0.
    /// </summary>
    public static Models<GuildBattleEventRule>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int label = "label".GetHashCode();
        int description = "description".GetHashCode();
        int kind = "kind".GetHashCode();
        int factor = "factor".GetHashCode();

        return new Models<GuildBattleEventRule>.Creator((columns, record) => {
        var model = new GuildBattleEventRule();
        for (int n = 0; n < columns.Length; n++) {
            var column = columns[n];
            if (column == id) {
                if (record[n] != null) {
                    model.Id = Convert.ToInt32(record[n]);
                }
            }
            else if (column == label) {
                if (record[n] != null) {
                    model.Label = Convert.ToString(record[n]);
                }
            }
            else if (column == description) {
                if (record[n] != null) {
                    model.Description = Convert.ToString(record[n]);
                }
            }
            else if (column == kind) {
                if (record[n] != null) {
                    // Any integer is stored, including values outside 1 to 9; they only make
                    // KindEnum 0 and every flag false.
                    model.Kind = Convert.ToInt32(record[n]);
                }
            }
            else if (column == factor) {
                if (record[n] != null) {
                    model.Factor = Convert.ToSingle(record[n]);
                }
            }
        }
        return model;
        });
    }

    /// <summary>
    /// Rules with the same runtime type and Id are equal, even when their Kind or Factor differ.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (base.Equals(obj)) {
            return true;
        }

        return obj != null &&
            obj.GetType() == GetType() &&
            ((GuildBattleEventRule)obj).Id == this.Id;
    }

    public override int GetHashCode()
    {
        // This is consistent with Equals because only the type and Id are used, and the product
        // wraps on overflow.
        return GetType().GetHashCode() * Id.GetHashCode();
    }

	public override string ToString ()
	{
		return string.Format ("[GuildBattleEventRule: Id={0}, Label={1}, Description={2}, Kind={3}, Factor={4}]", Id, Label, Description, Kind, Factor);
	}

}
