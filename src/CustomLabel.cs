/*
 * Styles an NGUI label from a shared preset. On init it copies font size, color, font and gradient
 * settings from the CustomLabelManager preset chosen by mSetting. UpdateSetting can be called
 * again to reapply the preset after mSetting changes.
 */
using UnityEngine;

public class CustomLabel : UILabel
{
  [SerializeField]
  [HideInInspector]
  public CustomLabelManager.SETTING_TYPE mSetting;

  protected override void OnInit()
  {
    base.OnInit();
    this.UpdateSetting();
  }

  public void UpdateSetting()
  {
    CustomLabelSetting settingInstance = WhSingletonMonoBehaviour<CustomLabelManager>.Instance.getSettingInstance(this.mSetting);
    this.fontSize = settingInstance.fontSize;
    this.color = CustomLabelSetting.TextColor(settingInstance.colorType);
    this.trueTypeFont = settingInstance.font;
    this.applyGradient = settingInstance.gradientFlag;
    this.gradientBottom = settingInstance.gradientBottom;
    this.gradientTop = settingInstance.gradientTop;
  }
}
