/*
 * Row model for a skill assigned to a user's deck, with usable and available counts and a target
 * line stored as a raw int. The line is read through LineEnum or through checks that compare the
 * raw value with LINE. SkillHolders searches the deck's cards for matching, non-secret skills and
 * ranks them, and MaxUserCardSkill takes the best one. Rows come from Creator via Models and
 * Reload, and equality is by type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserDeckSkill : IModel
{
	private Skill _Skill;
	public static Func<UserDeckSkill, int?> _BySkillId = a => a.SkillId;
	private UserDeck _UserDeck;
	public static Func<UserDeckSkill, int?> _ByUserDeckId = a => a.UserDeckId;

	#region Fields

	/// <summary>
	/// Targeting lines, whose numeric values match the raw Line values 0, 1 and 2.
	/// </summary>
	public enum LINE
	{
		All = 0,
		Front = 1,
		Back = 2
	}

	#endregion

	#region properties

	public int UsableNum
	{
	    get;
	    protected set;
	}

	public int AvailableNum
	{
	    get;
	    protected set;
	}

	public int Id
	{
	    get;
	    protected set;
	}

	public int UserId
	{
	    get;
	    protected set;
	}

	/// <summary>
	/// Nullable, unlike the int keys in the other rows: after a null cell it stays null, and
	/// UserDeck then looks up with a null id.
	/// </summary>
	public int? UserDeckId
	{
	    get;
	    protected set;
	}

	public int? SkillId
	{
	    get;
	    protected set;
	}

	/*
	 * 默认：0全局（all）1前排（front）2后排（back）
	 */
	protected int Line
	{
	    get;
	    set;
	}


	public LINE LineEnum
	{
	    get{
	        // Any raw value outside 0 to 2 falls back to LINE.All.
	        switch(Line)
	        {
	        case 0:
	            return LINE.All;
	        case 1:
	            return LINE.Front;
	        case 2:
	            return LINE.Back;
	
	        default:
	            return LINE.All;
	        }
	    }
	}



	public Skill Skill
	{
		get
		{
			return _Skill ?? global::Skill.Models.Find(SkillId);
		}
		protected set
		{
			_Skill = value;
		}
	}


	public UserDeck UserDeck
	{
		get
		{
			return _UserDeck ?? global::UserDeck.Models.Find(UserDeckId);
		}
		protected set
		{
			_UserDeck = value;
		}
	}

	#endregion

	/// <summary>
	/// 找出符合条件的魔法拥有者
	/// </summary>
	/// <returns></returns>
	public List<UserCardSkill> SkillHolders()
	{
		// Requires UserDeck to resolve. For each deck card, takes the first of its UserCardSkills
		// that has this SkillId and is not secret, and drops cards that have none, so each card
		// contributes at most one skill.
		List<UserCardSkill> models = UserDeck.UserDeckCards.Select(udc => udc.UserCard.UserCardSkills.Where(ucs => ucs.SkillId == this.SkillId && !ucs.IsSecret()).FirstOrDefault()).Where(ucs => ucs!=null).ToList();
		models.Sort((o1, o2) =>
				{
					// Orders by Level descending, then by the card's Rarity descending. For
					// example, a level-4 skill on rarity 3 comes before a level-4 skill on rarity
					// 1, and both come before any level-3 skill.
					int result = o2.Level.CompareTo(o1.Level);
					if(result == 0)
					    result = o2.UserCard.Card.Rarity.CompareTo(o1.UserCard.Card.Rarity);
					return result;
				}
		);
		return models;
	}
	
	/// <summary>
	/// Highest-ranked holder, or null when no card in the deck has a non-secret copy of this skill.
	/// </summary>
	public UserCardSkill MaxUserCardSkill()
	{
		//查找最佳的魔法师魔法
		return SkillHolders().FirstOrDefault();
	}

	/// <summary>
	/// 是否是前排攻击
	/// </summary>
	/// <returns></returns>
	public bool IsLineFront()
	{
		// Same test as IsFront.
		return Line == (int)LINE.Front;
	}
	
	/// <summary>
	/// 是否是后排攻击
	/// </summary>
	/// <returns></returns>
	public bool IsLineBack()
	{
		return Line == (int)LINE.Back;;
	}
	
	/// <summary>
	/// 是否是全场攻击
	/// </summary>
	/// <value><c>true</c> if this instance is all; otherwise, <c>false</c>.</value>
	public bool IsAll
	{
		get
		{
			// Strict comparison with 0, so an out-of-range Line such as 5 gives false here even
			// though LineEnum reports All.
			return Line == (int)LINE.All;
		}
		
	}
	
	/// <summary>
	/// 是否是前排
	/// </summary>
	/// <value><c>true</c> if this instance is front; otherwise, <c>false</c>.</value>
	public bool IsFront
	{
		get
		{
			return Line == (int)LINE.Front;
		}
		
	}
	
	/// <summary>
	/// 是否是后排
	/// </summary>
	/// <value><c>true</c> if this instance is back; otherwise, <c>false</c>.</value>
	public bool IsBack
	{
		get
		{
			return Line == (int)LINE.Back;
		}
		
	}

	/// <summary>
	/// 设置UsableNum
	/// </summary>
	public void SetUsableNum(int totalNum)
	{
		// Public way to overwrite UsableNum, since its setter is protected; the value is stored as
		// given, with no range check.
		UsableNum = totalNum;
	}

	#region search methods
	public static IEnumerable<UserDeckSkill> Where(Func<UserDeckSkill, bool> func)
	{
		return Models.Where(func);
	}

	public static UserDeckSkill Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserDeckSkill First()
	{
		return Models.FirstOrDefault();
	}

	public static UserDeckSkill Last()
	{
		return Models.LastOrDefault();
	}

	#endregion

	#region class methods

	private static Models<UserDeckSkill> _models =
		new Models<UserDeckSkill>(new object [,] {{"id"}}, Creator());

	/// <summary>
	/// Gets the models.
	/// </summary>
	/// <value>The models.</value>
	public static Models<UserDeckSkill> Models
	{
		get
		{
			return _models;
		}
	}

	/// <summary>
	/// Clear the models' keys and create the new models.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data)
	{
		_models = new Models<UserDeckSkill>(data, Creator());
	}

	/// <summary>
	/// Returns the creator method that creates new instance.
	/// </summary>
	/// <returns>The creator.</returns>
	public static Models<UserDeckSkill>.Creator Creator()
	{
		int usable_num = "usable_num".GetHashCode();
		int available_num = "available_num".GetHashCode();
		int id = "id".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int user_deck_id = "user_deck_id".GetHashCode();
		int skill_id = "skill_id".GetHashCode();
		// Keys for the seven columns; line fills the protected Line that LineEnum and the checks
		// read.
		int line = "line".GetHashCode();
		return (int[] columns, object[] record) => {
				UserDeckSkill model = new UserDeckSkill();
				for (int i = 0; i < columns.Length; i++) {
					int column = columns [i];
					if (column == usable_num) {
					  if(record[i] != null)  model.UsableNum = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == available_num) {
					  if(record[i] != null)  model.AvailableNum = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == id) {
					  if(record[i] != null)  model.Id = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_id) {
					  if(record[i] != null)  model.UserId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_deck_id) {
					  if(record[i] != null)  model.UserDeckId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == skill_id) {
					  // A null cell keeps SkillId null, so Skill is then looked up with a null id.
					  if(record[i] != null)  model.SkillId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == line) {
					  if(record[i] != null)  model.Line = Convert.ToInt32(record[i]);
					  continue;
					}
				}
				return model;
		};
	}
	#endregion

	#region override methods

	public override bool Equals(object obj)
	{
        if (base.Equals(obj))
            return true;
		// After the reference check, equal rows need the same exact type and Id; Line, the counts
		// and the keys are ignored.
		return (obj != null && (obj.GetType() == GetType()))
	        ? ((UserDeckSkill)obj).Id == Id
	        : false;
	}

	public override int GetHashCode()
	{
	    return this.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
        return string.Format ("[UserDeckSkill: UsableNum={0}, AvailableNum={1}, Id={2}, UserId={3}, UserDeckId={4}, SkillId={5}, Line={6}]", UsableNum, AvailableNum, Id, UserId, UserDeckId, SkillId, Line);
	}

	#endregion
}
