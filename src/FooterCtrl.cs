/*
 * Switches the footer between a battle-log tab and a chat tab by toggling their roots and the
 * on/off tab labels, and mirrors the frame sprite horizontally for chat. Init opens the battle log
 * before it sets the inited flag, so the first switch plays no UI sound but every later switch
 * does. After each switch, UpdateHeight grows the frame so it reaches below the last row of the
 * visible table. It never shrinks the frame, so the frame keeps the largest height either tab has
 * needed.
 */
using System.Collections.Generic;
using UnityEngine;


public class FooterCtrl : GuildBattleCtrlBase
{
	public UnityEngine.GameObject ChatRoot;
	public UITable ChatLogTable;
	public UnityEngine.GameObject BattleLogRoot;
	public UITable BattleLogTable;

	public UnityEngine.GameObject TextTalkOn;
	public UnityEngine.GameObject TextTalkOff;
	public UnityEngine.GameObject TextLogOn;
	public UnityEngine.GameObject TextLogOff;

	public UnityEngine.GameObject ScrollRoot;

	public UnityEngine.GameObject CloseFooterButton;
	
	public UISprite Frame;

	public FOOTER_STATUS FooterStatus = FOOTER_STATUS.BattleLog;

	public enum FOOTER_STATUS
	{
		BattleLog,
		Chat
	}

    private bool inited = false;

	public override void Init()
	{
		EnableBattleLog();
		inited = true;
	}

    public void UpdateHeight()
    {
        UITable activeTable = null;
        if (FooterStatus == FOOTER_STATUS.Chat)
        {
            activeTable = ChatLogTable;
        }
        else if (FooterStatus == FOOTER_STATUS.BattleLog)
        {
            activeTable = BattleLogTable;
        }

        List<Transform> childs = activeTable.GetChildList();
        if (childs == null || childs.Count == 0) { return; }

        GameObject lastKidObject = activeTable.GetChildList()[activeTable.GetChildList().Count - 1].gameObject;
        // The negated local y of the last row plus 300 is the minimum frame height. For example, a
        // last row at y = -450 needs 750, so a 600-high frame grows to 750 and a 900-high frame
        // stays at 900.
        if (Frame.height < -(int)lastKidObject.transform.localPosition.y + 300)
        {
            Frame.height = -(int)lastKidObject.transform.localPosition.y + 300;
        }
    }

	public void EnableChat()
	{
		FooterStatus = FOOTER_STATUS.Chat;
        ChatRoot.SetActive(true);
        BattleLogRoot.SetActive(false);
        // The table is repositioned after its root is activated and before UpdateHeight reads the
        // last row's position.
        ChatRoot.transform.Find("ChatContentRoot").GetComponent<UITable>().Reposition();

        // An x scale of -1 mirrors the frame for the chat tab, and EnableBattleLog sets it back to
        // 1.
        Frame.transform.SetLocalScaleX(-1);
        if (inited) { WhSingletonMonoBehaviour<AudioManager>.Instance.PlayUiSE(AudioManager.UI_SE.OK, 1.0f); }

        TextTalkOn.SetActive(true);
        TextTalkOff.SetActive(false);
        TextLogOn.SetActive(false);
        TextLogOff.SetActive(true);
		
		UpdateHeight();

        // Only the chat tab calls Stretch on ChatLogCtrl, and it does so after the frame height
        // has been updated.
        GetComponent<ChatLogCtrl>().Stretch();
	}

	public void EnableBattleLog()
	{
		FooterStatus = FOOTER_STATUS.BattleLog;
        ChatRoot.SetActive(false);
        BattleLogRoot.SetActive(true);
        BattleLogRoot.transform.Find("BattleLogContentRoot").GetComponent<UITable>().Reposition();

        Frame.transform.SetLocalScaleX(1);
        if (inited) { WhSingletonMonoBehaviour<AudioManager>.Instance.PlayUiSE(AudioManager.UI_SE.OK, 1.0f); }

        TextTalkOn.SetActive(false);
        TextTalkOff.SetActive(true);
        TextLogOn.SetActive(true);
        TextLogOff.SetActive(false);

		UpdateHeight();
	}
}
