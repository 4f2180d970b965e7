/*
 * Base class for the powerup page's tabs. It holds the tab's select type, its page and the chosen
 * base unit, builds Hashtable parameters for card-selection pages and for PowerupEffectPage, and
 * shows or hides the tab. baseUserUnit keeps the unit as it was before an operation. After the
 * server call, the effect builders find the unit again by Id through NewUserCard or NewUserBeast
 * and compare the two for level, status, skill, heart, evolution-step and medal differences. Card
 * builders cast baseUserUnit to UserCard and beast builders cast it to UserBeast, so calling one
 * on the other kind throws InvalidCastException.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class CardBaseTabCtrl : MonoBehaviour
{
	public enum SELECT_TYPE {
		None,
		Powerup,
		PowerupFeed,
		Evol,
		Burst,
		Inherit,
		InheritFeed,
		BeastPowerup,
		BeastPowerupFeed,
		Unknown
	}

	/// <summary>
	/// Every effect builder stores its PowerupEffectPage.Param in the returned Hashtable under this
	/// key.
	/// </summary>
	protected const string EFFECT_PARAM_KEY = "Param";
	[SerializeField] GameObject cardSelectedLayout;
	public GameObject tabContents;
	public UIDragScrollView dragScrollView;
	public GameObject selectCardCtrlPrefab;
	protected SELECT_TYPE selectType;
	/// <summary>
	/// Set by subclasses; the before values used by all comparisons are read from this object.
	/// </summary>
	protected IUserUnit baseUserUnit;
	protected PowerupPage powerupPage;

	public abstract void OnClickSelectBase();

	/// <summary>
	/// Subclasses that take a base unit assign it themselves, as BurstTabCtrl does before calling
	/// this.
	/// </summary>
	public virtual void Init(SELECT_TYPE selectType, PowerupPage powerupPage) {
		this.selectType = selectType;
		this.powerupPage = powerupPage;
	}

	protected Hashtable CreateBaseParam()
	{
		// Any subclass not matched below keeps the Powerup state.
		PowerupPage.POWERUP_CARD_TAB_STATE tabState =
			PowerupPage.POWERUP_CARD_TAB_STATE.Powerup;

		// Checks run in order and the first match wins, so BeastPowerupTabCtrl is tested ahead of
		// PowerupTabCtrl.
		if (this is BeastPowerupTabCtrl) {
			tabState = PowerupPage.POWERUP_CARD_TAB_STATE.BeastPowerup;
		}
		else if (this is PowerupTabCtrl) {
			tabState = PowerupPage.POWERUP_CARD_TAB_STATE.Powerup;
		}
		else if (this is EvolTabCtrl) {
			tabState = PowerupPage.POWERUP_CARD_TAB_STATE.Evol;
		}
		else if (this is BurstTabCtrl) {
			tabState = PowerupPage.POWERUP_CARD_TAB_STATE.Burst;
		}
		else if (this is InheritTabCtrl) {
			tabState = PowerupPage.POWERUP_CARD_TAB_STATE.Inherit;
		}

		Hashtable param = new Hashtable();
		param.Add("tabState", tabState);
		return param;
	}

	protected Hashtable CreateCardSelectParam(SELECT_TYPE selectType) {
		Hashtable param = CreateBaseParam();
		param.Add("selectType", selectType);
		// name is this component's GameObject name, stored under beforePage.
		param.Add("beforePage", name);
		return param;
	}

	/// <summary>
	/// Disables the drag script along with hiding the contents.
	/// </summary>
	public void SetTabActive(bool isActive) {
		tabContents.SetActive(isActive);
		dragScrollView.enabled = isActive;
	}

	protected Hashtable CreatePowerupByCardEffectParam(List<IUserUnit> feedCards, List<UserCardSkill> oldUserCardSkills, int beforeMedalAmount, bool isBigSuccess)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitPowerupByCard(
			NewUserCard,
			feedCards.Select(a => ((UserCard)a).Card).ToList(),
			isBigSuccess,
			LevelUpCount(),
			baseUserUnit.ExpSliderValue,
			BeforeStatus(),
			AfterStatus(),
			SkillUps(oldUserCardSkills),
			MedalCount(beforeMedalAmount)
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreatePowerupByItemEffectParam(Item item, bool isBigSuccess)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitPowerupByItem(
			NewUserCard,
			item,
			isBigSuccess,
			LevelUpCount(),
			baseUserUnit.ExpSliderValue,
			BeforeStatus(),
			AfterStatus()
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreateSkillupEffectParam(List<UserCardSkill> oldUserCardSkills, Item item)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitSkillup(
			NewUserCard,
			item,
			SkillUps(oldUserCardSkills)
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreateInheritEffectParam(Item item, Skill skill)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitInherit(
			NewUserCard,
			item,
			skill
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreateEvolEffectParam(List<UserCardSkill> oldUserCardSkills, List<UserCard> feedCards, int beforeMedalAmount)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitEvol(
			NewUserCard,
			((UserCard)baseUserUnit).Card,
			NewUserCard.Card,
			feedCards.Select(a => a.Card).ToList(),
			LevelUpCount(),
			baseUserUnit.ExpSliderValue,
			BeforeStatus(), 
			AfterStatus(), 
			SkillUps(oldUserCardSkills),
			MedalCount(beforeMedalAmount)
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreateBurstCardEffectParam(int maxLevelBefore)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitBurstCard(
			NewUserCard,
			maxLevelBefore,
			baseUserUnit.ExpSliderValue
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreateBeastupByBeastEffectParam(UserBeastHeart oldUserBeastHeart, List<IUserUnit> feedBeasts, bool isBigSuccess, int beforeMedalAmount)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitDragonByDragon(
			NewUserBeast,
			((UserBeast)baseUserUnit).Beast,
			NewUserBeast.Beast,
			feedBeasts.Select(a => ((UserBeast)a).Beast).ToList(),
			isBigSuccess,
			BeastEvolCount(),
			((UserBeast)baseUserUnit).EvolStepExpSliderValue,
			LevelUpCount(),
			baseUserUnit.ExpSliderValue,
			BeforeStatus(),
			AfterStatus(),
			Heartup(oldUserBeastHeart),
			MedalCount(beforeMedalAmount)
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreateBeastupByItemEffectParam(UserBeastHeart oldUserBeastHeart, Item item, bool isBigSuccess)
	{
		// The heart-up difference is only computed for skill-up items; otherwise null is passed.
		bool isSkillup = item.IsSkillup();
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitDragonByItem(
			NewUserBeast,
			((UserBeast)baseUserUnit).Beast,
			NewUserBeast.Beast,
			item,
			isBigSuccess,
			BeastEvolCount(),
			((UserBeast)baseUserUnit).EvolStepExpSliderValue,
			LevelUpCount(),
			baseUserUnit.ExpSliderValue,
			BeforeStatus(),
			AfterStatus(),
			isSkillup ? Heartup(oldUserBeastHeart) : null
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreateBeastHeartUpEffectParam(UserBeastHeart oldUserBeastHeart, Item item)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitDragonHeartUp(
			NewUserBeast,
			((UserBeast)baseUserUnit).Beast,
			item,
			Heartup(oldUserBeastHeart)
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	protected Hashtable CreateBurstBeastEffectParam(int maxLevelBefore)
	{
		Hashtable effectParam = new Hashtable();
		PowerupEffectPage.Param param = new PowerupEffectPage.Param();
		param.InitBurstDragon(
			NewUserBeast,
			maxLevelBefore,
			baseUserUnit.ExpSliderValue,
			((UserBeast)baseUserUnit).EvolStepExpSliderValue
		);

		effectParam.Add(EFFECT_PARAM_KEY, param);

		return effectParam;
	}

	/// <summary>
	/// Reads the stats from the pre-operation object; AfterStatus reads the same four values from
	/// the re-found record.
	/// </summary>
	PowerupStatus BeforeStatus()
	{
		PowerupStatus status = new PowerupStatus();
		status.AT = baseUserUnit.AssaultAtk;
		status.DF = baseUserUnit.AssaultDfn;
		status.MA = baseUserUnit.MagicAtk;
		status.MD = baseUserUnit.MagicDfn;
		return status;
	}

	PowerupStatus AfterStatus()
	{
		PowerupStatus status = new PowerupStatus();
		if (baseUserUnit.IsBeast)
		{
			UserBeast after = NewUserBeast;
			status.AT = after.AssaultAtk;
			status.DF = after.AssaultDfn;
			status.MA = after.MagicAtk;
			status.MD = after.MagicDfn;
		}
		else
		{
			UserCard after = NewUserCard;
			status.AT = after.AssaultAtk;
			status.DF = after.AssaultDfn;
			status.MA = after.MagicAtk;
			status.MD = after.MagicDfn;
		}
		return status;
	}

	/// <summary>
	/// One entry per skill of the new card, e.g. a skill at level 5 that was level 3 gives LevelUp
	/// 2, and a skill absent from the old list at level 1 gives 1.
	/// </summary>
	List<SkillUp> SkillUps(List<UserCardSkill> oldUserCardSkills)
	{
		List<SkillUp> skillUps = new List<SkillUp>();
		List<UserCardSkill> ucss = NewUserCard.UserCardSkills;
		foreach (UserCardSkill userCardSkill in ucss)
		{
			SkillUp skillUp = new SkillUp();
			skillUp.UserCardSkill = userCardSkill;
			int diff = userCardSkill.Level;
			if (oldUserCardSkills.Select(a => a.Skill).Contains(userCardSkill.Skill))
			{
				// The matching old entry is picked by comparing Skill references, and the first
				// match is used.
				UserCardSkill ucs = oldUserCardSkills.Where(a => (object)a.Skill == (object)userCardSkill.Skill).ToList()[0];
				diff -= ucs.Level;
			}
			skillUp.LevelUp = diff;

			skillUps.Add(skillUp);
		}

		return skillUps;
	}

	HeartUp Heartup(UserBeastHeart oldUserBeastHeart)
	{
		HeartUp hu = new HeartUp();
		hu.UserBeastHeart = NewUserBeast.UserBeastHeart;
		// E.g. heart level 4 after and 2 before gives LevelUp 2; oldUserBeastHeart must not be
		// null.
		hu.LevelUp = hu.UserBeastHeart.Level - oldUserBeastHeart.Level;

		return hu;
	}

	int LevelUpCount()
	{
		if (baseUserUnit.IsBeast)
		{
			return NewUserBeast.Level - baseUserUnit.Level;
		}
		// E.g. base at level 10 and refreshed card at 14 gives 4.
		return NewUserCard.Level - baseUserUnit.Level;
	}

	int MedalCount(int beforeMedalAmount)
	{
		// Owned medals now minus the count taken before the operation, e.g. 120 minus 100 gives
		// 20.
		return User.Me.Amount(Item.Types.Medal) - beforeMedalAmount;
	}

	int BeastEvolCount()
	{
		return NewUserBeast.EvolStep - ((UserBeast)baseUserUnit).EvolStep;
	}

	/// <summary>
	/// Looked up again by Id on every read instead of cached.
	/// </summary>
	UserCard NewUserCard {
		get {
			return UserCard.Find(((UserCard)baseUserUnit).Id);
		}
	}

	UserBeast NewUserBeast
	{
		get
		{
			return UserBeast.Find(((UserBeast)baseUserUnit).Id);
		}
	}
}
