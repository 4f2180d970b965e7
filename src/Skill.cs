/*
 * Holds one skill record of loaded master data and a static table of all skills built from rows of
 * cells. Reload or the static constructor hands a Models<Skill> a Creator delegate. That delegate
 * matches each column key against precomputed name hashes and copies non-null cells into the raw
 * protected properties. Enum accessors and Is flags then read those raw integers, and the
 * effect-name helpers combine the effect type and ids into name strings. Related effect and
 * card-skill records are looked up on demand through the other model tables by id, unless a value
 * was assigned directly.
 */
using System;
using System.Collections.Generic;

using UniLinq;

using System.Reflection;


[Serializable]
public class Skill : IModel
{
    /// <summary>
    /// Key selectors that lift the int foreign-key columns to int? so they can serve as lookup keys
    /// on nullable ids.
    /// </summary>
    public static System.Func<Skill, System.Nullable<int>> _BySkillEffectId = (a) => a.SkillEffectId;
    public static System.Func<Skill, System.Nullable<int>> _BySkillSideEffect1Id = (a) => a.SkillSideEffect1Id;
    public static System.Func<Skill, System.Nullable<int>> _BySkillSideEffect2Id = (a) => a.SkillSideEffect2Id;

    /// <summary>
    /// Shared table read by every static query. Reload replaces it as a whole, and the static
    /// constructor seeds it so it is not null before the first Reload.
    /// </summary>
    private static Models<Skill> _models;

#region attributes
    /// <summary>
    /// Raw activate_switch_kind code. It stays 0 when the cell is null or absent, and 0 reads as
    /// Always.
    /// </summary>
    protected int ActivateSwitchKind { get; set; }
    public Skill.ACTIVATE_SWITCH_KIND ActivateSwitchKindEnum { 
    	get {
    		var i = ActivateSwitchKind;
			// Unlisted codes fall back to Always. A stored 5 yields Always here, while IsAlways,
			// which compares the raw value to 0, stays false.
			switch (i) {
			    case 0: return Skill.ACTIVATE_SWITCH_KIND.Always;
			    case 1: return Skill.ACTIVATE_SWITCH_KIND.ForLiveEnemy;
			    case 2: return Skill.ACTIVATE_SWITCH_KIND.ForStunEnemy;
			    case 11: return Skill.ACTIVATE_SWITCH_KIND.ForLiveAlly;
			    case 12: return Skill.ACTIVATE_SWITCH_KIND.ForStunAlly;
			    case 1000: return Skill.ACTIVATE_SWITCH_KIND.ForOneOfAllyOrEnemy;
			    case 1001: return Skill.ACTIVATE_SWITCH_KIND.StunAndForLiveEnemy;
			    case 102: return Skill.ACTIVATE_SWITCH_KIND.ForTwoEnemy;
    		}
    		return Skill.ACTIVATE_SWITCH_KIND.Always;
    	}
    }
    
    /// <summary>
    /// Set only through the Creator or a subclass. Equals and GetHashCode depend on it, and
    /// Get3DEffectId and Get2DEffectId fall back to it.
    /// </summary>
    public int Id { get; protected set; }
    
    public string Label { get; protected set; }
    
    public string Text { get; protected set; }
    
    public string Tag { get; protected set; }
    
    public string FlavorText { get; protected set; }
    
    /// <summary>
    /// Null when the kind cell is null or missing. Every kind flag is then false and DisplayKind
    /// gives Reactive.
    /// </summary>
    protected System.Nullable<int> Kind { get; set; }
    public Skill.KIND KindEnum { 
    	get {
    		var i = Kind;
    		// A null or unlisted Kind returns default(KIND), the zero value, which none of KIND's
    		// named members uses, so it equals none of them.
    		if (i == null) {return default(Skill.KIND);} else {
			    switch (i.Value) {
			    case 1: return Skill.KIND.Assault;
			    case 2: return Skill.KIND.Magic;
			    case 3: return Skill.KIND.Heal;
			    case 4: return Skill.KIND.Backup;
			    case 5: return Skill.KIND.Shoot;
			    case 6: return Skill.KIND.Yell;
			    case 10: return Skill.KIND.Reactive;
			    case 11: return Skill.KIND.FrontReactive;
			    case 12: return Skill.KIND.BackReactive;
			    case 100: return Skill.KIND.Heart;
			    case 200: return Skill.KIND.Limit;
			    }
    		}
    		return default(Skill.KIND);
    	}
    }
    
    protected System.Nullable<int> Marker { get; set; }
    public Skill.MARKER MarkerEnum { 
    	get {
    		var i = Marker;
    		// Null and unknown codes both map to NoMarker, yet IsNoMarker is true only for a
    		// stored 0. A null Marker therefore reads NoMarker here but false there.
    		if (i == null) {return Skill.MARKER.NoMarker;} else {
			    switch (i.Value) {
			    case 0: return Skill.MARKER.NoMarker;
			    case 1: return Skill.MARKER.Default;
			    case 2: return Skill.MARKER.Inherit;
			    }
    		}
    		return Skill.MARKER.NoMarker;
    	}
    }
    
    /// <summary>
    /// Foreign key resolved on each read by the SkillEffect property. It is 0 when the column is
    /// absent.
    /// </summary>
    public int SkillEffectId { get; protected set; }
    
    public int SkillSideEffect1Id { get; protected set; }
    
    public int SkillSideEffect2Id { get; protected set; }
    
    public int Ap { get; protected set; }
    
    public int Cost { get; protected set; }
    
    public int AvailableNum { get; protected set; }
    
    public int MaxAvailableNum { get; protected set; }
    
    public int MaxLevel { get; protected set; }
    
    protected int EffectType { get; set; }
    public Skill.EFFECT_TYPE EffectTypeEnum { 
    	get {
    		var i = EffectType;
			// Unknown codes fall back to Effect2d here, but IsEffect2d and IsEffect3d both stay
			// false for them, so GetEffectId returns -1.
			switch (i) {
			    case 0: return Skill.EFFECT_TYPE.Effect2d;
			    case 1: return Skill.EFFECT_TYPE.Effect3d;
			    case 2: return Skill.EFFECT_TYPE.None;
    		}
    		return Skill.EFFECT_TYPE.Effect2d;
    	}
    }
    
    protected int FireStatus { get; set; }
    public Skill.FIRE_STATUS FireStatusEnum { 
    	get {
    		var i = FireStatus;
			// Unknown codes read as AliveStun here, while IsAliveStun, IsAlive and IsStun all stay
			// false.
			switch (i) {
			    case 0: return Skill.FIRE_STATUS.AliveStun;
			    case 1: return Skill.FIRE_STATUS.Alive;
			    case 2: return Skill.FIRE_STATUS.Stun;
    		}
    		return Skill.FIRE_STATUS.AliveStun;
    	}
    }
    
    /// <summary>
    /// Optional override ids. When null, Get3DEffectId and Get2DEffectId use the skill's own Id
    /// instead.
    /// </summary>
    public System.Nullable<int> Effect3dId { get; protected set; }
    
    public System.Nullable<int> Effect2dId { get; protected set; }
    
    public System.Nullable<int> IconId { get; protected set; }
    
    protected int ParticleKind { get; set; }
    public Skill.PARTICLE_KIND ParticleKindEnum { 
    	get {
    		var i = ParticleKind;
			switch (i) {
			    case 0: return Skill.PARTICLE_KIND.NoParticleKind;
			    case 1: return Skill.PARTICLE_KIND.AllTarget2d;
    		}
    		return Skill.PARTICLE_KIND.NoParticleKind;
    	}
    }
    
    public int Version { get; protected set; }
    
    public System.Nullable<int> SeId { get; protected set; }
    
    /// <summary>
    /// Null means always published; see IsPublishing.
    /// </summary>
    public System.Nullable<System.DateTime> PublishAt { get; protected set; }
    
    public bool AvailableToKing { get; protected set; }
    
    public bool ChangeToKing { get; protected set; }
    /// <summary>
    /// Holds a list assigned through the setter. While it is null, the getter queries the
    /// card-skill table anew on every read.
    /// </summary>
    private List<global::CardSkill> _CardSkills;
    public List<global::CardSkill> CardSkills { 
        get {
        	return _CardSkills ?? CardSkill.Models._Many(CardSkill._BySkillId, Id);
        }
        protected set { 
        	_CardSkills = value;
        	// Looks up the Skill property on CardSkill by name so each assigned card skill gets a
        	// back-reference to this instance. If the lookup yields null, the list is kept without
        	// back-references.
        	var relation = PropertyCache.GetProperty(typeof(CardSkill), "Skill");
        	if (relation == null) return;
            // A null value throws here when relation exists, after the field has already been set
            // to null.
            foreach (var d in value) {
            	relation.SetValue(d, this, null);
			}
        }
    }
    
    private global::SkillEffect _SkillEffect;
    /// <summary>Gets the skill effect.</summary>
    public global::SkillEffect SkillEffect {
    	// Without an assigned value, each read looks the effect up again by SkillEffectId, and the
    	// lookup result is not stored.
    	get { return _SkillEffect ?? global::SkillEffect.Models.Find(SkillEffectId); }
    	protected set { _SkillEffect = value; }
    }

    private global::SkillSideEffect _SkillSideEffect1;
    /// <summary>Gets the skill side effect1.</summary>
    public global::SkillSideEffect SkillSideEffect1 {
    	// Same lazy lookup as SkillEffect, keyed on SkillSideEffect1Id and repeated on every read.
    	get { return _SkillSideEffect1 ?? global::SkillSideEffect.Models.Find(SkillSideEffect1Id); }
    	protected set { _SkillSideEffect1 = value; }
    }
    
    private global::SkillSideEffect _SkillSideEffect2;
    /// <summary>Gets the skill side effect2.</summary>
    public global::SkillSideEffect SkillSideEffect2 {
    	// Same lazy lookup keyed on SkillSideEffect2Id.
    	get { return _SkillSideEffect2 ?? global::SkillSideEffect.Models.Find(SkillSideEffect2Id); }
    	protected set { _SkillSideEffect2 = value; }
    }
                    

#endregion

#region Relation

#endregion

#region Singleton Methods

	/// <param name='func'>Func.</param>
	public static IEnumerable<Skill> Where(System.Func<Skill, bool> func)
	{
	    // Filters lazily over the table that _models holds at the time of this call; a later
	    // Reload does not change the returned sequence's source.
	    return Models.Where(func);
	}
	
	/// <param name="id">Identifier.</param>
    public static Skill Find(int? id)
    {
		return Models.Find(id);
	}
	
	/// <summary>Gets the first.</summary>
	public static Skill First()
	{
	    // Null when the table is empty.
	    return Models.FirstOrDefault();
	}
	
	/// <summary>Gets the last.</summary>
	public static Skill Last()
	{
	    // Null when the table is empty.
	    return Models.LastOrDefault();
	}

    /// <summary>Gets the models.</summary>
    public static Models<Skill> Models
    {
        get { return _models; }
    }
    
    /// <summary>Reload the specified data.</summary>
    /// <param name='data'>Data.</param>
    public static void Reload(object[, ] data)
    {
        // A new Creator is built for every reload, so the column-name hashes are recomputed each
        // time.
        _models = new Models<Skill>(data, Creator());
    }

    /// <summary>
    /// Returns the row-to-Skill delegate shared by Reload and the static constructor.
    /// </summary>
    public static Models<Skill>.Creator Creator()
    {
        // Column names are reduced to their string hash codes once per Creator call, so each cell
        // dispatch compares integers rather than strings. The column keys given to the delegate
        // must be hashes of the same names from string.GetHashCode in this process, because that
        // hash is not guaranteed stable across runtimes.
        var activate_switch_kind = ("activate_switch_kind").GetHashCode();
        var id = ("id").GetHashCode();
        var label = ("label").GetHashCode();
        var text = ("text").GetHashCode();
        var tag = ("tag").GetHashCode();
        var flavor_text = ("flavor_text").GetHashCode();
        var kind = ("kind").GetHashCode();
        var marker = ("marker").GetHashCode();
        var skill_effect_id = ("skill_effect_id").GetHashCode();
        var skill_side_effect1_id = ("skill_side_effect1_id").GetHashCode();
        var skill_side_effect2_id = ("skill_side_effect2_id").GetHashCode();
        var ap = ("ap").GetHashCode();
        var cost = ("cost").GetHashCode();
        var available_num = ("available_num").GetHashCode();
        var max_available_num = ("max_available_num").GetHashCode();
        var max_level = ("max_level").GetHashCode();
        var effect_type = ("effect_type").GetHashCode();
        var fire_status = ("fire_status").GetHashCode();
        var effect_3d_id = ("effect_3d_id").GetHashCode();
        var effect_2d_id = ("effect_2d_id").GetHashCode();
        var icon_id = ("icon_id").GetHashCode();
        var particle_kind = ("particle_kind").GetHashCode();
        var version = ("version").GetHashCode();
        var se_id = ("se_id").GetHashCode();
        var publish_at = ("publish_at").GetHashCode();
        var available_to_king = ("available_to_king").GetHashCode();
        var change_to_king = ("change_to_king").GetHashCode();
        
        // Called once per record. columns holds the key for each cell position in record, and a
        // new Skill is filled column by column.
        return new Models<Skill>.Creator((columns, record) => {
            var i = new Skill();

            for(var j = 0; j < columns.Length; j++) {
            
                var column = columns[j];
                
                // Columns that match no known name are ignored. A repeated column overwrites the
                // earlier value, so the last one wins.
                if (column == activate_switch_kind) 
			    	{
			    		// Null cells are skipped, leaving the property at its default: 0 for ints,
			    		// null for nullable ints and PublishAt, and false for bools.
			    		// Convert.ToInt32 accepts numeric strings such as "3" and throws
			    		// FormatException on non-numeric text.
			    		if (record[j] != null) i.ActivateSwitchKind = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == id) 
			    	{
			    		if (record[j] != null) i.Id = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == label) 
			    	{
			    		if (record[j] != null) i.Label = Convert.ToString(record[j]);
			    	} 
			    else if (column == text) 
			    	{
			    		if (record[j] != null) i.Text = Convert.ToString(record[j]);
			    	} 
			    else if (column == tag) 
			    	{
			    		if (record[j] != null) i.Tag = Convert.ToString(record[j]);
			    	} 
			    else if (column == flavor_text) 
			    	{
			    		if (record[j] != null) i.FlavorText = Convert.ToString(record[j]);
			    	} 
			    else if (column == kind) 
			    	{
			    		// Only a non-null cell makes Kind non-null, so a missing kind column
			    		// leaves it null.
			    		if (record[j] != null) i.Kind = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == marker) 
			    	{
			    		if (record[j] != null) i.Marker = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == skill_effect_id) 
			    	{
			    		if (record[j] != null) i.SkillEffectId = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == skill_side_effect1_id) 
			    	{
			    		if (record[j] != null) i.SkillSideEffect1Id = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == skill_side_effect2_id) 
			    	{
			    		if (record[j] != null) i.SkillSideEffect2Id = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == ap) 
			    	{
			    		if (record[j] != null) i.Ap = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == cost) 
			    	{
			    		if (record[j] != null) i.Cost = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == available_num) 
			    	{
			    		if (record[j] != null) i.AvailableNum = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == max_available_num) 
			    	{
			    		if (record[j] != null) i.MaxAvailableNum = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == max_level) 
			    	{
			    		if (record[j] != null) i.MaxLevel = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == effect_type) 
			    	{
			    		if (record[j] != null) i.EffectType = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == fire_status) 
			    	{
			    		if (record[j] != null) i.FireStatus = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == effect_3d_id) 
			    	{
			    		if (record[j] != null) i.Effect3dId = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == effect_2d_id) 
			    	{
			    		if (record[j] != null) i.Effect2dId = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == icon_id) 
			    	{
			    		if (record[j] != null) i.IconId = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == particle_kind) 
			    	{
			    		if (record[j] != null) i.ParticleKind = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == version) 
			    	{
			    		if (record[j] != null) i.Version = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == se_id) 
			    	{
			    		if (record[j] != null) i.SeId = Convert.ToInt32(record[j]);
			    	} 
			    else if (column == publish_at) 
			    	{
			    		// Dates go through Data.ToDateTime rather than Convert.
			    		if (record[j] != null) i.PublishAt = Data.ToDateTime(record[j]);
			    	} 
			    else if (column == available_to_king) 
			    	{
			    		// Convert.ToBoolean maps non-zero numbers to true and accepts "True" or
			    		// "False" strings.
			    		if (record[j] != null) i.AvailableToKing = Convert.ToBoolean(record[j]);
			    	} 
			    else if (column == change_to_king) 
			    	{
			    		if (record[j] != null) i.ChangeToKing = Convert.ToBoolean(record[j]);
			    	} 
			    
            }
            return i;
        });
    }
    
#endregion
    
#region Enum
    /// <summary>
    /// Values mirror the raw activate_switch_kind codes. Adding a code needs both a member here and
    /// a case in ActivateSwitchKindEnum, otherwise the code reads as Always.
    /// </summary>
    public enum ACTIVATE_SWITCH_KIND
    {
        Always = 0,
        ForLiveEnemy = 1,
        ForStunEnemy = 2,
        ForLiveAlly = 11,
        ForStunAlly = 12,
        ForTwoEnemy = 102,
        ForOneOfAllyOrEnemy = 1000,
        StunAndForLiveEnemy = 1001,
    }


    /// <summary>
    /// Not stored in the data; DisplayKind derives it from Kind.
    /// </summary>
    public enum DISPLAY_KIND
    {
        Front = 0,
        Back = 1,
        Reactive = 2,
    }


    /// <summary>
    /// Mirrors the raw kind codes used by KindEnum and by the kind flags, which test the numbers
    /// directly.
    /// </summary>
    public enum KIND
    {
        Assault = 1,
        Magic = 2,
        Heal = 3,
        Backup = 4,
        Shoot = 5,
        Yell = 6,
        Reactive = 10,
        FrontReactive = 11,
        BackReactive = 12,
        Heart = 100,
        Limit = 200,
    }


    public enum MARKER
    {
        NoMarker = 0,
        Default = 1,
        Inherit = 2,
    }


    public enum EFFECT_TYPE
    {
        Effect2d = 0,
        Effect3d = 1,
        None = 2,
    }


    public enum FIRE_STATUS
    {
        AliveStun = 0,
        Alive = 1,
        Stun = 2,
    }


    public enum PARTICLE_KIND
    {
        NoParticleKind = 0,
        AllTarget2d = 1,
    }


    
#endregion
	
#region Constructor

    public Skill() { }
    
    /// <summary>
    /// Seeds the table from a one-cell table through the same Creator, so static queries work
    /// before any Reload.
    /// </summary>
    static Skill()
    {
		_models = new Models<Skill>(new object[,]
		{
			{"id"}
		}, Creator());
    }
#endregion
	
#region Methods

	/// <param name="userSkillDictionaries">User skill dictionaries.</param>
	public static List<Skill> skillsInDictionary(List<UserSkillDictionary> userSkillDictionaries)
	{
	    // SkillId.Value throws InvalidOperationException if any entry has a null SkillId.
	    var skillIds = userSkillDictionaries.Select(a => a.SkillId.Value).ToList();
	    // Filters the table rather than the input, so duplicate entries yield one skill each and
	    // ids with no skill are dropped. Each Contains scans the id list, so cost grows with table
	    // size times list length. The list is then ordered through SortBy on Id.
	    return Models.Where(a => skillIds.Contains(a.Id)).ToList().SortBy(a => a.Id);
	}
    
	/// <summary>Skillses the has icon.</summary>
    public static List<Skill> SkillsHasIcon
    {
        get
        {
            // Builds a new list on every read, keeping skills for which the icon table's Find
            // returns a record.
            return Models.Where(x => Icon.Models.Find(x.IconId) != null).ToList();
        }
    }

	/// <summary>Determines whether this instance is front.</summary>
	public bool IsFront()
	{
	    // Reactive (10) counts as both front and back, while FrontReactive and BackReactive count
	    // only on their own side. Heart, Limit and a null Kind are neither.
	    return this.IsAssault || this.IsMagic || this.IsHeal || this.IsReactive || this.IsFrontReactive;
	}

	/// <summary>Determines whether this instance is back.</summary>
	public bool IsBack()
	{
	    return this.IsBackup || this.IsShoot || this.IsYell || this.IsReactive || this.IsBackReactive;
	}

	/// <summary>Determines whether this instance is display front.</summary>
	public bool IsDisplayFront()
	{
	    return this.DisplayKind == Skill.DISPLAY_KIND.Front;
	}

	/// <summary>Determines whether this instance is display back.</summary>
	public bool IsDisplayBack()
	{
	    return this.DisplayKind == Skill.DISPLAY_KIND.Back;
	}

	/// <summary>Determines whether this instance is display reactive.</summary>
	public bool IsDisplayReactive()
	{
	    return this.DisplayKind == Skill.DISPLAY_KIND.Reactive;
	}


    /// <summary>
    /// メニューなどで表示する前列、後列、リアクティブの分類を返す
    /// </summary>
	public DISPLAY_KIND DisplayKind
	{
	    get
	    {
	        // Only kinds 1 to 6 map to Front or Back. Everything else falls to Reactive, including
	        // the reactive kinds, Heart (100), Limit (200) and a null Kind. So IsFront can be true
	        // while DisplayKind is Reactive, as for Kind 10 or 11.
	        if(this.IsAssault || this.IsMagic || this.IsHeal) {
	            return DISPLAY_KIND.Front;
	        } else if(this.IsBackup || this.IsShoot || this.IsYell) {
	            return DISPLAY_KIND.Back;
	        } else {
	            return DISPLAY_KIND.Reactive;
	        }
	    }
	}

  /// <summary>Gets the effect identifier.</summary>
  public int GetEffectId()
  {
    // 3D is checked first. EffectType 2 (None) or any unknown code yields -1.
    if (this.IsEffect3d) {
      return Get3DEffectId();
    } else if(this.IsEffect2d) {
      return Get2DEffectId();
    }

    return -1;
  }

  /// <summary>Gets the SE identifier.</summary>
  public int GetSEId()
  {
    // A set SeId wins. Otherwise the effect id is reused, which is -1 for skills with neither a 2D
    // nor a 3D effect.
    return this.SeId ?? GetEffectId();
  }

  /// <summary>Gets the effect identifier 3d.</summary>
  public int Get3DEffectId()
  {
	// Falls back to the skill's own Id: with Effect3dId null and Id 42, this gives 42.
	return this.Effect3dId ?? this.Id;
  }


  /// <summary>Gets the effect identifier 2d.</summary>
  public int Get2DEffectId()
  {
	return this.Effect2dId ?? this.Id;
  }

	public string GetSkillEffectNamePrefix()
	{
		// Any effect type other than 1 gets the 2D prefix, including None.
		return IsEffect3d ? "3D" : "2D";
	}

	public string GetSkillEffectName()
	{
		var prefix = GetSkillEffectNamePrefix();
		var skillEffectId = GetEffectId();
		// The id is zero-padded to five digits. A 3D skill with Id 42 and no override gives
		// 3D_00042, an id of 123456 prints in full, and the -1 of a None skill gives 2D_-00001.
		return string.Format("{0}_{1:00000}", prefix, skillEffectId);
	}
	
#endregion

#region Flags

	/// <summary>Gets a value indicating whether this instance is publishing.</summary>
	public bool IsPublishing
	{
	    get
	    {
	    	// Publication starts at PublishAt inclusive, compared against Times.Now. A null
	    	// PublishAt counts as published.
	    	return
	    		PublishAt == null ||
	    		Times.Now >= PublishAt.Value;
	    }
	}

	/// <summary>Gets a value indicating whether this instance is assault.</summary>
	public bool IsAssault
	{
	    // Each kind flag tests the raw code, so a null Kind makes all of them false.
	    get { return Kind.HasValue && Kind.Value == 1; }
	}

	/// <summary>Gets a value indicating whether this instance is magic.</summary>
	public bool IsMagic
	{
	    get { return Kind.HasValue && Kind.Value == 2; }
	}

	/// <summary>Gets a value indicating whether this instance is heal.</summary>
	public bool IsHeal
	{
	    get { return Kind.HasValue && Kind.Value == 3; }
	}

	/// <summary>Gets a value indicating whether this instance is backup.</summary>
	public bool IsBackup
	{
	    get { return Kind.HasValue && Kind.Value == 4; }
	}

	/// <summary>Gets a value indicating whether this instance is shoot.</summary>
	public bool IsShoot
	{
	    get { return Kind.HasValue && Kind.Value == 5; }
	}

	/// <summary>Gets a value indicating whether this instance is yell.</summary>
	public bool IsYell
	{
	    get { return Kind.HasValue && Kind.Value == 6; }
	}

	/// <summary>Gets a value indicating whether this instance is reactive.</summary>
	public bool IsReactive
	{
	    get { return Kind.HasValue && Kind.Value == 10; }
	}

	/// <summary>Gets a value indicating whether this instance is front reactive.</summary>
	public bool IsFrontReactive
	{
	    get { return Kind.HasValue && Kind.Value == 11; }
	}

	/// <summary>Gets a value indicating whether this instance is back reactive.</summary>
	public bool IsBackReactive
	{
	    get { return Kind.HasValue && Kind.Value == 12; }
	}	

	/// <summary>Gets a value indicating whether this instance is heart.</summary>
	public bool IsHeart
	{
	    get { return Kind.HasValue && Kind.Value == 100; }
	}		

	/// <summary>Gets a value indicating whether this instance is limit.</summary>
	public bool IsLimit
	{
	    get { return Kind.HasValue && Kind.Value == 200; }
	}		

	/// <summary>Gets a value indicating whether this instance is no marker.</summary>
	public bool IsNoMarker
	{
	    // Marker flags test the raw code, so a null Marker makes all three false.
	    get { return Marker.HasValue && Marker.Value == 0; }
	}

	/// <summary>Gets a value indicating whether this instance is default.</summary>
	public bool IsDefault
	{
	    get { return Marker.HasValue && Marker.Value == 1; }
	}

	/// <summary>Gets a value indicating whether this instance is inherit.</summary>
	public bool IsInherit
	{
	    get { return Marker.HasValue && Marker.Value == 2; }
	}

	/// <summary>Gets a value indicating whether this instance is always.</summary>
	public bool IsAlways
	{
	    // Activation flags compare the raw code, unlike ActivateSwitchKindEnum, so an unlisted
	    // code sets none of them.
	    get { return ActivateSwitchKind == 0; }
	}

	/// <summary>Gets a value indicating whether this instance is for live enemy.</summary>
	public bool IsForLiveEnemy
	{
	    get { return ActivateSwitchKind == 1; }
	}

	/// <summary>Gets a value indicating whether this instance is for stun enemy.</summary>
	public bool IsForStunEnemy
	{
	    get { return ActivateSwitchKind == 2; }
	}

	/// <summary>Gets a value indicating whether this instance is for live ally.</summary>
	public bool IsForLiveAlly
	{
	    get { return ActivateSwitchKind == 11; }
	}

	/// <summary>Gets a value indicating whether this instance is for stun ally.</summary>
	public bool IsForStunAlly
	{
	    get { return ActivateSwitchKind == 12; }
	}


	/// <summary>Gets a value indicating whether this instance is for two enemy.</summary>
	public bool IsForTwoEnemy
	{
	    get { return ActivateSwitchKind == 102; }
	}

	/// <summary>Gets a value indicating whether this instance is for ally / one enemy.</summary>
	public bool IsForOneOfAllyOrEnemy
	{
	    get { return ActivateSwitchKind == 1000; }
	}

	/// <summary>Gets a value indicating whether this instance is stunand for live enemy.</summary>
	public bool IsStunAndForLiveEnemy
	{
	    get { return ActivateSwitchKind == 1001; }
	}


	/// <summary>Gets a value indicating whether this instance is alive or stun.</summary>
	public bool IsAliveStun
	{
	    // Fire-status flags test the raw code; an unlisted code sets none of them.
	    get { return FireStatus == 0; }
	}

	/// <summary>Gets a value indicating whether this instance is alive.</summary>
	public bool IsAlive
	{
	    get { return FireStatus == 1; }
	}

	/// <summary>Gets a value indicating whether this instance is stun.</summary>
	public bool IsStun
	{
	    get { return FireStatus == 2; }
	}

	/// <summary>Gets a value indicating whether this instance is no particle kind.</summary>
	public bool IsNoParticleKind
	{
	    get { return ParticleKind == 0; }
	}

	/// <summary>Gets a value indicating whether this instance is all target2d.</summary>
	public bool IsAllTarget2d
	{
	    get { return ParticleKind == 1; }
	}

	/// <summary>Gets a value indicating whether this instance is effect2d.</summary>
	public bool IsEffect2d
	{
	    // Effect flags test the raw code and drive GetEffectId and GetSkillEffectNamePrefix.
	    get { return EffectType == 0; }
	}

	/// <summary>Gets a value indicating whether this instance is effect3d.</summary>
	public bool IsEffect3d
	{
	    get { return EffectType == 1; }
	}

	/// <summary>Gets a value indicating whether this instance is none.</summary>
	public bool IsNone
	{
	    get { return EffectType == 2; }
	}
	#endregion
	

#region ToString

    public override bool Equals(object obj)
    {
        // Reference equality short-circuits. Otherwise two skills are equal when they have the
        // exact same runtime type and share an Id, so a subclass instance never equals a plain
        // Skill.
        if(base.Equals(obj)) return true;
        return obj != null && obj.GetType() == this.GetType() ? ((Skill)obj).Id == Id : false;
    }

    public override int GetHashCode()
    {
        // Consistent with Equals, since the same type and Id give the same hash. An int hashes to
        // itself, so Id 0 yields 0 for every type.
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        // Prints the raw stored codes, such as Kind=3, rather than enum names. Null nullable
        // values print as empty text.
        return string.Format("[Skill: ActivateSwitchKind={0}, Id={1}, Label={2}, Text={3}, Tag={4}, FlavorText={5}, Kind={6}, Marker={7}, SkillEffectId={8}, SkillSideEffect1Id={9}, SkillSideEffect2Id={10}, Ap={11}, Cost={12}, AvailableNum={13}, MaxAvailableNum={14}, MaxLevel={15}, EffectType={16}, FireStatus={17}, Effect3dId={18}, Effect2dId={19}, IconId={20}, ParticleKind={21}, Version={22}, SeId={23}, PublishAt={24}, AvailableToKing={25}, ChangeToKing={26}]", ActivateSwitchKind, Id, Label, Text, Tag, FlavorText, Kind, Marker, SkillEffectId, SkillSideEffect1Id, SkillSideEffect2Id, Ap, Cost, AvailableNum, MaxAvailableNum, MaxLevel, EffectType, FireStatus, Effect3dId, Effect2dId, IconId, ParticleKind, Version, SeId, PublishAt, AvailableToKing, ChangeToKing);
    }
#endregion
    
}
