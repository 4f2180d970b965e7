/*
 * Holds one row of slime master data per Slime instance, plus a static collection of them that can
 * be replaced. The static initializer or Reload builds a Models<Slime> from a two-dimensional
 * object table and passes it the delegate from Creator. That delegate copies each record's cells
 * into properties by matching column name hash codes. The static Where, Find, First and Last read
 * whatever _models currently points to, so their results change after Reload. ChooseItemType uses
 * the three rate properties as weights for a random draw, and Equals and GetHashCode compare
 * runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Slime : IModel {
    /// <summary>
    /// Starts as a collection built from a table whose only cell is the column name "id", and stays
    /// that way until Reload swaps in a new one.
    /// </summary>
    private static Models<Slime> _models =
		new Models<Slime>(
			new object[,] { {  "id" } },
			Slime.Creator());

	/// <summary>
	/// Draws a weighted item type by testing a uniform integer in [0, ApRate + PennyRate +
	/// GachapRate) against running totals. With ApRate 50, PennyRate 30 and GachapRate 20, draws
	/// 0–49 give AP, 50–79 give PENNY and 80–99 give GACHA_P.
	/// </summary>
	public HOME_ITEM_TYPE ChooseItemType()
	{
		// Unity's integer Range excludes the upper bound, so a draw from a positive total always
		// lands in one of the three bands below.
		int rate = UnityEngine.Random.Range(0, ApRate + PennyRate + GachapRate);

		if(rate < ApRate)
			return HOME_ITEM_TYPE.AP;
		if(rate < ApRate + PennyRate)
			return HOME_ITEM_TYPE.PENNY;
		if(rate < ApRate + PennyRate + GachapRate)
			return HOME_ITEM_TYPE.GACHA_P;
		
		// Reached only when the draw is not below the total, for example when all three rates are
		// 0 and Range(0, 0) yields 0.
		return HOME_ITEM_TYPE.NO_ITEM;
	}

	public int Id { get; protected set; }
	public string Label { get; protected set; }
	public int ExpBase { get; protected set; }
	public int ExpFactor { get; protected set; }
	public int InitialPointCost { get; protected set; }
	public int PointCostBase { get; protected set; }
	public int PointCostFactor { get; protected set; }
	public int InitialPennyCost { get; protected set; }
	public int PennyCostBase { get; protected set; }
	public int PennyCostFactor { get; protected set; }
	public int SlimeGroupId { get; protected set; }
	public int MaxLevel { get; protected set; }
	public int WeightBase { get; protected set; }
	public int WeightFactor { get; protected set; }
	public int GachapBase { get; protected set; }
	public int GachapFactor { get; protected set; }
	public int PennyBase { get; protected set; }
	public int PennyFactor { get; protected set; }
	public int ApBase { get; protected set; }
	public int ApFactor { get; protected set; }
	public int GachapRate { get; protected set; }
	public int PennyRate { get; protected set; }
	public int ApRate { get; protected set; }
	public string FlavorText { get; protected set; }

	// FIND METHODS

	public static IEnumerable<Slime> Where(Func<Slime,bool> func) {
		return Slime.Models.Where(func);
	}
	
	public static Slime Find(int? id) {
		return Slime.Models.Find(id);
	}

	public static Slime First() {
		return Slime.Models.FirstOrDefault();
	}

	public static Slime Last() {
		return Slime.Models.LastOrDefault();
	}
	
	public static Models<Slime> Models {
		get {
			return _models;
		}
	}

	/// <summary>
	/// Replaces the whole collection with one built from data rather than merging into it; a
	/// reference read from Models before the call still points to the old collection.
	/// </summary>
	public static void Reload(object[,] data) {
		_models = new Models<Slime>(data, Slime.Creator());
	}

    /// <summary>
    /// Hashes each known column name once per call, and the returned delegate captures these
    /// values. A cell is read only when its entry in the columns argument equals the hash of one of
    /// these names.
    /// </summary>
    public static Models<Slime>.Creator Creator() {
        int id_column = "id".GetHashCode();
		int label_column = "label".GetHashCode();
		int exp_base_column = "exp_base".GetHashCode();
		int exp_factor_column = "exp_factor".GetHashCode();
		int initial_point_cost_column = "initial_point_cost".GetHashCode();
		int point_cost_base_column = "point_cost_base".GetHashCode();
		int point_cost_factor_column = "point_cost_factor".GetHashCode();
		int initial_penny_cost_column = "initial_penny_cost".GetHashCode();
		int penny_cost_base_column = "penny_cost_base".GetHashCode();
		int penny_cost_factor_column = "penny_cost_factor".GetHashCode();
		int slime_group_id_column = "slime_group_id".GetHashCode();
		int max_level_column = "max_level".GetHashCode();
		int weight_base_column = "weight_base".GetHashCode();
		int weight_factor_column = "weight_factor".GetHashCode();
		int gachap_base_column = "gachap_base".GetHashCode();
		int gachap_factor_column = "gachap_factor".GetHashCode();
		int penny_base_column = "penny_base".GetHashCode();
		int penny_factor_column = "penny_factor".GetHashCode();
		int ap_base_column = "ap_base".GetHashCode();
		int ap_factor_column = "ap_factor".GetHashCode();
		int gachap_rate_column = "gachap_rate".GetHashCode();
		int penny_rate_column = "penny_rate".GetHashCode();
		int ap_rate_column = "ap_rate".GetHashCode();
		int flavor_text_column = "flavor_text".GetHashCode();

        // For each record, builds a new Slime and fills it cell by cell in the order of columns; a
        // column that matches none of the names is ignored.
        return new Models<Slime>.Creator(delegate(int[] columns, object[] record) {
            Slime instance = new Slime();

            for (int index = 0; index < columns.Length; index++) {
                int column = columns[index];
                
                if (column == id_column) {
                    // A null cell is skipped, leaving the property at its default (0 for ints,
                    // null for strings). A non-numeric string makes Convert.ToInt32 throw
                    // FormatException out of the delegate.
                    if(record[index] != null) instance.Id = System.Convert.ToInt32(record[index]);
                } else if (column == label_column) {
                    if(record[index] != null) instance.Label = System.Convert.ToString(record[index]);
                } else if (column == exp_base_column) {
                    if(record[index] != null) instance.ExpBase = System.Convert.ToInt32(record[index]);
                } else if (column == exp_factor_column) {
                    if(record[index] != null) instance.ExpFactor = System.Convert.ToInt32(record[index]);
                } else if (column == initial_point_cost_column) {
                    if(record[index] != null) instance.InitialPointCost = System.Convert.ToInt32(record[index]);
                } else if (column == point_cost_base_column) {
                    if(record[index] != null) instance.PointCostBase = System.Convert.ToInt32(record[index]);
                } else if (column == point_cost_factor_column) {
                    if(record[index] != null) instance.PointCostFactor = System.Convert.ToInt32(record[index]);
                } else if (column == initial_penny_cost_column) {
                    if(record[index] != null) instance.InitialPennyCost = System.Convert.ToInt32(record[index]);
                } else if (column == penny_cost_base_column) {
                    if(record[index] != null) instance.PennyCostBase = System.Convert.ToInt32(record[index]);
                } else if (column == penny_cost_factor_column) {
                    if(record[index] != null) instance.PennyCostFactor = System.Convert.ToInt32(record[index]);
                } else if (column == slime_group_id_column) {
                    if(record[index] != null) instance.SlimeGroupId = System.Convert.ToInt32(record[index]);
                } else if (column == max_level_column) {
                    if(record[index] != null) instance.MaxLevel = System.Convert.ToInt32(record[index]);
                } else if (column == weight_base_column) {
                    if(record[index] != null) instance.WeightBase = System.Convert.ToInt32(record[index]);
                } else if (column == weight_factor_column) {
                    if(record[index] != null) instance.WeightFactor = System.Convert.ToInt32(record[index]);
                } else if (column == gachap_base_column) {
                    if(record[index] != null) instance.GachapBase = System.Convert.ToInt32(record[index]);
                } else if (column == gachap_factor_column) {
                    if(record[index] != null) instance.GachapFactor = System.Convert.ToInt32(record[index]);
                } else if (column == penny_base_column) {
                    if(record[index] != null) instance.PennyBase = System.Convert.ToInt32(record[index]);
                } else if (column == penny_factor_column) {
                    if(record[index] != null) instance.PennyFactor = System.Convert.ToInt32(record[index]);
                } else if (column == ap_base_column) {
                    if(record[index] != null) instance.ApBase = System.Convert.ToInt32(record[index]);
                } else if (column == ap_factor_column) {
                    if(record[index] != null) instance.ApFactor = System.Convert.ToInt32(record[index]);
                } else if (column == gachap_rate_column) {
                    if(record[index] != null) instance.GachapRate = System.Convert.ToInt32(record[index]);
                } else if (column == penny_rate_column) {
                    if(record[index] != null) instance.PennyRate = System.Convert.ToInt32(record[index]);
                } else if (column == ap_rate_column) {
                    if(record[index] != null) instance.ApRate = System.Convert.ToInt32(record[index]);
                } else if (column == flavor_text_column) {
                    // nullであることが正常のカラムは分岐でチェックを行う
                    if(record[index] != null) instance.FlavorText = System.Convert.ToString(record[index]);
                }
            }

            return instance;
        });
    }


    // OVERRIDE METHODS

	public override bool Equals(object obj) {
		// base is object here, so this first test is reference equality. Otherwise the two match
		// only when their runtime types are identical, not merely assignable, and their Ids are
		// equal.
		if (base.Equals (obj)) return true;			
		return obj != null && obj.GetType() == base.GetType() && ((Slime)obj).Id == this.Id;
	}
	
	public override int GetHashCode() {
		// An int hashes to itself, so a Slime with Id 3 hashes to three times the type's hash, and
		// every Slime with Id 0 hashes to 0. Equal objects share both type and Id, so they always
		// share this hash.
		return base.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString() {
		// The {0}–{23} placeholders line up with the 24 arguments passed to F in declaration
		// order; adding a property means extending both lists together.
		return "[Slime: Id={0}, Label={1}, ExpBase={2}, ExpFactor={3}, InitialPointCost={4}, PointCostBase={5}, PointCostFactor={6}, InitialPennyCost={7}, PennyCostBase={8}, PennyCostFactor={9}, SlimeGroupId={10}, MaxLevel={11}, WeightBase={12}, WeightFactor={13}, GachapBase={14}, GachapFactor={15}, PennyBase={16}, PennyFactor={17}, ApBase={18}, ApFactor={19}, GachapRate={20}, PennyRate={21}, ApRate={22}, FlavorText={23}]".F(Id,Label,ExpBase,ExpFactor,InitialPointCost,PointCostBase,PointCostFactor,InitialPennyCost,PennyCostBase,PennyCostFactor,SlimeGroupId,MaxLevel,WeightBase,WeightFactor,GachapBase,GachapFactor,PennyBase,PennyFactor,ApBase,ApFactor,GachapRate,PennyRate,ApRate,FlavorText);
	}
}
