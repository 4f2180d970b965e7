/*
 * Lists the components on a template object that GUISetting copies onto controls using that
 * template.
 */
using UnityEngine;

public class GUISettingHolder : MonoBehaviour
{
  public Component[] components;
}
