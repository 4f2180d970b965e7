/*
 * Top settings page. Its two navigation buttons open the push-notification or migration page with
 * a left slide and a forced refresh. Init only runs the base class setup. The volume and sharing
 * handlers have empty bodies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingsTopPage : BasePage
{
	public UISlider volumeSlider;
	public UITexture texture;

    /// <summary>
    /// ページ初期化
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
	public override IEnumerator Init(Hashtable param=null)
	{
        // 親クラスを呼ぶ
        yield return StartCoroutine(base.Init(param));
	}

    void Start()
    {
	}

	// Update is called once per frame
	void Update () {	    
	}

    /// <summary>
    /// 設定のプッシュ通知に移動する
    /// </summary>
	public void OnClickGoSettingsPush()
	{
	    // Both navigation handlers use the same animation and refresh settings as the sub-pages'
	    // return buttons.
	    PageManager.Instance.Go("Prefab/Page/SettingsPushPage", PageManager.ANIME.SlideLeft, null, PageManager.REFRESH_TYPE.Force, false, true);
	}

    /// <summary>
    /// 引継ぎ情報チェックページへ移動する
    /// </summary>
	public void OnClickGoSettingsMigration()
	{
	    PageManager.Instance.Go("Prefab/Page/SettingsMigrationPage", PageManager.ANIME.SlideLeft, null, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnSoundVolumeChanged()
	{
	}

	public void OnClickSendTwitter() {
	}

	public void OnClickSnedFacebook() {
	}

	public void OnClickSendLine() {
	}

	public void OnClickSendMail() {
	}
}
