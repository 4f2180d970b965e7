/*
 * Returns the label setting, configured in the inspector, that matches a setting type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CustomLabelManager : WhSingletonMonoBehaviour<CustomLabelManager> {

	public enum SETTING_TYPE {
		BaseName,
		CoutionLabel,
		SkillLv,
		SkillCaption,
		Potencial,
		ItemName,
		Drum,
		CharStatus,
		LeaderCharStatus,
		Title,
		PulldownMenu,
		Status,
		SkillName,
		Notification,
		Navi,
	}

	[SerializeField]
	private List<CustomLabelSetting> customSettings;

	/// <summary>
	/// Gives the first matching entry in list order, or null when none matches.
	/// </summary>
	public CustomLabelSetting getSettingInstance(SETTING_TYPE setting){
		return customSettings.Where (a => a.settingType == setting).FirstOrDefault ();
	}
}
