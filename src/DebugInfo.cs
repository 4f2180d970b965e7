/*
 * Shows or hides its own object once at start, from the local debug setting.
 */
using UnityEngine;

public class DebugInfo : MonoBehaviour {
    void Start() {
        gameObject.SetActive( LocalSetting.GetShowDebugInfo() );
    }
}
