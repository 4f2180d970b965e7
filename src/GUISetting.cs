/*
 * Gives this object the behavior of a named template under GUISettingManager. It copies every
 * component type listed in the template's GUISettingHolder, field by field, pointing any
 * tweenTarget at this object's own target. It then adds a click sound. The Start sound uses a
 * preloaded clip, and other sounds are loaded asynchronously, so Start runs as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GUISetting : MonoBehaviour
{
  [SerializeField]
  private Transform tweenTarget;
  public string SettingName;
  public AudioManager.UI_SE UISE;

  private void Awake()
  {
    // Added first, so drags on this control still scroll an enclosing scroll view.
    this.gameObject.AddComponent<UIDragScrollView>();
  }

  private IEnumerator Start()
  {
    string path = "GUISettingManager/" + this.SettingName;
    GameObject gameObject = GameObject.Find(path);
    if ((Object) gameObject == (Object) null)
      WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError("GuiSetting", string.Format("GuiSettings Notfound. object=[{0}] / settings=[{1}]", (object) this.gameObject.name, (object) this.SettingName));
    else
    {
      GUISettingHolder component1 = gameObject.GetComponent<GUISettingHolder>();
      List<Component> originals = new List<Component>();
      foreach (Component component2 in component1.components)
      {
        // Fetches the template's first component of each listed type, so two listed components of
        // the same type copy the same one twice.
        Component component3 = gameObject.GetComponent(component2.GetType());
        originals.Add(component3);
      }
      this.CopyComponents(originals);
      WhCustomPlaySound se = this.gameObject.AddComponent<WhCustomPlaySound>();
      se.volume = WhSingletonMonoBehaviour<AudioManager>.Instance.getSEVolume();
      if (this.UISE == AudioManager.UI_SE.Start)
        se.audioClip = WhSingletonMonoBehaviour<AudioManager>.Instance.SE_START;
      else
      {
        WWW www = WhSingletonMonoBehaviour<AudioManager>.Instance.LoadUISEAudioClip(this.UISE);
        // The clip is assigned only after the load finishes without error; on error the sound
        // component keeps no clip.
        yield return (object) www;
        if (www.error == null)
          se.audioClip = www.GetAudioClip(false);
      }
    }
  }

  private void CopyComponents(List<Component> originals)
  {
    foreach (Component original in originals)
    {
      System.Type type = original.GetType();
      Component target = this.gameObject.AddComponent(type);
      FieldInfo[] fields = type.GetFields();
      foreach (FieldInfo fieldInfo in fields)
      {
        // tweenTarget is overridden so copied components animate this object's target, not the
        // template's.
        if (fieldInfo.Name.Equals("tweenTarget"))
          fieldInfo.SetValue((object) target, (object) this.tweenTarget);
        else
          fieldInfo.SetValue((object) target, fieldInfo.GetValue((object) original));
      }
    }
  }
}
