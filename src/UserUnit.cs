/*
 * Joins UserCard and UserBeast models into one IUserUnit sequence, built anew on each read, which
 * Where filters.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UserUnit
{
	public static IEnumerable<IUserUnit> Models
	{
		get
		{
			return new ConcatModels<IUserUnit>(UserCard.Models, UserBeast.Models);
		}
	}

	public static IEnumerable<IUserUnit> Where(Func<IUserUnit, bool> func)
	{
		return Models.Where(func);
	}
}
