/*
 * Test harness that plays the powerup effect page using sample data taken from the loaded models.
 * The type buttons, success toggle, pickers and medal toggle each set one private field and
 * refresh their own indicator. When run is clicked, the coroutine builds a PowerupEffectPage.Param
 * for the chosen type from those fields, hides this harness, and hands the param to the page's
 * BeforeInit and then its Init. Start refreshes every indicator once so the UI matches the field
 * defaults before any input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PowerupEffectTest : MonoBehaviour
{
	
	
	
	public GameObject type_Card;
	public GameObject type_PowerupItem;
	public GameObject type_SkillupItem;
	public GameObject type_Inherit;
	public GameObject type_Evol;
	public GameObject type_DragonByDragon;
	public GameObject type_DragonByItem;
	public GameObject type_DragonHeartUp;
	public GameObject type_BurstCard;
	public GameObject type_BurstDragon;
	
	/// <summary>
	/// Starts at the enum's default value; Start calls updateType, which shows the marker for it.
	/// </summary>
	private POWERUP_TYPE powerupType;
	
	public UIWidget successFrame;
	public UIEventTrigger successTrigger_Normal;
	public UIEventTrigger successTrigger_Big;
	public GameObject success_Normal;
	public GameObject success_Big;
	
	/// <summary>
	/// MAX_FEED_COUNT and MAX_LEVELUP_COUNT set the number of picker entries; the skill-up picker
	/// uses MAX_SKILLUP_COUNT + 1 entries so that zero can be chosen.
	/// </summary>
	private const int MAX_FEED_COUNT = 8;
	private const int MAX_LEVELUP_COUNT = 20;
	private const int MAX_SKILLUP_COUNT = 5;
	
	/// <summary>
	/// Forced to false by toggleSuccess for every type that has no big-success option.
	/// </summary>
	private bool isBigSuccess;
	
	/// <summary>
	/// Starts at 1, the smallest value the feed picker can produce.
	/// </summary>
	private int feedCount = 1;
	private int levelupCount;
	private int skillupCount;
	private bool isMedalGet;
	private int dragonEvolCount;
	
	public UILabel feedCountLabel;
	public UILabel levelupCountLabel;
	public GameObject levelupCountColor;
	public UILabel skillupCountLabel;
	public GameObject skillupCountColor;
	public GameObject medalNoneColor;
	public GameObject medalGetColor;
	
	
	void Start()
	{
		updateType();
		updateSuccess();
		updateFeedCount();
		updateLevelupCount();
		updateSkillupCount();
		updateMedal();
	}
	
	public void OnClickRun()
	{
		StartCoroutine(run());
	}
	
	/************************************
	 * テストデータ
	 ***********************************/
	private UserCard getPowerupUserCard(){
		
		// Every getter below takes the first model of its kind, so each run repeats the same unit,
		// card, item or beast.
		return UserCard.Models.FirstOrDefaultSafe();
	}
	
	/// <summary>
	/// Adds the same first card feedCount times, e.g. 3 gives three references to a single card.
	/// </summary>
	private List<Card> getFeedCards(int feedCount){
		List<Card> cards = new List<Card>();
		
		for ( int i = 0; i < feedCount; i++ ) {
			cards.Add( Card.Models.FirstOrDefaultSafe() );
		}
		
		return cards;
	}
	
	private Item getItem(){
		return Item.Models.FirstOrDefaultSafe();
	}
	
	/// <summary>
	/// Each of the four stats is set to 1500 + 500 per level-up, e.g. 3 level-ups give 3000; run
	/// passes 0 as the before value and the chosen count as the after value.
	/// </summary>
	private PowerupStatus getPowerupStatus(int levelupCount){
		PowerupStatus statuses = new PowerupStatus();
		statuses.AT = 1500 + levelupCount * 500;
		statuses.DF = 1500 + levelupCount * 500;
		statuses.MA = 1500 + levelupCount * 500;
		statuses.MD = 1500 + levelupCount * 500;
		
		return statuses;
	}

	/// <summary>
	/// A count of 0 still yields three entries, each with LevelUp 0; any other count yields that
	/// many entries, each with LevelUp 99.
	/// </summary>
	private List<SkillUp> getSkillUps(int skillupCount){
		if ( skillupCount == 0 ) {
			List<SkillUp> skillUps = new List<SkillUp>();
			for ( int i = 0; i < 3; i++ ) {
				SkillUp skillUp = new SkillUp();
				skillUp.UserCardSkill = testGetSKill();
				skillUp.LevelUp = 0;
				skillUps.Add(skillUp);
			}
			
			return skillUps;
		}


		List<SkillUp> skillUps2 = new List<SkillUp>();
		for ( int i = 0; i < skillupCount; i++ ) {
			SkillUp skillUp = new SkillUp();
			skillUp.UserCardSkill = testGetSKill();
			skillUp.LevelUp = 99;
			skillUps2.Add(skillUp);
		}
		
		return skillUps2;
	}

	/// <summary>
	/// Counts consecutive failed lookups across the recursion in testGetSKill, and is reset to 0 on
	/// success.
	/// </summary>
	private int  testSearchCount = 0;

	private UserCardSkill testGetSKill(){
		
		testSearchCount++;
		
		Skill.KIND kind;
		// The roll is 0 to 99: six kinds get 10 values each and FrontReactive gets the remaining
		// 40, e.g. 35 falls in the Backup band.
		int randa = Random.Range(0, 100);
		if (randa < 10) {
			kind = Skill.KIND.Assault;
		}else if (randa < 20) {
			kind = Skill.KIND.Magic;
		}else if (randa < 30) {
			kind = Skill.KIND.Heal;
		}else if (randa < 40) {
			kind = Skill.KIND.Backup;
		}else if (randa < 50) {
			kind = Skill.KIND.Shoot;
		}else if (randa < 60) {
			kind = Skill.KIND.Yell;
		}else {
			kind = Skill.KIND.FrontReactive;
		}
		
		// Takes the first user skill of the rolled kind; if there is none, the method rerolls by
		// calling itself.
		UserCardSkill skill = UserCardSkill.Models.Where(a => a.Skill.KindEnum == kind).FirstOrDefaultSafe();
		if(skill != null){
			testSearchCount = 0;
			return skill;
		}
		
		// Once more than 100 lookups in a row have found nothing, it logs an error and returns
		// null instead of recursing again.
		if(testSearchCount  > 100){
			Debug.LogError("スキルがないよ！");
			return null;
		}
		
		return testGetSKill();
	}
	
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so a medal gain is 1 to 99.
	/// </summary>
	private int getMedalCount(bool isMedalGet){
		if ( isMedalGet ) {
			return Random.Range(1, 100);
		}

		return 0;
	}
	
	/// <summary>
	/// The level before a burst is taken as 10 below the current level, e.g. 50 becomes 40.
	/// </summary>
	private int getMaxLevelBefore(int currentLevel){
		return currentLevel - 10;
	}
	
	private Card getEvolBefore(){
		return Card.Models.FirstOrDefaultSafe();
	}
	
	/// <summary>
	/// Requires the first card to have at least one entry in EvolCards; the last entry is returned
	/// as the evolved card.
	/// </summary>
	private Card getEvolAfter(){
		Card card = Card.Models.FirstOrDefaultSafe();
		int count = card.EvolCards.Count;
		
		return card.EvolCards[count-1];
	}
	
	private UserBeast getPowerupUserBeast(){
		return UserBeast.Models.FirstOrDefaultSafe();
	}
	
	private Beast getBeastBefore(){
		return Beast.Models.FirstOrDefaultSafe();
	}
	
	/// <summary>
	/// Same as getEvolAfter, but for beasts: requires a non-empty EvolBeasts list and returns its
	/// last entry.
	/// </summary>
	private Beast getBeastAfter(){
		Beast beast = Beast.Models.FirstOrDefaultSafe();
		int count = beast.EvolBeasts.Count;
		
		return beast.EvolBeasts[count-1];
	}
	
	private List<Beast> getFeedBeasts(int feedCount){
		List<Beast> beasts = new List<Beast>();
		
		for ( int i = 0; i < feedCount; i++ ) {
			beasts.Add( Beast.Models.FirstOrDefaultSafe() );
		}
		
		return beasts;
	}
	
	/// <summary>
	/// Follows the same rule as getSkillUps but returns a single heart: LevelUp 0 for a count of 0,
	/// otherwise 99.
	/// </summary>
	private HeartUp getHeartUp(int skillupCount){
		if ( skillupCount == 0 ) {
			HeartUp heartUps = new HeartUp();
			heartUps.UserBeastHeart = UserBeastHeart.Models.FirstOrDefaultSafe();
			heartUps.LevelUp = 0;
			
			return heartUps;
		}
		
		
		HeartUp heartUp = new HeartUp();
		heartUp.UserBeastHeart = UserBeastHeart.Models.FirstOrDefaultSafe();
		heartUp.LevelUp = 99;
		
		return heartUp;
	}
	
	
	
	/************************************
	 * 報酬演出再生
	 ***********************************/
	
	private IEnumerator run(){
		// Looks the page up by its fixed path under UIRoot, so the scene must contain that
		// hierarchy; the page is activated before GetComponent is called on it.
		var page = GameObject.Find("UIRoot").transform.Find("UIMain2DCamera/RootPanel/PowerupEffectPage").gameObject;
		page.SetActive(true);
		
		PowerupEffectPage _PowerupEffectPage = page.GetComponent<PowerupEffectPage>();
		PowerupEffectPage.Param powerupParam = new PowerupEffectPage.Param();
		
		//****カード強化
		if (powerupType == POWERUP_TYPE.PowerupByCard) {
			// Only the card, item and dragon powerup branches pass isBigSuccess; the other types
			// ignore the success toggle.
			powerupParam.InitPowerupByCard(
				getPowerupUserCard(),
				getFeedCards(feedCount),
				isBigSuccess,
				levelupCount,
				0.1f,
				getPowerupStatus(0),
				getPowerupStatus(levelupCount),
				getSkillUps(skillupCount),
				getMedalCount(isMedalGet)
			);
		}
		//****カード強化アイテム
		else if (powerupType == POWERUP_TYPE.PowerupByItem){
			powerupParam.InitPowerupByItem(
				getPowerupUserCard(),
				getItem(),
				isBigSuccess,
				levelupCount,
				0.1f,
				getPowerupStatus(0),
				getPowerupStatus(levelupCount)
			);
		}
		//****スキル強化アイテム
		else if (powerupType == POWERUP_TYPE.SkillupItem){
			powerupParam.InitSkillup(
				getPowerupUserCard(),
				getItem(),
				getSkillUps(skillupCount)
			);
		}
		//****スキル継承
		else if (powerupType == POWERUP_TYPE.Inherit){
			powerupParam.InitInherit(
				getPowerupUserCard(),
				getItem(),
				testGetSKill().Skill
			);
		}
		//****進化
		else if (powerupType == POWERUP_TYPE.Evol){
			powerupParam.InitEvol(
				getPowerupUserCard(),
				getEvolBefore(),
				getEvolAfter(),
				getFeedCards(feedCount),
				levelupCount,
				0.1f,
				getPowerupStatus(0),
				getPowerupStatus(levelupCount),
				getSkillUps(skillupCount),
				getMedalCount(isMedalGet)
			);
		}
		//****覚醒
		else if (powerupType == POWERUP_TYPE.BurstCard){
			UserCard usercard = getPowerupUserCard();
			powerupParam.InitBurstCard(
				usercard,
				getMaxLevelBefore(usercard.Level),
				usercard.ExpSliderValue
			);
		}
		//****ドラゴン強化・元ドラゴン
		else if (powerupType == POWERUP_TYPE.DragonByDragon){
			// Dragon powerups always use an evolution count of 1, and heart-up uses 0; the value
			// is never taken from the UI.
			dragonEvolCount = 1;
			
			powerupParam.InitDragonByDragon(
				getPowerupUserBeast(),
				getBeastBefore(),
				getBeastAfter(),
				getFeedBeasts(feedCount),
				isBigSuccess,
				dragonEvolCount,
				0.1f,
				levelupCount,
				0.1f,
				getPowerupStatus(0),
				getPowerupStatus(levelupCount),
				getHeartUp(skillupCount),
				getMedalCount(isMedalGet)
			);
		}
		//****ドラゴン強化・ドラゴンアイテム
		else if (powerupType == POWERUP_TYPE.DragonByItem){
			dragonEvolCount = 1;
			
			powerupParam.InitDragonByItem(
				getPowerupUserBeast(),
				getBeastBefore(),
				getBeastAfter(),
				getItem(),
				isBigSuccess,
				dragonEvolCount,
				0.1f,
				levelupCount,
				0.1f,
				getPowerupStatus(0),
				getPowerupStatus(levelupCount),
				getHeartUp(skillupCount)
			);
		}
		//****ハート強化
		else if (powerupType == POWERUP_TYPE.DragonHeartUp){
			dragonEvolCount = 0;
			
			powerupParam.InitDragonHeartUp(
				getPowerupUserBeast(),
				getBeastBefore(),
				getItem(),
				getHeartUp(skillupCount)
			);
		}
		//****覚醒
		else if (powerupType == POWERUP_TYPE.BurstDragon){
			UserBeast userbeast = getPowerupUserBeast();
			powerupParam.InitBurstDragon(
				userbeast,
				getMaxLevelBefore(userbeast.Level),
				userbeast.ExpSliderValue,
				userbeast.EvolStepExpSliderValue
			);
		}
		
		// The effect page reads the param from this Hashtable under the "Param" key.
		Hashtable param = new Hashtable();
		param.Add("Param", powerupParam);
		
		// Hides the harness UI so the effect page is visible on its own.
		transform.Find("Root").gameObject.SetActive(false);
		// BeforeInit is awaited so that it finishes before Init starts; Init is only started and
		// is not awaited.
		yield return StartCoroutine(_PowerupEffectPage.BeforeInit(param));
		StartCoroutine(_PowerupEffectPage.Init(param));
	}
	
	
	
	/************************************
	 * テストパラメータ指定
	 ***********************************/
	public void OnClickType_Card(){
		powerupType = POWERUP_TYPE.PowerupByCard;
		updateType();
	}
	
	public void OnClickType_PowerupItem(){
		powerupType = POWERUP_TYPE.PowerupByItem;
		updateType();
	}
	
	public void OnClickType_SkillupItem(){
		powerupType = POWERUP_TYPE.SkillupItem;
		updateType();
	}
	
	public void OnClickType_Inherit(){
		powerupType = POWERUP_TYPE.Inherit;
		updateType();
	}
	
	public void OnClickType_Evol(){
		powerupType = POWERUP_TYPE.Evol;
		updateType();
	}
	
	public void OnClickType_BurstCard(){
		powerupType = POWERUP_TYPE.BurstCard;
		updateType();
	}
	
	public void OnClickType_DragonByDragon(){
		powerupType = POWERUP_TYPE.DragonByDragon;
		updateType();
	}
	
	public void OnClickType_DragonByItem(){
		powerupType = POWERUP_TYPE.DragonByItem;
		updateType();
	}
	
	public void OnClickType_DragonHeartUp(){
		powerupType = POWERUP_TYPE.DragonHeartUp;
		updateType();
	}
	
	public void OnClickType_BurstDragon(){
		powerupType = POWERUP_TYPE.BurstDragon;
		updateType();
	}
	
	/// <summary>
	/// Activates exactly one type marker, the one that matches powerupType, then updates whether
	/// the success option is available.
	/// </summary>
	private void updateType(){
		type_Card.SetActive(powerupType == POWERUP_TYPE.PowerupByCard);
		type_PowerupItem.SetActive(powerupType == POWERUP_TYPE.PowerupByItem);
		type_SkillupItem.SetActive(powerupType == POWERUP_TYPE.SkillupItem);
		type_Inherit.SetActive(powerupType == POWERUP_TYPE.Inherit);
		type_Evol.SetActive(powerupType == POWERUP_TYPE.Evol);
		type_BurstCard.SetActive(powerupType == POWERUP_TYPE.BurstCard);
		type_DragonByDragon.SetActive(powerupType == POWERUP_TYPE.DragonByDragon);
		type_DragonByItem.SetActive(powerupType == POWERUP_TYPE.DragonByItem);
		type_DragonHeartUp.SetActive(powerupType == POWERUP_TYPE.DragonHeartUp);
		type_BurstDragon.SetActive(powerupType == POWERUP_TYPE.BurstDragon);
		
		toggleSuccess();
	}
	
	
	/// <summary>
	/// Big success can be picked only for card, item, dragon-by-dragon and dragon-by-item powerups;
	/// for other types the frame is dimmed to alpha 0.3, both triggers are disabled and the choice
	/// is reset to normal.
	/// </summary>
	private void toggleSuccess(){
		
		//**カード強化とドラゴン強化の時は大成功ボタンあり
		if ((
			powerupType == POWERUP_TYPE.PowerupByCard ||
			powerupType == POWERUP_TYPE.PowerupByItem ||
			powerupType == POWERUP_TYPE.DragonByDragon ||
			powerupType == POWERUP_TYPE.DragonByItem)) {
			
			successFrame.alpha = 1.0f;
			successTrigger_Normal.enabled = true;
			successTrigger_Big.enabled = true;
		}
		else {
			successFrame.alpha = 0.3f;
			successTrigger_Normal.enabled = false;
			successTrigger_Big.enabled = false;
			isBigSuccess = false;
			updateSuccess();
		}
	}
	
	
	
	public void OnClickSuccess_Normal(){
		isBigSuccess = false;
		updateSuccess();
	}
	
	public void OnClickSuccess_Big(){
		isBigSuccess = true;
		updateSuccess();
	}
	
	/// <summary>
	/// Exactly one of the two success markers is active at any time.
	/// </summary>
	private void updateSuccess(){
		bool enable = true;
		
		success_Normal.SetActive(isBigSuccess != true);
		success_Big.SetActive(isBigSuccess == enable);
	}
	
	
	public void OnClickFeedCount(){
		// The picker entries are the labels "1" to "8"; the callback receives the index, so index
		// 2 sets feedCount to 3.
		string[] countList = new string[MAX_FEED_COUNT];
		for (int i = 0; i < countList.Length; i++) {
			countList[i] = (i+1).ToString();
		}

		new Picker().show(
			countList,
			delegate(long val) {
				Debug.Log("callback " + val);
				feedCount = (int)val + 1;
				updateFeedCount();
			}
		);
	}
	
	private void updateFeedCount(){
		feedCountLabel.text = feedCount.ToString() + "個";
	}

	public void OnClickLevelupCount(){

		// The entries are "0" to "19", so the chosen index is used directly as the level-up count.
		string[] countList = new string[MAX_LEVELUP_COUNT];
		for (int i = 0; i < countList.Length; i++) {
			countList[i] = i.ToString();
		}

		new Picker().show(
			countList,
			delegate(long val) {
				Debug.Log("callback " + val);
				levelupCount = (int)val;
				updateLevelupCount();
			}
		);
	}

	/// <summary>
	/// The highlight is shown only for a positive count, and the label is prefixed with "+", e.g.
	/// "+3".
	/// </summary>
	private void updateLevelupCount(){
		
		if (levelupCount > 0) {
			levelupCountColor.SetActive(true);
		}else {
			levelupCountColor.SetActive(false);
		}
		
		levelupCountLabel.text = "+" + levelupCount.ToString();
	}
	
	
	
	public void OnClickSkillupCount(){
		// Six entries, "0" to "5", so that a skill-up count of zero can be chosen.
		string[] countList = new string[MAX_SKILLUP_COUNT+1];
		for (int i = 0; i < countList.Length; i++) {
			countList[i] = i.ToString();
		}
		
		new Picker().show(
			countList,
			delegate(long val) {
				Debug.Log("callback " + val);
				skillupCount = (int)val;
				updateSkillupCount();
			}
		);
	}
	
	private void updateSkillupCount(){
		if ( skillupCount > 0 ) {
			skillupCountColor.SetActive(true);
		}
		else {
			skillupCountColor.SetActive(false);
		}
		
		skillupCountLabel.text = skillupCount.ToString() + "個";
	}
	
	public void OnClickMedal_None(){
		isMedalGet = false;
		updateMedal();
	}
	
	public void OnClickMedal_Get(){
		isMedalGet = true;
		updateMedal();
	}
	
	/// <summary>
	/// Exactly one of the two medal markers is active, in the same way as updateSuccess.
	/// </summary>
	private void updateMedal(){
		bool enable = true;
		
		medalNoneColor.SetActive(isMedalGet != true);
		medalGetColor.SetActive(isMedalGet == enable);
	}
}
