/*
 * Left and right buttons turn the home background, unload unused assets, then call ExtensionFrames
 * on HomeQuestCtrl.
 */
using UnityEngine;

public class HomeFieldCtrl : HomeBehaviour
{
	public void OnClickLeftButton()
	{
		HomeQuestCtrl.TurnBGLeft();
		WhSingletonMonoBehaviour<BlockManager>.Instance.UnloadUnusedAssetsWithBlock();
		HomeQuestCtrl.ExtensionFrames();
	}

	public void OnClickRightButton()
	{
		HomeQuestCtrl.TurnBGRight();
		WhSingletonMonoBehaviour<BlockManager>.Instance.UnloadUnusedAssetsWithBlock();
		HomeQuestCtrl.ExtensionFrames();
	}
}
