/*
 * Settings page for sound volume and local notifications. Init copies the stored SE and BGM
 * volumes into the sliders and sets each notification button's sprite from its stored flag. Moving
 * a slider saves the new volume at once. Each notification button runs SwitchNotificationEnabled,
 * which reads the current flag from NotificationManager, stores its opposite and redraws that
 * button, so the manager remains the only holder of the state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingsPage : BasePage
{
	/// <summary>
	/// Sprite names used for both the displayed sprite and the button's normal state; every
	/// notification button must have sprites with these names in its atlas.
	/// </summary>
	private const string ON_BUTTON_SPRITE_NAME = "btn_on";
	private const string OFF_BUTTON_SPRITE_NAME = "btn_off";

	[SerializeField, Header("【音量】")]
	private UISlider seSlider;

	[SerializeField]
	private UISlider bgmSlider;

	#region 通知
	[SerializeField]
	[Header("【通知】")]
	private UISprite beforeBattleStartSprite;

	[SerializeField]
	private UISprite battleStartSprite;

	[SerializeField]
	private UISprite beforeBattleEndSprite;

	[SerializeField]
	private UISprite battleEndSprite;

	[SerializeField]
	private UISprite maxMpSprite;
	#endregion

	//*********************************************************************
	//Overrideメソッド
	//*********************************************************************

	public override IEnumerator Init (Hashtable param = null)
	{
		// The UI is filled in right away when Init is called; the base class's enumerator is then
		// returned unchanged for the caller to run.
		seSlider.value = AudioManager.Instance.getSEVolume();
		bgmSlider.value = AudioManager.Instance.getBGMVolume();
		this.UpdateSprite(this.beforeBattleStartSprite,NotificationManager.Instance.GetNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleStart));
		this.UpdateSprite(this.battleStartSprite, NotificationManager.Instance.GetNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.GuildBattleStart));
		this.UpdateSprite(this.beforeBattleEndSprite, NotificationManager.Instance.GetNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleEnd));
		this.UpdateSprite(this.battleEndSprite, NotificationManager.Instance.GetNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.GuildBattleEnd));
		this.UpdateSprite(this.maxMpSprite, NotificationManager.Instance.GetNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.MaxMP));

		return base.Init (param);
	}

	//*********************************************************************
	//プレイヤーが干渉するメソッド
	//*********************************************************************

	#region 音量調整
	/// <summary>
	/// SE用Sliderが変更された時の処理
	/// </summary>
	public void OnSeSliderChanged() {
		// Runs on every slider change, so the volume is saved continuously while dragging.
		AudioManager.Instance.saveSEVolume(seSlider.value);
	}

	/// <summary>
	/// BGM用Sliderが変更された時の処理
	/// </summary>
	public void OnBgmSliderChanged() {
		AudioManager.Instance.saveBGMVolume(bgmSlider.value);
	}
	#endregion

	#region 通知
	public void OnClickBeforeBattleStart () {
		this.SwitchNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleStart, this.beforeBattleStartSprite);
	}

	public void OnClickBattleStart () {
		this.SwitchNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.GuildBattleStart, this.battleStartSprite);
	}

	public void OnClickBeforeBattleEnd () {
		this.SwitchNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleEnd, this.beforeBattleEndSprite);
	}

	public void OnClickBattleEnd () {
		this.SwitchNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.GuildBattleEnd, this.battleEndSprite);
	}

	public void OnClickMaxMP () {
		this.SwitchNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.MaxMP, this.maxMpSprite);
	}

	private void SwitchNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE type, UISprite sprite)
	{
		// The flag is read fresh each click rather than cached, so the button always flips
		// whatever value is stored.
		bool enabled = !NotificationManager.Instance.GetNotificationEnabled(type);
		NotificationManager.Instance.SetNotificationEnabled(type, enabled);
		this.UpdateSprite(sprite, enabled);
	}

	/// <summary>
	/// Each sprite passed here must carry a UIButton. Its normalSprite is set as well, because
	/// NGUI's button restores that sprite when it returns to its normal state and would otherwise
	/// undo the change.
	/// </summary>
	private void UpdateSprite(UISprite sprite, bool enabled) {
		var spriteName = !enabled ? OFF_BUTTON_SPRITE_NAME : ON_BUTTON_SPRITE_NAME;
		sprite.spriteName = spriteName;
		sprite.GetComponent<UIButton>().normalSprite = spriteName;
	}
	#endregion
}
