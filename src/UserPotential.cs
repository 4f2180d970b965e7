/*
 * Represents one user's progress on a potential as a Point total and works out which of the
 * potential's steps that total has reached. A step counts as gained once Point is at least the
 * step's Point, and the next step is the lowest-Point step not yet gained. User and Potential
 * return an assigned object when one is set, and otherwise look one up by id on every read.
 * Records live in a static Models collection that Creator fills from column-keyed rows and that
 * Reload replaces wholesale.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserPotential : IModel
{
	public int Id { get; protected set; }
	public int? UserId { get; protected set; }
	public int? PotentialId { get; protected set; }
	public int Point { get; protected set; }
	public bool Gained { get; protected set; }
	User _User;
	public static Func<UserPotential, int?> _ByUserId = (a) => a.UserId;
	public User User {
		get { return _User ?? User.Models.Find (UserId); }
		protected set { _User = value; }
	}

	Potential _Potential;
	public static Func<UserPotential, int?> _ByPotentialId = (a) => a.PotentialId;
	public Potential Potential {
		get { return _Potential ?? Potential.Models.Find (PotentialId); }
		protected set { _Potential = value; }
	}

	/// <summary>
	/// Filters the potential's steps through IsGainedStep and sorts them ascending by Point; with
	/// steps at 10, 20 and 30 and Point 20, the result is the 10 and 20 steps.
	/// </summary>
	public List<PotentialStep> GetGainedSteps ()
	{
		return Potential.PotentialSteps.Where (a => IsGainedStep (a)).ToList ().SortBy (a => a.Point);
	}

	public bool IsGainedStep (PotentialStep potentialStep)
	{
		return Point >= potentialStep.Point;
	}

	public PotentialStep GetNextStep ()
	{
		// Removes the gained steps by PotentialStep equality and takes the lowest remaining Point;
		// in the example above that is the 30 step, and the result is null once every step is
		// reached.
		var remainSteps = Potential.PotentialSteps.Except (GetGainedSteps ()).ToList ();
		return remainSteps.Count > 0 ? remainSteps.SortBy (a => a.Point).FirstOrDefault () : null;
	}

	public bool IsLevelMax ()
	{
		// True only when Point equals GetMaxPoint exactly.
		return Point == Potential.GetMaxPoint ();
	}

	public static IEnumerable<UserPotential> Where (Func<UserPotential, bool> func)
	{
		return Models.Where (func);
	}
	public static UserPotential Find (int? id)
	{
		return Models.Find (id);
	}
	public static UserPotential First ()
	{
		return Models.FirstOrDefault ();
	}
	public static UserPotential Last ()
	{
		return Models.LastOrDefault ();
	}
	static Models<UserPotential> _models = new Models<UserPotential>(new object[,]{{"id"}}, Creator());
	public static Models<UserPotential> Models {
		get { return _models; }
	}
	public static void Reload (object[,] data)
	{
		_models = new Models<UserPotential>(data, Creator());
	}
	public static Models<UserPotential>.Creator Creator ()
	{
		int id = "id".GetHashCode ();
		int user_id = "user_id".GetHashCode ();
		int potential_id = "potential_id".GetHashCode ();
		int point = "point".GetHashCode ();
		int gained = "gained".GetHashCode ();
		return new Models<UserPotential>.Creator ((int[] columns, object[] record) => {
			var val = new UserPotential ();
			for (var i = 0; i < columns.Length; i++) {
				var column = columns [i];
				if (column == id) {
					if (record [i] != null) {
						val.Id = Convert.ToInt32 (record [i]);
					}
				} else if (column == user_id) {
					if (record [i] != null) {
						val.UserId = Convert.ToInt32 (record [i]);
					}
				} else if (column == potential_id) {
					if (record [i] != null) {
						val.PotentialId = Convert.ToInt32 (record [i]);
					}
				} else if (column == point) {
					if (record [i] != null) {
						val.Point = Convert.ToInt32 (record [i]);
					}
				} else if (column == gained) {
					if (record [i] != null) {
						// Convert.ToBoolean treats a nonzero number as true and parses "True" or
						// "False" strings regardless of case.
						val.Gained = Convert.ToBoolean (record [i]);
					}
				}
			}
			return val;
		});
	}
	public override bool Equals (object obj)
	{
		if (base.Equals (obj)) {
			return true;
		}
				return (obj != null && (obj.GetType () == this.GetType ()))
		&& (((UserPotential)obj).Id == Id);
	}
		 
	public override int GetHashCode ()
	{
				return (this.GetType ().GetHashCode ()) 
			* (Id.GetHashCode ());
	}
	public override string ToString ()
	{
		return string.Format ("[UserPotential: Id={0}, UserId={1}, PotentialId={2}, Point={3}, Gained={4}]", Id, UserId, PotentialId, Point, Gained);
	}

}
