/*
 * Push-notification settings page. Init hides the help button and lays out the table again; the
 * back button slides to the settings top page. The help and on/off handlers have empty bodies, so
 * clicking them does nothing.
 */
using UnityEngine;
using System.Collections;

public class SettingsPushPage : BasePage
{
	public GameObject PushHelpButton;

	public UITable table;

	public override IEnumerator Init(Hashtable param=null)
	{
		yield return StartCoroutine(base.Init(param));

		// Hidden before Reposition so that the table lays out its rows without the help button.
		PushHelpButton.SetActive(false);

		table.Reposition();
	}

	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update() {	    
	}

	public void OnClickPushHelp() {
	}

	public void OnClickSettingsTop()
	{
		PageManager.Instance.Go("Prefab/Page/SettingsTopPage", PageManager.ANIME.SlideLeft, null, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnClickBeforeBattleStartedOn() {
	}

	public void OnClickBeforeBattleStartedOff() {
	}

	public void OnClickJustBattleStartedOn() {
	}

	public void OnClickJustBattleStartedOff() {
	}

	public void OnClickBeforeBattleFinishedOn() {
	}

	public void OnClickBeforeBattleFinishedOffn() {
	}

	public void OnClickJustBattleFinishedOn() {
	}

	public void OnClickJustBattleFinishedOff() {
	}

	public void OnClickEventNewsOn() {
	}

	public void OnClickEventNewsOff() {
	}

}
