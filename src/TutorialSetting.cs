using UnityEngine;

/// <summary>
/// Holds the TutorialData.TutorialActionType chosen for this object in the inspector.
/// </summary>
public class TutorialSetting : MonoBehaviour {

	public TutorialData.TutorialActionType ActionType;

}
