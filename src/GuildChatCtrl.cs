/*
 * Shows the guild's undeleted messages as table rows and posts the input field's text.
 * ShowMessages rebuilds the rows on every call. After a post whose reply has no error, the field
 * is cleared and the rows are rebuilt from the reply's messages.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドトーク: メッセージ一覧（新しい順）と投稿欄。タブのバッジには未読のトーク通知の数を出す
/// </summary>
public class GuildChatCtrl : MonoBehaviour
{
	[SerializeField] private UITable table;
	[SerializeField] private GameObject listGuildChatPrefab;
	[SerializeField] private UIInput input;

	public void Init(List<GuildMessage> messages, UILabel badgeLabel, GameObject badgeObj)
	{
		ShowMessages(messages);
		// GuildPage はトークタブを開くと既読にしてから Init し直すので、そのときバッジは消える
		int unread = Letter.UnRead().OfType<GuildLetter>().Count(l => l.IsTalk);
		badgeLabel.text = unread.ToString();
		badgeObj.SetActive(unread > 0);
	}

	void ShowMessages(List<GuildMessage> messages)
	{
		// Destroys the old rows first, so repeated calls don't stack duplicate rows.
		foreach (Transform t in table.transform) NGUITools.Destroy(t.gameObject);
		foreach (var message in messages.Where(m => m.DeletedAt == null)) {
			NGUITools.AddChild(table.gameObject, listGuildChatPrefab).GetComponent<ListGuildChatCtrl>().Init(message, null);
		}
		table.Reposition();
	}

	public void OnClickSend()
	{
		if (string.IsNullOrEmpty(input.value)) return;
		// 返信に最新20件が入るので一覧を作り直す
		MyGuildsApi.Message(input.value, null, 0, 20, data => {
			if (!ApiCommon.HasError(data)) {
				input.value = "";
				ShowMessages(data["messages"].As<List<GuildMessage>>());
			}
			return null;
		});
	}
}
