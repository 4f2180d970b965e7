/*
 * Plays the treasure-get sequence on the home page: a reward cutin, a mask, then one card per
 * reward in turn. The Show methods spawn the cutin after a configured delay and keep it in
 * m_rewardCutin. PlayGetTreasure later triggers the cutin's end animation and destroys it, so a
 * Show call must have created it by the time the rewards finish. The tutorial and guild-battle
 * entry points only convert their inputs into HomeRewardModel lists before running the shared
 * sequence.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class HomeTreasureCtrl : MonoBehaviour {

	[SerializeField]
	private GameObject HomePageRoot;

	[SerializeField]
	private GameObject treasureGetCutinPrefab;
	[SerializeField]
	private GameObject guildbattleRewardCutinPrefab;
	private GameObject m_rewardCutin;

	public void ShowBossBattleRewardCutin(){
		StartCoroutine(showRewardCutin(treasureGetCutinPrefab));
	}

	public void ShowGuildBattleRewardCutin(){
		StartCoroutine(showRewardCutin(guildbattleRewardCutinPrefab));
	}

	private IEnumerator showRewardCutin(GameObject prefab){
		yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.DELEY_TREASURE_GET);
		m_rewardCutin = WhCommon.AddChild(HomePageRoot, prefab, WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.POSITION_TREASURE_GET );
	}


	public IEnumerator PlayGetTreasureForTutorial() {
		// The tutorial shows a single beast, the one with TutorialManager.GET_BEAST_ID.
		Beast beast = Beast.Find(TutorialManager.GET_BEAST_ID);
		List<HomeRewardModel> rewardModels = new List<HomeRewardModel>();
		rewardModels.Add(new HomeRewardModel(beast));
		
		yield return StartCoroutine(PlayGetTreasure(rewardModels));
	}

	public IEnumerator PlayGetTreasureForGuildBattle(List<ItemAmount> rewards) {
		List<HomeRewardModel> rewardModels = rewards.ConvertAll<HomeRewardModel>(
			delegate(ItemAmount x){ return new HomeRewardModel(x); }
		);
		yield return StartCoroutine(PlayGetTreasure(rewardModels));
	}


	public IEnumerator PlayGetTreasure(List<HomeRewardModel> rewardModels) {
		HomeRewardModel beastReward = rewardModels.Find(delegate(HomeRewardModel x){
			return x.IsBeast();
		});
		// With two or more rewards, the first beast found moves to the front, so item, card, beast
		// becomes beast, item, card; the caller's list is reordered in place.
		if (beastReward != null && 2 <= rewardModels.Count) {
			rewardModels.Remove(beastReward);
			rewardModels.Insert(0, beastReward);
		}

		GameObject getItemGo = Resources.Load<GameObject>("Prefab/HomeQuest/TreasureGetItem");
		GameObject getMaskGo = Resources.Load<GameObject>( "Prefab/HomeQuest/TreasureGetMask" );
		GameObject getMask = WhCommon.AddChild(HomePageRoot, getMaskGo);
		
		// 宝の表示スタート
		foreach (HomeRewardModel reward in rewardModels) {
			GameObject getItem = WhCommon.AddChild(HomePageRoot, getItemGo );
			if (reward.IsItem()) {
				// Only items wait for their icon texture to download before the timing starts.
				// Card and beast thumbnails are set up at once, and a reward of none of these
				// kinds shows an empty card.
				yield return StartCoroutine(SetItem(getItem, reward.Item, reward.Amount, reward.Item.Unit));
			} else if (reward.IsCard()) {
				SetCard(getItem, reward.Card);
			} else if (reward.IsBeast()) {
				SetBeast(getItem, reward.Beast);
			}
			// Each reward stays for one second and then gets 0.25 s for its end animation, so
			// three rewards take about 3.75 s plus icon loading.
			yield return new WaitForSeconds(1);
			getItem.GetComponent<Animator>().Play("TreasureGetItem_end");
			yield return new WaitForSeconds(0.25f);
		}
		getMask.GetComponent<Animator>().Play("TreasureGetMask_end");
		m_rewardCutin.GetComponent<Animator>().SetTrigger("end");
		yield return new WaitForSeconds(1);
		
		Destroy(m_rewardCutin);
		// Two seconds pass after the last reward: one before the cutin is destroyed and one more
		// before anything yielding on this coroutine resumes.
		yield return new WaitForSeconds(1);
	}

	private IEnumerator SetItem(
		GameObject go, Item item, int amount, string unit
	) {
		UITexture texture = FindIconTexture(go);
		FindNameLabel(go).text = item.Label + " " + amount + unit;
		yield return StartCoroutine(
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
				item, ICON_PING_TYPE.Small, texture, -1, -1
			)
		);
	}

	private void SetBeast(GameObject go, Beast beast) {
		GameObject iconGO = FindIconGameObject(go);
		GameObject thumbPrefab = Resources.Load<GameObject>( "Prefab/Card/ThumbBeastCtrl" );
		GameObject thumb = NGUITools.AddChild(iconGO, thumbPrefab);
		FindNameLabel(go).text = beast.Label;
		thumb.GetComponent<ThumbBeastCtrl>().Init(
			beast, ThumbBeastCtrl.DECK_ICON.None
		);
	}

	private void SetCard(GameObject go, Card card) {
		GameObject iconGO = FindIconGameObject(go);
		GameObject thumbPrefab = Resources.Load<GameObject>( "Prefab/Card/ThumbCardCtrl" );
		GameObject thumb = NGUITools.AddChild(iconGO, thumbPrefab);
		FindNameLabel(go).text = card.Label;
		thumb.GetComponent<ThumbCardCtrl>().Init(
			card, ThumbCardCtrl.DISPLAY_TYPE.CardKind,
			ThumbCardCtrl.DECK_ICON.None
		);
	}

	/// <summary>
	/// These lookups expect the children Name/Label and ItemIcon in the item prefab; if those paths
	/// change, Find returns null and the following member access throws.
	/// </summary>
	private UILabel FindNameLabel(GameObject go) {
		return go.transform.Find("Name/Label").GetComponent<UILabel>();
	}
	private UITexture FindIconTexture(GameObject go) {
		return go.transform.Find("ItemIcon").GetComponent<UITexture>();
	}
	private GameObject FindIconGameObject(GameObject go) {
		return go.transform.Find("ItemIcon").gameObject;
	} 
	
}
