/*
 * Builds the id-to-label option tables that the search popups show in pickers and use to label the
 * current filter values. Each protected property creates its dictionary on first read, fills it
 * from a fixed list or from a model collection, and caches it in its field, so later reads in the
 * same popup return the same instance. Most tables start with a key 0 entry that serves as the
 * no-filter choice. The two search-order tables have no such entry. Subclasses read keys and
 * values by position, so insertion order is the order shown.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BaseSearchPopup : BasePopup {

    #region used Items params

    /// <summary>
    /// Each field stays null until its property is first read. Nothing here clears the fields, so
    /// each table is built once per popup instance.
    /// </summary>
    private Dictionary<int, string> _rookieItems;
    private Dictionary<int, string> _neededLevelItems;
    private Dictionary<int, string> _moodItems;
    private Dictionary<int, string> _neededUserCountItems;
    private Dictionary<int, string> _gradeItems;
    private Dictionary<int, string> _autoApprovalItems;
    private Dictionary<int, string> _userSearchOrderItems;
    private Dictionary<int, string> _guildSearchOrderItems;

    #endregion

    protected Dictionary<int, string> RookieItems
	{
		get
		{
			if(this._rookieItems == null)
			{
				this._rookieItems = new Dictionary<int, string>();
				this._rookieItems.Add(0, "指定無し");
				this._rookieItems.Add(1, "OK");
				this._rookieItems.Add(2, "NG");
			}
			return this._rookieItems;
		}
	}

	protected Dictionary<int, string> NeededLevelItems
	{
		get
		{
			if (this._neededLevelItems == null)
			{
				this._neededLevelItems = new Dictionary<int, string>();
				this._neededLevelItems.Add(0, "指定無し");

				// Model entries follow the key 0 entry in the order SortBy gives on Id. Add throws
				// if any model Id is 0 or repeated, because that key would already exist.
				var models = NeededLevel.Models.ToList().SortBy(x => x.Id);
				foreach(var model in models)
				{
					this._neededLevelItems.Add(model.Id, model.Label);
				}
			}

			return this._neededLevelItems;
		}
	}

        protected Dictionary<int, string> MoodItems
	{
		get
		{
			if (this._moodItems == null)
			{
				this._moodItems = new Dictionary<int, string>();
				this._moodItems.Add(0, "指定無し");
				
				var models = Mood.Models.ToList().SortBy(x => x.Id);
				foreach(var model in models)
				{
					this._moodItems.Add(model.Id, model.Label);
				}
			}
			
			return this._moodItems;
		}
	}

	protected Dictionary<int, string> NeededUserCountItems
	{
		get
		{
			if (this._neededUserCountItems == null)
			{
				this._neededUserCountItems = new Dictionary<int, string>();
				this._neededUserCountItems.Add(0, "指定無し");
				
				var models = NeededUsersCount.Models.ToList().SortBy(x => x.Id);
				foreach(var model in models)
				{
					this._neededUserCountItems.Add(model.Id, model.Label);
				}
			}
			
			return this._neededUserCountItems;
		}
	}

	protected Dictionary<int, string> GradeItems
	{
		get
		{
			if (this._gradeItems == null)
			{
				this._gradeItems = new Dictionary<int, string>();
				this._gradeItems.Add(0, "指定無し");
				
				// Only GuildGradeBorder entries marked Open contribute a grade, and each grade's
				// label gets the ギルドランク prefix.
				var grades = GuildGradeBorder.Where(a => a.Open).Select(a => a.Grade).ToList().SortBy(x => x.Id).ToList();
				foreach(var grade in grades)
				{
					this._gradeItems.Add(grade.Id, "ギルドランク" + grade.Label);
				}
			}
			
			return this._gradeItems;
		}
	}

	protected Dictionary<int, string> AutoApprovalItems
	{
		get
		{
			if (this._autoApprovalItems == null)
			{
				this._autoApprovalItems = new Dictionary<int, string>();
				this._autoApprovalItems.Add(0, "指定無し");
				this._autoApprovalItems.Add(1, "自動承認");
				this._autoApprovalItems.Add(2, "手動承認");
			}
			
			return this._autoApprovalItems;
		}
	}

	protected Dictionary<int, string> UserSearchOrderItems
	{
		get
		{
			if (this._userSearchOrderItems == null)
			{
				// No key 0 entry is added here, so a caller's default must be an Id that exists
				// among the UserSearchOrder models.
				this._userSearchOrderItems = new Dictionary<int, string>();

				var models = UserSearchOrder.Models.ToList().SortBy(x => x.Id);
				foreach(var model in models)
				{
					this._userSearchOrderItems.Add(model.Id, model.Label);
				}
			}
			
			return this._userSearchOrderItems;
		}
	}

	protected Dictionary<int, string> GuildSearchOrderItems
	{
		get
		{
			if (this._guildSearchOrderItems == null)
			{
				// There is no key 0 here either, so GuildSearchPopup's fallback order id of 1 must
				// be present among the GuildSearchOrder models.
				this._guildSearchOrderItems = new Dictionary<int, string>();
				var models = GuildSearchOrder.Models.ToList().SortBy(x => x.Id);
				foreach(var model in models)
				{
					this._guildSearchOrderItems.Add(model.Id, model.Label);
				}
			}
			
			return this._guildSearchOrderItems;
		}
	}

}
