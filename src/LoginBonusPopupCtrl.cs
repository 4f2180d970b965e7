/*
 * Holds the login rewards taken from response data and shows them in a popup. The expected order
 * is CheckData, then SetLoginRewards, then ShowLoginBonusPopup, because showing ends by clearing a
 * list that must already be set; afterwards HasReward returns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusPopupCtrl : MonoBehaviour {
	public const string PARAM_KEY_USER_LOGIN_REWARDS = "user_login_rewards";

	private List<UserLoginReward> m_loginRewards;

	public bool CheckData(Data data){
		if(data == null){
			return false;
		}
		
		if(data[PARAM_KEY_USER_LOGIN_REWARDS] == null){
			return false;
		}
		
		if(data[PARAM_KEY_USER_LOGIN_REWARDS].As<List<UserLoginReward>>().Count == 0){
			return false;
		}
		
		return true;
	}

	public void SetLoginRewards(Data data){
		m_loginRewards = data[PARAM_KEY_USER_LOGIN_REWARDS].As<List<UserLoginReward>>();
	}

	public bool HasReward(){
		return (m_loginRewards != null && m_loginRewards.Count>0);
	}

	public Coroutine ShowLoginBonusPopup(){
		return StartCoroutine(ShowLoginBonusPopupImpl());
	}

	private IEnumerator ShowLoginBonusPopupImpl() {

		Hashtable param = new Hashtable();
		param["userLoginRewards"] = m_loginRewards;
		GameObject popup = WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/HomeQuest/LoginBonus/LoginBonus", param);

		// A destroyed Unity object compares equal to null, so this loop ends once the popup
		// closes.
		while(popup != null){
			yield return null;
		}

		m_loginRewards.Clear();
		m_loginRewards = null;
	}
}
