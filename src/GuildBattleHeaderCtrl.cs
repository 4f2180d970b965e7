/*
 * Handles the header's two buttons: the left one forces a reload of the guild page in the home
 * scene, and the right one shows a dialog.
 */
using UnityEngine;

public class GuildBattleHeaderCtrl : MonoBehaviour
{
	private bool isMenuPageActive = false;
    
	public void OnClickLeftButton()
	{
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GuildPage", null, PageManager.REFRESH_TYPE.Force, false, true);
	}
	public void OnClickRightButton()
	{
		WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("TODO 敵騎士団情報を表示", null);
	}
}
