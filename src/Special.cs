/*
 * Holds special-move master data, one Special per row, in a static collection built from a
 * two-dimensional object table and replaced wholesale by Reload. Creator's delegate fills each new
 * instance by matching entries of its columns argument against hashes of the known column names
 * and converting non-null cells. Four numeric properties are nullable, so a null cell leaves them
 * null rather than 0, and callers can tell an absent value from zero. Equality and hashing go by
 * runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Special : IModel {
	public Special() {}

	private static Models<Special> _models =
		new Models<Special>(
			new object[,] { {  "id" } },
			Special.Creator());

	public int Id { get; protected set; }
	public string Name { get; protected set; }
	public string Label { get; protected set; }
	public string Text { get; protected set; }
	public string FlavorText { get; protected set; }
	/// <summary>
	/// Stays null when the record's cell is null or its column is absent.
	/// </summary>
	public int? MinimumDamage { get; protected set; }
	public float? AtkDfnSumFactor { get; protected set; }
	public int? CardId { get; protected set; }
	public int? SkillId { get; protected set; }

	// FIND METHODS

	public static IEnumerable<Special> Where(Func<Special,bool> func) {
		return Special.Models.Where(func);
	}
	
	public static Special Find(int? id) {
		return Special.Models.Find(id);
	}

	public static Special First() {
		return Special.Models.FirstOrDefault();
	}

	public static Special Last() {
		return Special.Models.LastOrDefault();
	}
	
	public static Models<Special> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data) {
		_models = new Models<Special>(data, Special.Creator());
	}

    /// <summary>
    /// Column names are hashed once per call and captured by the returned delegate, and unmatched
    /// columns are ignored.
    /// </summary>
    public static Models<Special>.Creator Creator() {
        int id_column = "id".GetHashCode();
		int name_column = "name".GetHashCode();
		int label_column = "label".GetHashCode();
		int text_column = "text".GetHashCode();
		int flavor_text_column = "flavor_text".GetHashCode();
		int minimum_damage_column = "minimum_damage".GetHashCode();
		int atk_dfn_sum_factor_column = "atk_dfn_sum_factor".GetHashCode();
		int card_id_column = "card_id".GetHashCode();
		int skill_id_column = "skill_id".GetHashCode();

        return new Models<Special>.Creator(delegate(int[] columns, object[] record) {
            Special instance = new Special();

            for (int index = 0; index < columns.Length; index++) {
                int column = columns[index];
                
                if (column == id_column) {
                    if(record[index] != null) instance.Id = System.Convert.ToInt32(record[index]);
                } else if (column == name_column) {
                    if(record[index] != null) instance.Name = System.Convert.ToString(record[index]);
                } else if (column == label_column) {
                    if(record[index] != null) instance.Label = System.Convert.ToString(record[index]);
                } else if (column == text_column) {
                    if(record[index] != null) instance.Text = System.Convert.ToString(record[index]);
                } else if (column == flavor_text_column) {
                    if(record[index] != null) instance.FlavorText = System.Convert.ToString(record[index]);
                } else if (column == minimum_damage_column) {
                    // The converted int is wrapped in the nullable on assignment; a non-numeric
                    // string throws FormatException.
                    if(record[index] != null) instance.MinimumDamage = System.Convert.ToInt32(record[index]);
                } else if (column == atk_dfn_sum_factor_column) {
                    // Convert.ToSingle turns a double cell into the nearest float.
                    if(record[index] != null) instance.AtkDfnSumFactor = System.Convert.ToSingle(record[index]);
                } else if (column == card_id_column) {
                    if(record[index] != null) instance.CardId = System.Convert.ToInt32(record[index]);
                } else if (column == skill_id_column) {
                    // nullであることが正常のカラムは分岐でチェックを行う
                    if(record[index] != null) instance.SkillId = System.Convert.ToInt32(record[index]);
                }
            }

            return instance;
        });
    }


    // OVERRIDE METHODS

	public override bool Equals(object obj) {
		if (base.Equals (obj)) return true;			
		// The first test is reference equality; otherwise equality needs the exact same runtime
		// type and the same Id.
		return obj != null && obj.GetType() == base.GetType() && ((Special)obj).Id == this.Id;
	}
	
	public override int GetHashCode() {
		// An int hashes to itself, so every Special with Id 0 hashes to 0 and any other to the
		// type hash times the Id.
		return base.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString() {
		// Nullable properties that are null are passed to F as null, in the same order as the
		// {0}–{8} placeholders.
		return "[Special: Id={0}, Name={1}, Label={2}, Text={3}, FlavorText={4}, MinimumDamage={5}, AtkDfnSumFactor={6}, CardId={7}, SkillId={8}]".F(Id,Name,Label,Text,FlavorText,MinimumDamage,AtkDfnSumFactor,CardId,SkillId);
	}
}
