/*
 * Adds game rules around a UserCard: experience and level figures, the cards and items that can be
 * fed to it for power-up, evolution and skill inheritance, and static queries over the current
 * user's cards. Most queries start from User.Me's cards or the global Models collection. They
 * filter through the related Card, UserCardSkill and deck data and are recomputed on every call.
 * Several of them compare cards through Except or Contains, which use the Id-based equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class UserCard : IModel, IUserUnit {
  public enum DELETED_REASON {
    Powerup = 1,
    Evol    = 2,
    Sell    = 3,
    Inherit = 4,
  }

  private Card _Card;
  public static Func<UserCard, int?> _ByCardId = a => a.CardId;
  private User _User;
  public static Func<UserCard, int?> _ByUserId = a => a.UserId;
  private List<UserDeckCard> _UserDeckCards;
  private List<UserCardSkill> _UserCardSkills;

  //メソッド
  public bool HasSkill {
    get { return UserCardSkills.Count > 0;}
  }

  public int Cost {
    get { return Card.Cost; }
  }
  
  // 同じユーザーの、指定されたモンスター
  public static List<UserCard> FindUserCardsByUserId(int? userId, Card.KIND kind) {
    // userId is nullable; comparing the int UserId with a null userId is always false, so a null
    // argument yields an empty list.
    return UserCard.Models.Where (a => a.UserId == userId && a.Card.KindEnum == kind).ToList ();
  }

  /// <summary>
  /// 能力値の合計
  /// </summary>
  public int TotalStrength {
    get { return AssaultAtk + AssaultDfn + MagicAtk + MagicDfn;}
  }

  // 進化できるモンスターたち
  public List<UserCard> EvolutionMaterials {
    get {
      // Scans the whole Models collection, not only the current user's cards, and includes this
      // card itself because it shares its own CardId.
      return UserCard.Models.Where (a => a.CardId == CardId).ToList();
    }
  }

  public int MaxLevel {
    get { return Card.PreMaxLevel + AddonLevel; }
  }

  // 次のレベルまでの必要EXP
  public int NeededExp {
    // Clamped at zero: NextLevelExp 300 with Exp 250 gives 50, and Exp 320 gives 0 rather than
    // -20.
    get { return Math.Max(NextLevelExp - Exp, 0);}
  }

  // レベルMAXまでの必要EXP
  public int NeededMaxExp {
    get { return Math.Max(MaxLevelExp - Exp, 0);}
  }

  public float ExpSliderValue {
    get {
      float expSliderValue;
      // Only exact equality with MaxLevel forces a full bar. Otherwise the value is progress
      // within the current level: Prev 100, Next 300 and Exp 150 give 50 / 200 = 0.25. Equal Prev
      // and Next make the float division give NaN or infinity rather than throwing.
      if (MaxLevel == Level) {
        expSliderValue = 1;
      } else {
        expSliderValue = ((float)(Exp - PrevLevelExp) / (float)(NextLevelExp - PrevLevelExp));
      }
      return expSliderValue;
    }
  }

  /// <summary>
  /// 合成かかる費用
  /// </summary>
  /// <returns>費用</returns>  
  public int CalcPowerupPenny(int feedCount) {
    // Cost grows linearly with the number of feeds, e.g. 3 feeds at PowerupPenny 100 cost 300.
    return feedCount * PowerupPenny;
  }

  /// <summary>
  /// 合成素材として選択可能なユーザカード
  /// </summary>
  /// <returns>合成素材として選択可能なユーザカード</returns>
  public List<UserCard> EvolFeeds() {
    // Candidates come from User.Me, share this card's EvolOrigin and can still evolve themselves.
    // a != this is a reference comparison, so only this very instance is excluded. The list is
    // then reordered with SortBy on Exp.
    List<UserCard> userCards = User.Me.UserCards.Where (a => a.Card.EvolOrigin == Card.EvolOrigin && a.Card.EvolStep < a.Card.MaxEvolStep && a != this).ToList();
    userCards.SortBy(a => a.Exp);
    return userCards;
  }

  /// <summary>
  /// 強化合成で選択可能なユーザカード
  /// </summary>
  /// <returns>強化合成で選択可能なユーザカード</returns>
  public List<UserCard> PowerupFeeds() {
    IEnumerable<UserCard> userCards = User.Me.UserCardsNotInDeck ().Where (x => x.Id != Id);
    if (IsEvolable) {
      // While this card can still evolve, cards sharing its EvolOrigin are left out; those are the
      // cards EvolFeeds offers.
      userCards = userCards.Where (x => this.Card.EvolOrigin != x.Card.EvolOrigin);
    }
    return userCards.ToList();
  }

  #region SLOT
  /// <summary>
  /// 表面スロットが全てMAX
  /// </summary>
  /// <returns>表面スロットが全てMAX</returns>
  public bool IsSetFrontSkillMax() {
    List<UserCardSkill> skills = UserCardSkills;
    // True when no front-displayed skill that is neither secret nor IsNotLeanInherits sits below
    // max level, which includes having no such skill at all; the back and reactive checks follow
    // the same rule.
    return skills.Where(a => a.Skill.IsDisplayFront() && !a.IsSecret() && !a.IsNotLeanInherits() && !a.IsMaxLevel()).Count() == 0;
  }

  /// <summary>
  /// 裏面スロットがが全てMAX
  /// </summary>
  /// <returns>裏面スロットが全てMAX</returns>
  public bool IsSetBackSkillMax() {
    List<UserCardSkill> skills = UserCardSkills;
    return skills.Where(a => a.Skill.IsDisplayBack() && !a.IsSecret() && !a.IsNotLeanInherits() && !a.IsMaxLevel()).Count() == 0;
  }

  /// <summary>
  /// 選択可能なリアクティブスキルが全てMAX
  /// </summary>
  /// <returns>選択可能なリアクティブスキルが全てMAX</returns>
  public bool IsSetReactiveSkillMax() {
    List<UserCardSkill> skills = UserCardSkills;
    return skills.Where(a => a.Skill.IsDisplayReactive() && !a.IsSecret() && !a.IsNotLeanInherits() && !a.IsMaxLevel()).Count() == 0;
  }

  /// <summary>
  /// 選択可能なフロントスキルが1つもない場合
  /// </summary>
  /// <returns>選択可能なフロントスキルが1つもない</returns>
  public bool IsNotSetFrontSkill() {
    List<UserCardSkill> skills = UserCardSkills;
    // True when no selectable front skill exists at any level; the back and reactive variants
    // differ only in the display check.
    return skills.Where(a => a.Skill.IsDisplayFront() && !a.IsSecret() && !a.IsNotLeanInherits()).Count() == 0;
  }

  /// <summary>
  /// 選択可能なバックスキルが1つもない場合
  /// </summary>
  /// <returns>選択可能なバックスキルが1つもない</returns>
  public bool IsNotSetBackSkill() {
    List<UserCardSkill> skills = UserCardSkills;
    return skills.Where(a => a.Skill.IsDisplayBack() && !a.IsSecret() && !a.IsNotLeanInherits()).Count() == 0;
  }

  /// <summary>
  /// 選択可能なリアクティブスキルが1つもない場合
  /// </summary>
  /// <returns>選択可能なリアクティブスキルが1つもない</returns>
  public bool IsNotSetReactiveSkill() {
    List<UserCardSkill> skills = UserCardSkills;
    return skills.Where(a => a.Skill.IsDisplayReactive() && !a.IsSecret() && !a.IsNotLeanInherits()).Count() == 0;
  }
  #endregion

  #region Subwindow
  public bool CanSkillup(Item item) {
    // Only skills below max that are neither secret nor IsNotLeanInherits count. An all-slot item
    // qualifies as soon as one such skill exists, and with no such skill every item returns false.
    foreach (var skill in UserCardSkills.Where(a => !a.IsMaxLevel() && !a.IsSecret() && !a.IsNotLeanInherits())) {
      if (item.IsSkillupFront() && skill.Skill.IsDisplayFront())         { return true; }
      if (item.IsSkillupBack() && skill.Skill.IsDisplayBack())           { return true; }
      if (item.IsSkillupReactive() && skill.Skill.IsDisplayReactive())   { return true; }
      if (item.IsSkillupAll())                                           { return true; }
    }
    return false;
  }

  public List<UserItem> powerupItems() {
    // Reads this card's owner through User, not User.Me, and keeps only stocked power-up items
    // ordered with SortBy on Item Id.
    return User.UserItems.Where (a => a.Item.IsPowerup() && a.Amount > 0).ToList().SortBy(a => a.Item.Id);
  }

  public List<UserItem> skillupItems() {
    return User.UserItems.Where (a => CanSkillup(a.Item) && a.Amount > 0).ToList().SortBy(a => a.Item.Id);
  }
  #endregion

  #region スキル継承に必要なやつ
  // 残りのスロットに表示させるスキル
  public bool CanSkillup(UserCard feedUserCard) {
    // Unlike the item overload, this one does not exclude secret base skills. Any base skill below
    // max whose DisplayKind matches a non-IsNotLeanInherits feed skill is enough.
    foreach (var skill in UserCardSkills.Where(a => !a.IsMaxLevel() && !a.IsNotLeanInherits())) {
      foreach (var feedSkill in feedUserCard.UserCardSkills.Where(a => !a.IsNotLeanInherits())) {
        if (feedSkill.Skill.DisplayKind == skill.Skill.DisplayKind) {
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// 継承できるスキル一覧
  /// </summary>
  /// <returns>スキルキーごとのリスト</returns>
  public List<UserCardSkill> InheritableSkillsByFeedUserCard(UserCard feedUserCard) {
    var skillList = new List<UserCardSkill>();
    List<int> hasSkillIds = UserCardSkills.Select(a => a.Skill.Id).ToList();

    foreach (var ucs in UserCardSkills) {
      // Runs once per inheritable base skill, so two inheritable base skills with the same
      // DisplayKind add the same feed skill twice.
      if (ucs.Skill.IsInherit) {
        // ベースとなるキャラクターが継承可能で、素材キャラクターに同じスロットのスキルがあって、
        // ベースとなるキャラが持っていないスキルなら、継承可能なリストに含める。
        
        // ただし、秘伝はフィルターで弾く
        skillList.AddRange(
          feedUserCard.UserCardSkills.Where(a => a.Skill.DisplayKind == ucs.Skill.DisplayKind && !hasSkillIds.Contains(a.SkillId) && !a.IsSecret()).ToList()
          );
      }
    }
    return skillList;
  }
  
    /// <summary>
    /// 継承に選択可能なユーザカード
    /// </summary>
    /// <returns>継承に選択可能なユーザカード</returns>
    public List<UserCard> InheritFeeds() {
        // Runs InheritableSkillsByFeedUserCard for every card outside the deck, reading both
        // cards' skill lists for each candidate.
        List<UserCard> userCards =
                User.Me.UserCardsNotInDeck()
                .Where(a => InheritableSkillsByFeedUserCard(a).Count > 0)
                .ToList();
        return userCards;
    }
#endregion

#region Class Method

  /// <summary>
  /// ユーザーカードを探す
  /// </summary>
  /// <param name="ids">ユーザーカードID</param>
  /// <returns>ユーザーカード一覧</returns>
  public static List<UserCard> FindByIds(List<int> ids) {
    return UserCard.Models.Where (a => ids.Contains(a.Id)).ToList();
  }

  /// <summary>
  /// 指定(ユーザーカード)が強化合成に選択可能なユーザカード
  /// </summary>
  /// <returns>強化合成に選択可能なユーザカード</returns>
  public static List<UserCard> PowerupableUserCards(List<UserCard> selectedFeedUserCards) {
    // Except compares cards with the Id-based Equals and GetHashCode, and it also drops duplicate
    // entries from the result.
    return User.Me.UserCards.ToList().Except(selectedFeedUserCards).ToList();
  }

  /// <summary>
  /// 合成できるユーザカード
  /// </summary>
  /// <returns>合成できるユーザカード</returns>
  public static List<UserCard> EvolableUserCards() {
    // Calls EvolFeeds for each card, so every check scans all of User.Me's cards again.
    return User.Me.UserCards.Where (a => a.EvolFeeds().Count > 0 && a.Card.EvolStep < a.Card.MaxEvolStep).ToList();
  }

  public static List<UserCard> BurstableUserCards() {
    return User.Me.UserCards.Where (a => a.BurstPotential > 0).ToList();
  }
  
  /// <summary>
  /// 継承できるユーザカード
  /// </summary>
  /// <returns>継承できるユーザカード</returns>
  public static List<UserCard> InheritableUserCards() {
    return User.Me.UserCards.Where(a => a.UserCardSkills.Exists (userCardSkill => userCardSkill.Skill.IsInherit)).ToList();
  }

  /// <summary>
  /// デッキ内の全ユーザカード
  /// </summary>
  /// <returns>デッキ内の全ユーザカード</returns>
  public static List<UserCard> AllUserCardInDeck() {
    // Contains on the deck cards' UserCard values uses the Id-based Equals, and the deck
    // projection is rebuilt for every user card tested.
    return User.Me.UserCards.Where (a => UserDeckCard.Models.Select (udc => udc.UserCard).Contains (a)).ToList();
  }
  
  /// <summary>
  /// 売却できるユーザカード
  /// </summary>
  /// <returns>売却できるユーザカード</returns>
  public static List<UserCard> SellableUserCards() {
    // Removes deck cards by Id, so a card is sellable exactly when no deck entry refers to it.
    return User.Me.UserCards.ExceptBy (AllUserCardInDeck(), x => x.Id).ToList(); // 全体からデッキを引く
  }

  /// <summary>
  /// 指定したユーザカードの中で能力値が最も高いモンスタ
  /// </summary>
  /// <returns>指定したユーザカードの中で能力値が最も高いモンスターたち</returns>
  public static List<UserCard> StrongestInEvolUserCards(List<UserCard> userCards) {
    List<UserCard> userCardsInMainDeck = User.Me.UserCardsInMainDeck ();
    List<UserCard> userCardsInDeck     = User.Me.UserCardsInDeck ();
    List<UserCard> inheritableUserCards = InheritableUserCards ();

    // Ranks cards in descending order by evolution step, then Exp, then inherited-skill count,
    // then main-deck membership, then any-deck membership. GroupBy keeps that order inside each
    // group, so First picks the top card for each EvolOrigin. Groups follow the order of their
    // first member, and the second Select argument is only the index.
    return
      userCards
      .OrderByDescending(x => x.Card.EvolStep)
        .ThenByDescending(x => x.Exp)
        .ThenByDescending (x => x.UserCardSkills.Count (ucs =>  ucs.Inherited))
        .ThenByDescending (x => userCardsInMainDeck.Exists (ucs => ucs.Id == x.Id) ? 1 : 0)
        .ThenByDescending (x => userCardsInDeck.Exists (ucs => ucs.Id == x.Id) ? 1 : 0)
      .GroupBy(x => x.Card.EvolOrigin)
      .Select((items, key) => items.First())
      .ToList();
  }
  #endregion
}
