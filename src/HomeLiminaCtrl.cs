/*
 * Plays the level-up cutin and the speech messages on the home quest page. Every object is added
 * under HomeQuestPage.Root, so HomeQuestPage must be assigned before any of these run. The
 * homeStory field holds the current message object; LevelupLimina and PlayHomeStory destroy it
 * before creating a new one, so only one of theirs stays on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeLiminaCtrl : MonoBehaviour {

	private GameObject homeStory;

	private HomeQuestPage homeQuestPage;
	public HomeQuestPage HomeQuestPage {
		get {
			return homeQuestPage;
		}
		set {
			homeQuestPage = value;
		}
	}


	/// <summary>
	/// Waits the configured delay, adds the cutin at the configured height and plays the level-up
	/// sound, then destroys the cutin after the configured duration; a caller yielding on this
	/// waits for the whole sequence.
	/// </summary>
	public IEnumerator LevelupCutin() {
		//------- 登場演出まち
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.LEVELUP_CUTIN_DELEY);

		//------- レベルアップカットイン
		GameObject prefab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/Cutin/LevelUp2/LevelUp");
		Vector3 position = new Vector3(0, WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.LEVELUP_CUTIN_POSITION_Y, 0);
		GameObject cutin = WhCommon.AddChild(HomeQuestPage.Root, prefab, position);
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.LevelUp, 1f);
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.LEVELUP_CUTIN_DURATION);
	
		Destroy(cutin);
	}
	
	
	public IEnumerator LevelupLimina(Present levelupReward) {
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.LEVELUP_LIMINA_DELEY);

		if (homeStory != null) {
			Destroy(homeStory);
		}

		string message;
		// With a reward, the message names the item and its amount with unit; without one, it uses
		// the level alone.
		if(levelupReward != null){
			message = string.Format("Lv{0}達成おめでとう！\n10レベルUP達成報酬の\n{2}{3}が届いたよ♪", User.Me.Level, 3, levelupReward.ItemName, levelupReward.DispAmountWithUnit);
		}else{
			message = string.Format("Lv{0}になったね！\nふりわけPを{1}獲得したよ♪\nMPが回復したからドラゴン討伐に行こ♪", User.Me.Level, 3);
		}
		GameObject prefab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/HomeStory");
		homeStory = WhCommon.AddChild(HomeQuestPage.Root, prefab, prefab.transform.localPosition);
		homeStory.GetComponent<HomeStoryCtrl>().Play(message, 0f);
	}

	public IEnumerator ScoutRewardLimina(ScoutReward scoutReward) {
		yield return new WaitForSeconds(0.5f);

		// The count shown is the user's current scout point total.
		string message = string.Format("{0}人スカウト成功！\n{1}をGET♪\nこの調子でガンバロー♪", User.Me.UserScout.Point, scoutReward.Label);
		GameObject prefab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/HomeStory");
		homeStory = WhCommon.AddChild(HomeQuestPage.Root, prefab, prefab.transform.localPosition);
		homeStory.GetComponent<HomeStoryCtrl>().Play(message, 0f);
	}

	public void PlayHomeStory(string story, float delay = 0) {
		if (homeStory != null) {
			Destroy(homeStory);
		}
		GameObject prefab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/HomeStory");
		homeStory = WhCommon.AddChild(HomeQuestPage.Root, prefab, prefab.transform.localPosition);
		homeStory.GetComponent<HomeStoryCtrl>().Play(story, delay);
	}
}
