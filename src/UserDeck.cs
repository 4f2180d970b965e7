/*
 * Represents one user's deck: its card, beast, skill and heart slots, plus the queries the deck
 * screen needs. Instances come from the static Models store, which Creator fills by mapping hashed
 * column names onto the Id, UserId, No and Used properties. Each child collection returns an
 * assigned list if one is set. Otherwise it looks up its rows in the child model's store by this
 * deck's Id, and the setters point every child back at this deck through reflection. The logic
 * methods build on these collections to sum stats and costs, to list owned cards, beasts, skills
 * and hearts not yet in the deck, and to group skills by Skill for selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

using UnityEngine;

[Serializable]
public class UserDeck : IModel
{
	/// <summary>
	/// Holds an assigned User; while it is null the User getter searches User.Models by UserId on
	/// every read.
	/// </summary>
	private User _User;
	/// <summary>
	/// Key selector returning UserId, set once in the static constructor.
	/// </summary>
	public static Func<UserDeck, Int32?> _ByUserId;
	private List<UserDeckSkill> _UserDeckSkills;
	private List<UserDeckHeart> _UserDeckHearts;
	private List<UserDeckCard> _UserDeckCards;
	private List<UserDeckBeast> _UserDeckBeasts;
	/// <summary>
	/// Backing store for Models; Reload swaps it out as a whole.
	/// </summary>
	private static Models<UserDeck> _models;

	public UserDeck() {}
	/// <summary>
	/// Builds a starting store from a one-cell table holding the column name id, so Models is
	/// non-null before the first Reload.
	/// </summary>
	static UserDeck()
	{
		_ByUserId = (a) => a.UserId;
		_models = new Models<UserDeck>(
			new object[,]{
				{"id"}
			}, Creator());
	}

	#region 追加
	public List<UserDeckSkill> UserDeckSkillsByKind(Skill.KIND kind)
	{
		// Queries the global UserDeckSkill store directly rather than the UserDeckSkills property,
		// so a list assigned through the setter is not consulted here.
		return UserDeckSkill.Models.Where(a => a.UserDeckId == this.Id && a.Skill.KindEnum == kind).ToList();
	}

	/// <summary>
	/// 編成済みのカードを除いたカード
	/// </summary>
	/// <returns></returns>
	public List<UserCard> RemainUserCards()
	{
		// Excludes by EvolOrigin, not by instance: if the deck holds any card of an evolution
		// line, every owned card of that line is left out.
		return User.Me.UserCards.Where(a => !this.UserDeckCards.Select(userDeckCard => userDeckCard.UserCard.Card.EvolOrigin).Contains(a.Card.EvolOrigin)).ToList();
	}

	/// <summary>
	/// 編成で選択したカードに編成可能なカードを返す.
	/// </summary>
	/// <param name="selectedUserDeckCard"></param>
	/// <returns></returns>
	public List<UserCard> RemainUserCardsToReplace(UserDeckCard selectedUserDeckCard)
	{
		var userCards = RemainUserCards();
		// Adds back the selected slot's whole evolution line and then removes the selected card
		// itself, so the list offers other stages of the same line as replacements. Remove drops
		// only the first matching entry.
		userCards.AddRange(User.Me.UserCards.Where(a => selectedUserDeckCard.UserCard.Card.EvolOrigin == a.Card.EvolOrigin));
		userCards.Remove(selectedUserDeckCard.UserCard);
		return userCards;
	}

	/// <summary>
	/// 編成済みのカードを除いたカード
	/// </summary>
	/// <returns></returns>
	public List<UserBeast> RemainUserBeasts()
	{
		return User.Me.UserBeasts.Where(a => !this.UserDeckBeasts.Select(userDeckBeast => userDeckBeast.UserBeast.Beast.EvolOrigin).Contains(a.Beast.EvolOrigin)).ToList();
	}

	public List<UserBeast> RemainUserBeastsToReplace(UserDeckBeast selectedUserDeckCard)
	{
		// Same scheme as RemainUserCardsToReplace, applied to beasts by Beast.EvolOrigin.
		var userBeasts = RemainUserBeasts();
		userBeasts.AddRange(User.Me.UserBeasts.Where(a => selectedUserDeckCard.UserBeast.Beast.EvolOrigin == a.Beast.EvolOrigin));
		userBeasts.Remove(selectedUserDeckCard.UserBeast);
		return userBeasts;
	}

	/// <summary>
	/// 現在のユーザーが持っているカードのコスト上限 ー 追加されているコスト
	/// </summary>
	/// <returns></returns>
	public Int32	 RemainCardCost { get {
			// Goes negative when the deck exceeds the cap; for example, MaxDeckCost 50 with a card
			// cost sum of 42 gives 8.
			return User.Me.MaxDeckCost - this.CardCostSum();
		}}

	/// <summary>
	/// 現在のユーザーが持っているビーストのコスト上限 ー 追加されているコスト
	/// </summary>
	/// <returns></returns>
	public Int32	 RemainBeastCost { get {
			return User.Me.MaxDeckCostBeast - this.BeastCostSum();
		}}
	#endregion

	#region ロジック系

	/// <summary>
	/// 攻撃力と防御力の合計
	/// </summary>
	/// <returns></returns>
	public int AtkDfnSum()
	{
		// Each of the four terms already adds card and beast contributions together.
		return this.AssaultAtkSum() + this.AssaultDfnSum() + this.MagicAtkSum()+ this.MagicDfnSum();
	}

	/// <summary>
	/// 物理攻撃　
	/// </summary>
	/// <returns></returns>
	public int AssaultAtkSum()
	{
		return this.UserDeckCards.SumSafe(a => a.AssaultAtk) + this.UserDeckBeasts.SumSafe(a => a.AssaultAtk);
	}
		/// <summary>
		/// 物理防御
		/// </summary>
		/// <returns></returns>
	public int AssaultDfnSum()
	{
		return this.UserDeckCards.SumSafe(a => a.AssaultDfn) + this.UserDeckBeasts.SumSafe(a => a.AssaultDfn);
	}
			/// <summary>
			/// 魔法攻撃
			/// </summary>
			/// <returns></returns>
	public int MagicAtkSum()
	{
		return this.UserDeckCards.SumSafe(a => a.MagicAtk) + this.UserDeckBeasts.SumSafe(a => a.MagicAtk);
	}
				/// <summary>
				/// 魔法防御
				/// </summary>
				/// <returns></returns>
	public int MagicDfnSum()
	{
		return this.UserDeckCards.SumSafe(a => a.MagicDfn) + this.UserDeckBeasts.SumSafe(a => a.MagicDfn);
	}

	public int CardCostSum()
	{
		// Cost is read from the Card master through UserCard, not from the deck entry.
		return this.UserDeckCards.CompactBy(a => a.UserCard.Card).SumSafe(a => a.UserCard.Card.Cost);
	}

	public int BeastCostSum()
	{
		return this.UserDeckBeasts.CompactBy(a => a.UserBeast.Beast).SumSafe(a => a.UserBeast.Beast.Cost);
	}

	public int SkillCostSum()
	{
		return this.UserDeckSkills.CompactBy(a => a.Skill).SumSafe(a => a.Skill.Cost);
	}

	public int SkillCostSum(UserDeckSkill.LINE line)
	{
		List<Skill> skills = new List<Skill>();
		// Counts each distinct Skill on the given line once: two slots holding the same skill of
		// cost 3 add 3, not 6.
		foreach(var a in this.UserDeckSkills.Where(a => a.LineEnum == line)){
			if (!skills.Contains(a.Skill)){
				skills.Add(a.Skill);
			}
		}
		return skills.Select(a => a.Cost).Sum();
	}
	#endregion

	#region List,List2を考慮した抽出ロジック

	/// <summary>
	/// リーダーの編成カード情報.
	/// </summary>
	public UserDeckCard LeaderCard { get {
			// Returns null when no card entry is flagged Leader.
			return UserDeckCards.FirstOrDefault(x => x.Leader);
		}
	}

	/// <summary>
	/// リーダーの編成ビースト情報.
	/// </summary>
	public UserDeckBeast LeaderBeast { get {
			return UserDeckBeasts.FirstOrDefault(x => x.Leader);
		}
	}

	/// <summary>
	/// 保持しているスキルを返す
	/// </summary>
	/// <returns></returns>
	public Dictionary<Skill, List<UserCardSkill>> SelectedSkills(){
		//deckSelected
		var result = new Dictionary<Skill, List<UserCardSkill>>();

		//userCard
		var numSelectedSkills = this.UserDeckSkills.Select(a=>a.Skill).ToList();
		// Secret card skills are dropped. A skill ends up in the result only if it is both
		// selected in the deck and carried by some deck card, so a selected skill no card carries
		// is absent.
		var ucSkills = UserCards.SelectMany(a=>a.UserCardSkills).Where(x=> !x.IsSecret());
		var ucGroupBySkills = ucSkills.GroupBy(a=>a.Skill);
		foreach(var group in ucGroupBySkills){
			if (numSelectedSkills.Contains(group.Key)){
				// Add cannot collide because GroupBy yields each Skill key once.
				result.Add(group.Key, group.ToList());
			}
		}
		return result;
	}



		/// <summary>
		/// 保持しているスキルを、縦列に応じて返す
		/// </summary>
		/// <returns></returns>
	public Dictionary<Skill, List<UserCardSkill>> SelectedSkillsByLine(UserDeckSkill.LINE line){
		//deckSelected
		var result = new Dictionary<Skill, List<UserCardSkill>>();

		//userCard
		var numSelectedSkills = this.UserDeckSkills.Where(a => a.LineEnum == line).Select(a=>a.Skill).ToList();
		var ucSkills = UserCards.SelectMany(a=>a.UserCardSkills).Where(x=> !x.IsSecret());
		var ucGroupBySkills = ucSkills.GroupBy(a=>a.Skill);
		foreach(var group in ucGroupBySkills){
			if (numSelectedSkills.Contains(group.Key)){
				result.Add(group.Key, group.ToList());
			}
		}
		return result;
	}

	/// <summary>
	/// 保持しているハートを返す
	/// </summary>
	/// <returns></returns>
	public List<UserBeastHeart> SelectedUserBeastHearts()
	{
		// With no deck hearts the result is an empty list rather than null.
		if (this.UserDeckHearts != null){
			// Keeps the hearts of deck beasts whose HeartId appears among the deck's heart rows;
			// beasts without a heart are skipped by the null test.
			return UserBeasts.Select(a => a.UserBeastHeart).Where(a => a==null ? false : this.UserDeckHearts.Select(udh => udh.HeartId).Contains(a.HeartId)).ToList();
		}
		else {
			return new List<UserBeastHeart>();
		}
	}

	/// <summary>
	/// 取得ができるスキルを返す
	/// </summary>
	/// <returns></returns>
	public Dictionary<Skill, List<UserCardSkill>> SelectableSkills(){
		//deckSelected
		var deckSkill = this.SelectedSkills();

		var result = new Dictionary<Skill, List<UserCardSkill>>();

		//userCard
		var ucSkills = UserCards.SelectMany(a=>a.UserCardSkills).Where(a => !a.IsSecret() && a.Skill.MarkerEnum != Skill.MARKER.Inherit);
		var ucGroupBySkills = ucSkills.GroupBy(a=>a.Skill);
		foreach(var group in ucGroupBySkills){
			if (!deckSkill.Keys.Contains(group.Key)){
				result.Add(group.Key, group.ToList());
			}
		}
		return result;
	}

	/// <summary>
	/// 取得ができるスキルを、縦列に応じて返す
	/// </summary>
	/// <returns></returns>
	public Dictionary<Skill, List<UserCardSkill>> SelectableSkills(UserDeckSkill.LINE line){
		//deckSelected
		var deckSkill = this.SelectedSkillsByLine(line);

		var result = new Dictionary<Skill, List<UserCardSkill>>();

		//userCard
		var ucSkills = UserCards.SelectMany(a=>a.UserCardSkills).Where(a => !a.IsSecret() && a.Skill.MarkerEnum != Skill.MARKER.Inherit);
		var ucGroupBySkills = ucSkills.GroupBy(a=>a.Skill);
		foreach(var group in ucGroupBySkills){
			var skill = group.Key;
			if (!deckSkill.Keys.Contains(skill)){
				// Since && binds tighter than ||, this reads as (Front and IsFront) or (Back and
				// IsBack); any other LINE value selects nothing.
				if (line == UserDeckSkill.LINE.Front && skill.IsFront() || line == UserDeckSkill.LINE.Back && skill.IsBack()){
					result.Add(skill, group.ToList());
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 取得ができるハートを返す
	/// </summary>
	/// <returns></returns>
	public List<UserBeastHeart> SelectableHearts()
	{
		// Except uses UserBeastHeart equality to drop hearts already selected.
		return UserBeasts.Where(a => a.UserBeastHeart != null).Select(a => a.UserBeastHeart).Except(this.SelectedUserBeastHearts()).ToList();
	}
	#endregion

	#region Selectorタブ
	/// <summary>
	/// 未アサインのリストカードスキル.
	/// </summary>
	/// <param name="isBeast">ビーストかどうか.</param>
	/// <returns></returns>
	public Dictionary<Skill, List<UserCardSkill>> NotAsignCardSkills (bool isBeast)
	{
		var result = new Dictionary<Skill, List<UserCardSkill>> ();

		// The pool is owned cards outside the deck, through RemainUserCards, so cards of any
		// evolution line already in the deck contribute no skills.
		var ucSkills = this.RemainUserCards().SelectMany(a=>a.UserCardSkills).Where(a => !a.IsSecret());
		var ucGroupBySkills = ucSkills.GroupBy(a=>a.Skill);
		foreach(var group in ucGroupBySkills){
			result.Add(group.Key, group.ToList());
		}
		return result;
	}
		public Dictionary<Skill, List<UserCardSkill>> NotAsignCardSkills ()
		{
			var result = new Dictionary<Skill, List<UserCardSkill>> ();

			// Same grouping over the same pool as the overload above.
			var ucSkills = this.RemainUserCards().SelectMany(a=>a.UserCardSkills).Where(a => !a.IsSecret());
			var ucGroupBySkills = ucSkills.GroupBy(a=>a.Skill);
			foreach(var group in ucGroupBySkills){
				result.Add(group.Key, group.ToList());
			}
			return result;
		}

			/// <summary>
			/// ビーストリストの未アサインリストハート.
			/// </summary>
			/// <param name="isBeast">If set to <c>true</c> is beast.</param>
			public Dictionary<Heart, List<UserBeastHeart>> NotAsignCardHearts (bool isBeast)
			{
				var result = new Dictionary<Heart, List<UserBeastHeart>> ();

				// Hearts come from owned beasts outside the deck, grouped by Heart; beasts with no
				// heart are skipped.
				var ucSkills = this.RemainUserBeasts().Where(a => a.UserBeastHeart != null).Select(a => a.UserBeastHeart);
				var ucGroupBySkills = ucSkills.GroupBy(a => a.Heart);
				foreach(var group in ucGroupBySkills){
					result.Add(group.Key, group.ToList());
				}
				return result;
			}
				public Dictionary<Heart, List<UserBeastHeart>> NotAsignCardHearts ()
				{
					var result = new Dictionary<Heart, List<UserBeastHeart>> ();

					var ucSkills = this.RemainUserBeasts().Where(a => a.UserBeastHeart != null).Select(a => a.UserBeastHeart);
					var ucGroupBySkills = ucSkills.GroupBy(a => a.Heart);
					foreach(var group in ucGroupBySkills){
						result.Add(group.Key, group.ToList());
					}
					return result;
				}
	#endregion

	#region オーバーライド
	public override bool Equals(System.Object obj)
	{
		// Same reference is equal; otherwise the object must have the same runtime type and the
		// same Id.
		if (base.Equals(obj)) return true;

		return obj != null &&
			 obj.GetType().Equals(GetType()) &&
			 ((UserDeck) obj).Id.Equals(Id);
	}

	public override int GetHashCode()
	{
		// Built from only the type and Id, so objects that Equals treats as equal share a hash
		// code.
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override String ToString()
	{
		return String.Format("[UserDeck: Id={0}, UserId={1}, No={2}, Used={3}]", Id, UserId, No, Used);
	}
	#endregion
	public List<UserDeckSkill> UserDeckSkillsByLine(Int32 line)
	{
		// Compares the enum's underlying integer with the raw line number.
		return UserDeckSkills.Where(a => (Int32) a.LineEnum == line).ToList();
	}

	/// <summary>
	/// ボス戦のデッキの作成
	/// </summary>
	/// <returns>ボス戦のデッキ</returns>
	public List<UserCard> FindBossBattleUserCards()
	{
		// Sorts by TotalStrength, strongest first, and takes at most four: with 6 cards it returns
		// the top 4, with 3 cards it returns all 3.
		var userDeckCards = UserDeckCards.SortByDesc(a => a.UserCard.TotalStrength).Select(a => a.UserCard);
		int length = userDeckCards.ToList().Count >= 4 ? 4 : userDeckCards.ToList().Count;
		return userDeckCards.ToList().GetRange(0, length);
	}

	public Int32 Id { get; protected set; }
	public Int32? UserId { get; protected set; }
	public Int32 No { get; protected set; }
	public bool Used { get; protected set; }

	public User User {
		get {
			// Never cached from the lookup, so each read repeats the Find unless a User was
			// assigned.
			return _User ?? global::User.Models.Find(UserId);
		}
		protected set {
			_User = value;
		}
	}

	public List<UserDeckSkill> UserDeckSkills {
		get {
			// An assigned list wins; otherwise the rows are fetched from the UserDeckSkill store
			// by this deck's Id on each read.
			return _UserDeckSkills ?? UserDeckSkill.Models._Many(UserDeckSkill._ByUserDeckId, Id);
		}
		protected set {
			_UserDeckSkills = value;
			// Sets each child's UserDeck property to this deck through reflection. If the type has
			// no such property the back-link is skipped; if it does, value must not be null,
			// because it is iterated.
			var property = PropertyCache.GetProperty(typeof(UserDeckSkill), "UserDeck");
			if (property != null) {
				foreach (var item in value) {
					property.SetValue(item, this, null);
				}
			}
		}
	}

	public List<UserCard> UserCards {
		get {
			// Built fresh on every read from UserDeckCards, so edits to the returned list do not
			// affect the deck.
			return UserDeckCards.Select(a => a.UserCard).ToList();
		}
	}

	public List<UserBeast> UserBeasts {
		get {
			return UserDeckBeasts.Select(a => a.UserBeast).ToList();
		}
	}

	public List<UserDeckHeart> UserDeckHearts {
		get {
			// Same pattern as UserDeckSkills: an assigned list or a store lookup by Id.
			return _UserDeckHearts ?? UserDeckHeart.Models._Many(UserDeckHeart._ByUserDeckId, Id);
		}
		protected set {
			_UserDeckHearts = value;
			var property = PropertyCache.GetProperty(typeof(UserDeckHeart), "UserDeck");
			if (property != null) {
				foreach (var item in value) {
					property.SetValue(item, this, null);
				}
			}
		}
	}

	public List<UserDeckCard> UserDeckCards {
		get {
			// The main source for cost, stat and remaining-card queries; each read without an
			// assigned list queries the store again.
			return _UserDeckCards ?? UserDeckCard.Models._Many(UserDeckCard._ByUserDeckId, Id);
		}
		protected set {
			_UserDeckCards = value;
			var property = PropertyCache.GetProperty(typeof(UserDeckCard), "UserDeck");
			if (property != null) {
				foreach (var item in value) {
					property.SetValue(item, this, null);
				}
			}
		}
	}

	public List<UserDeckBeast> UserDeckBeasts {
		get {
			// Same assigned-or-lookup rule as the other child collections.
			return _UserDeckBeasts ?? UserDeckBeast.Models._Many(UserDeckBeast._ByUserDeckId, Id);
		}
		protected set {
			_UserDeckBeasts = value;
			var property = PropertyCache.GetProperty(typeof(UserDeckBeast), "UserDeck");
			if (property != null) {
				foreach (var item in value) {
					property.SetValue(item, this, null);
				}
			}
		}
	}

	public static IEnumerable<UserDeck> Where(Func<UserDeck, bool> func)
	{
		return Models.Where(func);
	}

	public static UserDeck Find(Int32? id)
	{
		// Looks the id up in whichever store Reload last installed.
		return Models.Find(id);
	}

	public static UserDeck First()
	{
		return Models.FirstOrDefault();
	}

	public static UserDeck Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<UserDeck> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		// Decks taken from the previous store stay alive, but Find, Where, First and Last see only
		// the new data.
		_models = new Models<UserDeck>(data, Creator());
	}

	public static Models<UserDeck>.Creator Creator()
	{
		// Columns are matched by string hash codes, so header names must be hashed the same way in
		// the same process. Unknown columns are ignored.
		int id = "id".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int no = "no".GetHashCode();
		int used = "used".GetHashCode();
		return new Models<UserDeck>.Creator((int[] columns, object[] record) => {
			var model = new UserDeck();
			for (int i = 0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == id) {
					// A null cell leaves the property at its default, for example UserId stays
					// null and Used stays false.
					if (record[i] != null) model.Id = Convert.ToInt32(record[i]);
				} else if (column == user_id) {
					if (record[i] != null) model.UserId = Convert.ToInt32(record[i]);
				} else if (column == no) {
					if (record[i] != null) model.No = Convert.ToInt32(record[i]);
				} else if (column == used) {
					if (record[i] != null) model.Used = Convert.ToBoolean(record[i]);
				}
			}
			return model;
		});
	}
}
