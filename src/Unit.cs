/*
 * Presents Card and Beast rows together as one IUnit sequence, and lookups scan that combined
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Unit
{
	public const int EXTRA_UNIT_ID = 900000;

	public enum UnitStandViewScale
	{
		Small,
		Normal,
		Large,
		ExLarge
	}
		
	public static IEnumerable<IUnit> Models {
		get {
			return new ConcatModels<IUnit> (Card.Models, Beast.Models);
		}
	}

	public static IEnumerable<IUnit> Where (Func<IUnit, bool> func)
	{
		return Models.Where (func);
	}


	public static IUnit Find (int id)
	{
		// Scans linearly and returns the first unit with the given Id, or null when none matches.
		return Models.Where (a => a.Id == id).FirstOrDefault ();
	}
}
