/*
 * Holds one label style preset: font, size, color type and gradient colors. TextColor maps each
 * color type to a concrete Color that CustomLabel applies.
 */
using UnityEngine;

public class CustomLabelSetting : MonoBehaviour
{
  public CustomLabelManager.SETTING_TYPE settingType;
  public CustomLabelSetting.COLOR_TYPE colorType;
  public int fontSize = 16;
  public Font font;
  public bool gradientFlag;
  public Color gradientTop = new Color(1f, 0.874f, 0.874f);
  public Color gradientBottom = new Color(1f, 0.435f, 0.435f);

  /// <summary>
  /// Any value not listed, for example a type cast from 7, falls back to black. GRD_PINK gives
  /// white as its base color.
  /// </summary>
  public static Color TextColor(CustomLabelSetting.COLOR_TYPE type)
  {
    switch (type)
    {
      case CustomLabelSetting.COLOR_TYPE.WHITE:
        return Color.white;
      case CustomLabelSetting.COLOR_TYPE.PINK:
        return new Color(1f, 0.67f, 0.67f);
      case CustomLabelSetting.COLOR_TYPE.BLACK:
        return Color.black;
      case CustomLabelSetting.COLOR_TYPE.YELLOW:
        return new Color(1f, 0.98f, 0.682f);
      case CustomLabelSetting.COLOR_TYPE.DEEP_YELLOW:
        return Color.yellow;
      case CustomLabelSetting.COLOR_TYPE.GRD_PINK:
        return Color.white;
      case CustomLabelSetting.COLOR_TYPE.BROWN:
        return new Color(0.537f, 0.3098f, 0.1843f);
      default:
        return Color.black;
    }
  }

  /// <summary>
  /// The numeric values are explicit, so the switch order above does not need to match them.
  /// </summary>
  public enum COLOR_TYPE
  {
    WHITE = 0,
    PINK = 1,
    BLACK = 2,
    YELLOW = 3,
    GRD_PINK = 4,
    DEEP_YELLOW = 5,
    BROWN = 6,
  }
}
