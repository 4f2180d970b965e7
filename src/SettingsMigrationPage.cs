/*
 * Account-migration settings page: its three info buttons each show an alert with a fixed caption,
 * and the last button slides back to the settings top page with a forced refresh.
 */
using UnityEngine;

public class SettingsMigrationPage : BasePage {
    void Start()
    {
	}

	// Update is called once per frame
	void Update () {	    
	}

	public void OnClickInputPassword()
    {
	    WhDialogManager.Instance.ShowAlertDialog("パスワード入力", null);
	}

	public void OnClickCreatePassword()
    {
	    WhDialogManager.Instance.ShowAlertDialog("パスワード発行", null);	   
	}
	
	public void OnClickAboutMigration()
	{
	    WhDialogManager.Instance.ShowAlertDialog("引き継ぎについて", null);	    
	}
	
	public void OnClickGoSettingTop()
    {
		PageManager.Instance.Go("Prefab/Page/SettingsTopPage", PageManager.ANIME.SlideLeft, null, PageManager.REFRESH_TYPE.Force, false, true);	 		
	}
}
