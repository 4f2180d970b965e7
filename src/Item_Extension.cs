/*
 * Adds lookups by the Types enum and name-based checks to Item. Each IsX method tests a prefix of
 * Name, and the burst helpers pull numbers out of Name. Prefixes overlap, so one item can pass
 * several checks.
 */
using System.Linq;

public partial class Item
{
	public static Item FindItem(Types types)
	{
		return Find((int)types);
	}

	public bool IsPowerup()
	{
		// Name must be set; a null Name throws NullReferenceException here and in every prefix
		// check below.
		return Name.StartsWith("powerup");
	}

	public bool IsBeastup()
	{
		return Name.StartsWith("beastup");
	}

	public bool IsSkillup()
	{
		return Name.StartsWith("skillup");
	}

	public bool IsSkillupFront()
	{
		return Name.StartsWith("skillup_front");
	}

	public bool IsSkillupBack()
	{
		return Name.StartsWith("skillup_back");
	}

	public bool IsSkillupReactive()
	{
		return Name.StartsWith("skillup_reactive");
	}

	public bool IsSkillupBeast()
	{
		return Name.StartsWith("skillup_beast");
	}

	public bool IsSkillupAll()
	{
		return Name.StartsWith("skillup_all");
	}

	public bool IsBurstCard()
	{
		return Name.StartsWith("burst_card");
	}

	public bool IsBurstBeast()
	{
		return Name.StartsWith("burst_beast");
	}

	public bool IsInherit()
	{
		return Name.StartsWith("inherit");
	}

	public bool IsCard()
	{
		return Name.StartsWith("card");
	}

	public bool IsBeast()
	{
		// Also true for names starting with "beastup"; for example "beastup_1" passes both
		// IsBeastup and IsBeast.
		return Name.StartsWith("beast");
	}

	public bool IsTicket()
	{
		return Name.StartsWith("ticket");
	}

	public bool IsGachap()
	{
		return Name.StartsWith("gachap");
	}

	public bool IsPotion()
	{
		return Name.StartsWith("potion");
	}

	public bool IsJewel()
	{
		return Name.StartsWith("jewel");
	}

	public bool IsPenny()
	{
		return Name.StartsWith("penny");
	}

	public bool IsResetPotential()
	{
		return Name.StartsWith("reset_potential");
	}

	public int BurstRarity()
	{
		// Takes the first "_r" followed by one digit. "burst_card_r5" gives 5, "x_r12" gives 1,
		// and a name with no match gives 0.
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"_r([0-9])");
		System.Text.RegularExpressions.Match match = regex.Match(Name);
		return match.Success ? System.Convert.ToInt32(match.Groups[1].Value) : 0;
	}

	public int BurstForBeastEvolOrigin()
	{
		string search = "_for#";
		// Everything after the first "_for#" is parsed, so "burst_beast_for#120" gives 120;
		// trailing non-digits make Convert.ToInt32 throw FormatException.
		if (Name.IndexOf(search) >= 0)
			return System.Convert.ToInt32(Name.Remove(0, Name.IndexOf(search) + search.Length));
		return 0;
	}

	public string GetBurstForBeastLabel()
	{
		// With no "_for#" marker, this looks up Beast id 0.
		var _beast = Beast.Find(BurstForBeastEvolOrigin());
		return _beast != (Beast)null ? _beast.Label : null;
	}

	public bool IsEvolup()
	{
		return Name.StartsWith("evolup");
	}

	public static Item TypesBy(Types type)
	{
		return Item.Models.Find((int)type);
	}

	public static Item Jewel { get { return TypesBy(Item.Types.Jewel); } }

	public static System.Collections.Generic.List<Item> ItemsHasIcon
	{
		get
		{
			// Builds a new list on each read, resolving Icon for every item.
			return Models.Where(x=>x.Icon != null).ToList();
		}
	}
}
