/*
 * Holds per-user slime records loaded from a column table and decides which slime appears and what
 * it drops. Reload, or the static constructor, builds the shared Models set through Creator, and
 * Find, Where, FindBySlime and ReCreateSlime all read that set. SelectAppearSlime first draws a
 * group by weight, then one slime inside it by its own Weight. DropItem turns a chosen record's
 * Ap, Penny or Gachap into a keyed Hashtable.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class UserSlime : IModel, MySlime
{
	/// <summary>
	/// Hashtable keys used by DropItem; kItemAmount is left out when the item type is unknown.
	/// </summary>
	public static readonly string kItemType = "itemType";
	public static readonly string kItemAmount = "itemAmount";

	private User _User;
	public static Func<UserSlime, int?> _ByUserId = a => a.UserId;
	private Slime _Slime;
	public static Func<UserSlime, int?> _BySlimeId = a => a.SlimeId;

	public int Id { get; protected set; }
	public int? UserId { get; protected set; }
	public int? SlimeId { get; protected set; }
	public int Level { get; protected set; }
	public int? Exp { get; protected set; }
	public int Weight { get; protected set; }
	public int Gachap { get; protected set; }
	public int Penny { get; protected set; }
	public int Ap { get; protected set; }
	public int NextExp { get; protected set; }
	public int NextPenny { get; protected set; }
	public int NextGachap { get; protected set; }
	public int NextAp { get; protected set; }
	public int PointCost { get; protected set; }
	public int PennyCost { get; protected set; }

	public User User
	{
		// A cached _User wins; otherwise each read searches User.Models by UserId, so the result
		// follows that set's latest Reload, and Slime below works the same way.
		get { return this._User ?? User.Models.Find(UserId); }
		protected set { this._User = value; }
	}

	public Slime Slime
	{
		get { return this._Slime ?? Slime.Models.Find(SlimeId); }
		protected set { this._Slime = value; }
	}

	public static IEnumerable<UserSlime> Where(Func<UserSlime, bool> func)
	{
		return Models.Where(func);
	}

	public static UserSlime Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserSlime First()
	{
		return Models.FirstOrDefault();
	}

	public static UserSlime Last()
	{
		return Models.LastOrDefault();
	}

	static UserSlime()
	{
		// Seeds a one-cell table holding only the column name id, so Models is not null before the
		// first Reload.
		_models = new Models<UserSlime>(new object[,] {
			{"id",} }, Creator());
	}

	private static Models<UserSlime> _models;
	public static Models<UserSlime> Models { get { return _models; } }

	public static void Reload(object[,] data)
	{
		// Replaces the whole set; anything still holding the old Models keeps the old records.
		_models = new Models<UserSlime>(data, Creator());
	}

	public static Models<UserSlime>.Creator Creator()
	{
		// Names are hashed once per Creator call, and the returned delegate compares each entry of
		// columns against them, so columns must carry hash codes of the same names.
		int Id_Column = "id".GetHashCode();
		int UserId_Column = "user_id".GetHashCode();
		int SlimeId_Column = "slime_id".GetHashCode();
		int Level_Column = "level".GetHashCode();
		int Exp_Column = "exp".GetHashCode();
		int Weight_Column = "weight".GetHashCode();
		int Gachap_Column = "gachap".GetHashCode();
		int Penny_Column = "penny".GetHashCode();
		int Ap_Column = "ap".GetHashCode();
		int NextExp_Column = "next_exp".GetHashCode();
		int NextPenny_Column = "next_penny".GetHashCode();
		int NextGachap_Column = "next_gachap".GetHashCode();
		int NextAp_Column = "next_ap".GetHashCode();
		int PointCost_Column = "point_cost".GetHashCode();
		int PennyCost_Column = "penny_cost".GetHashCode();

		return (int[] columns, object[] record) =>
		{
			var info = new UserSlime();

			// Walks columns and record together by index; unmatched columns are skipped, and a
			// null cell leaves the default, which is 0, or null for UserId, SlimeId and Exp.
			for (int i=0; i<columns.Length; i++)
			{
				int col = columns[i];

				if (col == Id_Column)
				{
					if(record[i]!=null)info.Id = Convert.ToInt32(record[i]);
				}
				else if (col == UserId_Column)
				{
					if(record[i]!=null)info.UserId = Convert.ToInt32(record[i]);
				}
				else if (col == SlimeId_Column)
				{
					if(record[i]!=null)info.SlimeId = Convert.ToInt32(record[i]);
				}
				else if (col == Level_Column)
				{
					if(record[i]!=null)info.Level = Convert.ToInt32(record[i]);
				}
				else if (col == Exp_Column)
				{
					if(record[i]!=null)info.Exp = Convert.ToInt32(record[i]);
				}
				else if (col == Weight_Column)
				{
					if(record[i]!=null)info.Weight = Convert.ToInt32(record[i]);
				}
				else if (col == Gachap_Column)
				{
					if(record[i]!=null)info.Gachap = Convert.ToInt32(record[i]);
				}
				else if (col == Penny_Column)
				{
					if(record[i]!=null)info.Penny = Convert.ToInt32(record[i]);
				}
				else if (col == Ap_Column)
				{
					if(record[i]!=null)info.Ap = Convert.ToInt32(record[i]);
				}
				else if (col == NextExp_Column)
				{
					if(record[i]!=null)info.NextExp = Convert.ToInt32(record[i]);
				}
				else if (col == NextPenny_Column)
				{
					if(record[i]!=null)info.NextPenny = Convert.ToInt32(record[i]);
				}
				else if (col == NextGachap_Column)
				{
					if(record[i]!=null)info.NextGachap = Convert.ToInt32(record[i]);
				}
				else if (col == NextAp_Column)
				{
					if(record[i]!=null)info.NextAp = Convert.ToInt32(record[i]);
				}
				else if (col == PointCost_Column)
				{
					if(record[i]!=null)info.PointCost = Convert.ToInt32(record[i]);
				}
				else if (col == PennyCost_Column)
				{
					if(record[i]!=null)info.PennyCost = Convert.ToInt32(record[i]);
				}
			}
			return info;
		};
	}

	public override bool Equals(object obj)
	{
		// Two records are equal when they are the same reference, or share runtime type and Id;
		// all other fields are ignored, and GetHashCode likewise uses only type and Id.
		if (base.Equals(obj))
			return true;

		return obj != null && obj.GetType() == GetType() && ((UserSlime)obj).Id == this.Id;
	}

	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[UserSlime: Id={0}, UserId={1}, SlimeId={2}, Level={3}, Exp={4}, Weight={5}, Gachap={6}, Penny={7}, Ap={8}, NextExp={9}, NextPenny={10}, NextGachap={11}, NextAp={12}, PointCost={13}, PennyCost={14}]", Id, UserId, SlimeId, Level, Exp, Weight, Gachap, Penny, Ap, NextExp, NextPenny, NextGachap, NextAp, PointCost, PennyCost);
	}

	#region GLOB
	public UnityEngine.GameObject Init(UnityEngine.GameObject parent, UnityEngine.GameObject prefab)
    {
        // Only the prefab's x scale is kept and applied to all axes: a prefab scaled (0.8, 0.5, 1)
        // gives a child scaled (0.8, 0.8, 0.8).
        var scale = prefab.transform.localScale.x;
        var child = WhCommon.AddChild(parent, prefab);
        child.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
        return child;
    }

    public void Lockon(int partitionId)
    {
        
    }
    #endregion

    #region Class Methods
    public static UserSlime FindBySlime(Slime slime)
    {
        // Returns the first record whose SlimeId equals slime.Id, or null, which is what IsBought
        // tests.
        return Models.ToList().Where(a => a.SlimeId == slime.Id).FirstOrDefault();
    }

    public static bool IsBought(Slime slime)
    {
        return FindBySlime(slime) != null;
    }

    public static MySlime ReCreateSlime(Slime slime)
    {
        // Falls back in order: UserSlime record, then EventSlime, then ScoutSlime; null is
        // returned only when all three miss.
        MySlime retSlime = Models.Where(a => a.SlimeId == slime.Id).FirstOrDefaultSafe();
        if(retSlime == null)
        {
            retSlime = EventSlime.ReCreateSlime(slime);
        }
        if(retSlime == null)
        {
            retSlime = ScoutSlime.ReCreateSlime(slime);
        }
        return retSlime;
    }

    // スライム出現Model選出
    public static MySlime SelectAppearSlime()
    {
        EventSlime eslime = EventSlime.RareSlimeAppearable();
        if (eslime != null)  //レアスライム出現可能ならそれを返す
            return eslime;

        int slimeGroup1Weight = HomeSetting.instance.SlimeGroup1Weight;		// 通常出現(持っていないスライム)
        int slimeGroup2Weight = HomeSetting.instance.SlimeGroup2Weight;		// 通常出現(持っているスライム)
        int slimeGroup3Weight = 0;
        // Group 3 is 0 during the guild battle term, at full AP, or once the AP slime count
        // reaches its cap.
        if (!GuildBattleEventKing.InTerm())     //ギルバトでは無い時
            slimeGroup3Weight = User.Me.Ap >= User.Me.MaxAp || SlimePrefs.ApSlimeCount >= HomeSetting.instance.MaxApSlimeCount ? 0 : HomeSetting.instance.SlimeGroup3Weight;		//APドロップスライム(AP回復量分まで何回でもドロップするようになった)
        // Groups 4 and 5 fall to 0 without a current event or while in battle; group 4 also needs
        // a UserCapture, and group 5 needs the downloaded asset bundle.
        int slimeGroup4Weight = (CaptureEvent.CurrentEvent() == null  || User.Me.UserCapture == null || User.Me.InBattle) ? 0 : EventSlime.TotalWeight();	        // ミッションスライム
        int slimeGroup5Weight = (ScoutEvent.CurrentEvent() == null || !ScoutEvent.AssetBundleDownloaded || User.Me.InBattle) ? 0 : ScoutEvent.CurrentEvent().SlimeWeight; // スカウトスライム

        // Groups 4 and 5 take their share from group 1, so the total stays at group 1 plus group 2
        // plus group 3 unless group 1 is clamped. Example: weights 100, 50, 20, 30 and 10 give an
        // adjusted group 1 of 60 and a total of 170.
        int slimeGroup1AdjustedWeight = slimeGroup1Weight - slimeGroup4Weight - slimeGroup5Weight;
        if (slimeGroup1AdjustedWeight < 0) slimeGroup1AdjustedWeight = 0; //MaxRangeは(0のとき@Randomize)おかしくなるので、0以下なら0にする
        int totalWeight = slimeGroup1AdjustedWeight + slimeGroup2Weight + slimeGroup3Weight + slimeGroup4Weight + slimeGroup5Weight;
        // Integer Random.Range excludes its max, so with that example 0-59 picks group 1, 60-109
        // group 2, 110-129 group 3, 130-159 group 4 and 160-169 group 5.
        int randomValue = UnityEngine.Random.Range(0, totalWeight);

        int slimeGroupId = 1;
        if (randomValue < slimeGroup1AdjustedWeight)
        {
            slimeGroupId = 1;
        }
        else if (randomValue < slimeGroup1AdjustedWeight + slimeGroup2Weight)
        {
            slimeGroupId = 2;
        }
        else if (randomValue < slimeGroup1AdjustedWeight + slimeGroup2Weight + slimeGroup3Weight)
        {
            slimeGroupId = 3;
        }
        else if (randomValue < slimeGroup1AdjustedWeight + slimeGroup2Weight + slimeGroup3Weight + slimeGroup4Weight)
        {
            slimeGroupId = 4;
        }
        else
        {
            slimeGroupId = 5;
        }

        // Groups 1-3 draw from UserSlime records whose Slime carries that SlimeGroupId; groups 4
        // and 5 draw from event and scout slimes instead.
        var list = (slimeGroupId == 4) ?
            (IEnumerable<MySlime>)EventSlime.InTerms() : (slimeGroupId == 5) ?
            (IEnumerable<MySlime>)ScoutSlime.List :
            Models.ToList().Where(a => a.Slime.SlimeGroupId == slimeGroupId);

        //総量の取得
        int num = 0;
        foreach (var model in list)
        {
            num += model.Weight;
        }

        // The second draw, inside the group, uses each model's Weight; Random.Range(0, 0) returns
        // 0 when every weight is 0.
        int myRand = UnityEngine.Random.Range(0, num);

        //更に絞り込む
        int count = 0;
        // Returns the first model whose running total reaches myRand; an empty list never returns
        // here, and FirstOrDefault then gives null.
        foreach (var model in list)
        {
            count += model.Weight;
            if (myRand <= count)
            {
                return model;
            }
        }
        return list.FirstOrDefault();
    }
    #endregion

    #region Internal
    /*
     * ドロップ処理は、User.OnPositionSlimeTapListenerにも記述あり。どちらかに変更があった際は、
     * もう一つも同じ変更をすること。
     * */
    public Hashtable DropItem()
    {
        var ret = new Hashtable();
        var type = this.Slime.ChooseItemType();
        ret.Add(kItemType, type);
        // AP passes this record's Ap unchanged; Penny and Gachap are multiplied by the user's rate
        // and rounded before WhCommon.Randomize, so Penny 100 at rate 1.5 sends 150.
        if (type == HOME_ITEM_TYPE.AP)
            ret.Add(kItemAmount, this.Ap);
        else if (type == HOME_ITEM_TYPE.PENNY)
            ret.Add(kItemAmount, WhCommon.Randomize(UnityEngine.Mathf.RoundToInt(this.Penny*User.Me.PositionSlimePennyRate()), 5));
        else if (type == HOME_ITEM_TYPE.GACHA_P)
            ret.Add(kItemAmount, WhCommon.Randomize(UnityEngine.Mathf.RoundToInt(this.Gachap*User.Me.PositionSlimeGachapRate()), 5));
        else
            UnityEngine.Debug.LogError("Drop item type is unkown!");

        return ret;
    }
    #endregion
}
