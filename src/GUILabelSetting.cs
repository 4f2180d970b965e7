/*
 * Clones a template label onto this object when it starts. It adds a component of the template's
 * runtime type under "GUISettingManager/" + SettingName and copies every public field by
 * reflection. The "text" field is replaced with this component's own text.
 */
using System.Reflection;
using UnityEngine;

public class GUILabelSetting : MonoBehaviour
{
  public string SettingName;
  public string text;

  private void Start()
  {
    this.CopyLabelSetting(GameObject.Find("GUISettingManager/" + this.SettingName).GetComponent<UILabel>());
  }

  private void CopyLabelSetting(UILabel setting)
  {
    System.Type type = setting.GetType();
    Component target = this.gameObject.AddComponent(type);
    // GetFields returns only public fields, so properties and non-public serialized fields are not
    // copied.
    FieldInfo[] fields = type.GetFields();
    foreach (FieldInfo fieldInfo in fields)
    {
      if (fieldInfo.Name.Equals("text"))
        fieldInfo.SetValue((object) target, (object) this.text);
      else
        fieldInfo.SetValue((object) target, fieldInfo.GetValue((object) setting));
    }
  }
}
