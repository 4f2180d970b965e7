/*
 * Exposes the UserCard columns as properties with protected setters, and derives status flags from
 * them and from the related Card and skills. A related Card, User, deck card list or skill list
 * comes from a private field when one was assigned. Otherwise it is looked up again in its own
 * Models on each read, keyed by CardId, UserId or Id. The static Where, Find, First and Last
 * methods read through the shared Models collection.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class UserCard : IModel, IUserUnit {
  //メソッド

#region Property
  public bool IsBeast {
    get { return false; }
  }

  public bool IsMaxLevel {
    // MaxLevel is Card.PreMaxLevel plus AddonLevel, e.g. 50 + 5 = 55, so a card at level 55 or
    // above counts as maxed.
    get { return Level >= MaxLevel; }
  }

  public bool IsEvolable {
    // Reads the step limits from the Card definition, not from this card's own EvolStep column.
    get { return Card.EvolStep < Card.MaxEvolStep; }
  }

  public bool IsMaxAllSkillLevel {
    get {
      // Secret skills and skills flagged IsNotLeanInherits are ignored; if every skill is filtered
      // out, All over the empty sequence still returns true.
      return 0 == UserCardSkills.Count || UserCardSkills.Where (a => !a.IsSecret() && !a.IsNotLeanInherits()).All (x => x.IsMaxLevel ());
    }
  }

  public IUnit Unit {
    get { return Card; }
  }

  public bool IsPowerup {
    // DeletedReason is nullable, so a null reason makes all four of these flags false.
    get { return DeletedReason == (int)UserCard.DELETED_REASON.Powerup; }
  }

  public bool IsEvol {
    get { return DeletedReason == (int)UserCard.DELETED_REASON.Evol; }
  }

  public bool IsSell {
    get { return DeletedReason == (int)UserCard.DELETED_REASON.Sell; }
  }

  public bool IsInherit {
    get { return DeletedReason == (int)UserCard.DELETED_REASON.Inherit; }
  }
#endregion

  public int Id {
    get; protected set;
  }

  public int Level {
    get; protected set;
  }

  public int AddonLevel {
    get; protected set;
  }

  public int Exp {
    get; protected set;
  }

  public int AssaultAtk {
    get; protected set;
  }

  public int AssaultDfn {
    get; protected set;
  }

  public int MagicAtk {
    get; protected set;
  }

  public int MagicDfn {
    get; protected set;
  }

  public int Rarity {
    get; protected set;
  }

  public int EvolStep {
    get; protected set;
  }

  public int PrevLevelExp {
    get; protected set;
  }

  public int NextLevelExp {
    get; protected set;
  }

  public int MaxLevelExp {
    get; protected set;
  }

  public int PowerupExp {
    get; protected set;
  }

  public int PowerupPenny {
    get; protected set;
  }

  public int EvolPenny {
    get; protected set;
  }

  public int InheritPenny {
    get; protected set;
  }

  public int BurstPenny {
    get; protected set;
  }
  
  public int BurstPotential {
    get; protected set;
  }

  public int SellPenny {
    get; protected set;
  }

  public int UserId {
    get; protected set;
  }

  public int CardId {
    get; protected set;
  }

  public bool HasBurstBonus {
    get; protected set;
  }

  public bool Deleted {
    get; protected set;
  }

  protected int? DeletedReason {
    get; set;
  }

  public UserCard.DELETED_REASON DeletedReasonEnum {
    get {
      // Null, or any value outside 1 to 4, returns default(DELETED_REASON), which is 0 and matches
      // no named member.
      switch (DeletedReason) {
      case 1:
        return UserCard.DELETED_REASON.Powerup;
      case 2:
        return UserCard.DELETED_REASON.Evol;
      case 3:
        return UserCard.DELETED_REASON.Sell;
      case 4:
        return UserCard.DELETED_REASON.Inherit;
      default:
        return default(UserCard.DELETED_REASON);
      }
    }
  }

  public Card Card {
    // Without an assigned _Card, each read repeats the lookup by CardId and stores nothing.
    get { return _Card ?? Card.Models.Find(CardId);}
    protected set { _Card = value; }
  }

  public User User {
    get { return _User ?? User.Models.Find(UserId);}
    protected set { _User = value; }
  }

  public List<UserDeckCard> UserDeckCards {
    get { return _UserDeckCards ?? UserDeckCard.Models._Many(UserDeckCard._ByUserCardId, Id); }
    protected set {
      _UserDeckCards = value;
      // Assigning a list also sets each child's UserCard property to this card through reflection;
      // when PropertyCache finds no such property, only the list is stored.
      PropertyInfo propUserCard = PropertyCache.GetProperty(typeof(UserDeckCard), "UserCard");
      if (null != propUserCard) {
        foreach (var childModel in value) {
          propUserCard.SetValue (childModel, this, null);
        }
      }
    }
  }

  public List<UserCardSkill> UserCardSkills {
    get { return _UserCardSkills ?? UserCardSkill.Models._Many(UserCardSkill._ByUserCardId, Id); }
    protected set {
      _UserCardSkills = value;
      // Same back-reference step as UserDeckCards, applied to the skill children.
      PropertyInfo propUserCard = PropertyCache.GetProperty(typeof(UserCardSkill), "UserCard");
      if (null != propUserCard) {
        foreach (var childModel in value) {
          propUserCard.SetValue (childModel, this, null);
        }
      }
    }
  }

  public static IEnumerable<UserCard> Where(System.Func<UserCard, bool> func) {
    return Models.Where (func);
  }

  public static UserCard Find(int? id) {
    return UserCard.Models.Find(id);
  }

  public static UserCard First() {
    return Models.FirstOrDefault();
  }

  public static UserCard Last() {
    return Models.LastOrDefault();
  }
}
