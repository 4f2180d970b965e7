/*
 * Holds hint rows in a Models table and picks a random one for a screen. Creator builds the row
 * factory: it matches each column by the hash of its name against five known names. It skips null
 * cells and ignores unknown columns, so a missing cell leaves that property at its default. Reload
 * replaces the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 画面ごとのヒント (hints). page 列は PAGE の値.
/// </summary>
public class Hint : IModel
{
	public enum PAGE
	{
		CardBurst, CardEvol, CardInherit, CardPowerupFeed, CardPowerupItem, CardPowerupSkill, DeckBeast, DeckCard,
		DragonPowerupFeed, DragonPowerupItem, SkillBack, SkillDragon, SkillFront, Status,
	}

	private static Models<Hint> _models = new Models<Hint>(new object[,] { { "id" } }, Creator());
	public static Models<Hint> Models { get { return _models; } }
	public static void Reload(object[,] data) { _models = new Models<Hint>(data, Creator()); }

	/// <summary>そのページのヒントから一つ選ぶ. 無ければ null.</summary>
	public static Hint Sample(PAGE page)
	{
		var list = Models.Where(h => h.Page == (int)page).ToList();
		// Random.Range with int bounds excludes the maximum. Example: with 3 hints it returns 0, 1
		// or 2.
		return list.Count == 0 ? null : list[UnityEngine.Random.Range(0, list.Count)];
	}

	public int Id { get; protected set; }
	public int Page { get; protected set; }
	public string Text { get; protected set; }
	public int CharaNumber { get; protected set; }
	public int FukidashiNumber { get; protected set; }

	/// <summary>
	/// D2 pads to two digits, so CharaNumber 3 gives Texture/Hint/chara_03.
	/// </summary>
	public string MainTexture() { return string.Format("Texture/Hint/chara_{0:D2}", CharaNumber); }
	public string FukidashiTexture() { return string.Format("Texture/Hint/fukidashi_{0:D2}", FukidashiNumber); }

	public static Models<Hint>.Creator Creator()
	{
		int ID = "id".GetHashCode(), PAGE_COLUMN = "page".GetHashCode(), TEXT = "text".GetHashCode();
		int CHARA = "chara_number".GetHashCode(), FUKIDASHI = "fukidashi_number".GetHashCode();
		return (int[] columns, object[] record) => {
			var mdl = new Hint();
			for (int i = 0; i < columns.Length; i++) {
				if (record[i] == null) continue;
				if (columns[i] == ID) mdl.Id = Convert.ToInt32(record[i]);
				else if (columns[i] == PAGE_COLUMN) mdl.Page = Convert.ToInt32(record[i]);
				else if (columns[i] == TEXT) mdl.Text = Convert.ToString(record[i]);
				else if (columns[i] == CHARA) mdl.CharaNumber = Convert.ToInt32(record[i]);
				else if (columns[i] == FUKIDASHI) mdl.FukidashiNumber = Convert.ToInt32(record[i]);
			}
			return mdl;
		};
	}
}
