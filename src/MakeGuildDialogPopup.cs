/*
 * Shows a popup for naming a new guild. Init runs its setup only once. On submit, the name is
 * trimmed and checked for emptiness and for size against 20, then handed to GuildPage.MakeGuild
 * before the popup destroys itself.
 */
using System;
using UnityEngine;

public class MakeGuildDialogPopup : BasePopup
{
	[NonSerialized]
	private bool initialized;

	public UILabel NewGuildNameLabel;
	private void Update()
	{
	}

	/// <summary>
	/// The flag stops repeated Init calls from re-running base.Init. Note that the incoming param
	/// is not forwarded.
	/// </summary>
	public override void Init(System.Collections.Hashtable param = null)
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		base.Init();
	}

	public void OnClickMakeGuild()
	{
		var guildName = NewGuildNameLabel.text.Trim();
		if (guildName.Length == 0)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("文字が入力されていません。", null);
			return;
		}
		// The size limit passed is 20, while the error message cites 10 full-width characters.
		if (StringUtil.IsOverwrapSize(guildName, 20))
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(string.Format("ギルド名が全角{0}文字を超えています。", 10),null);
			return;
		}
		// Requires a GuildPage in the scene, which performs the actual creation.
		var guildPage = GameObject.FindObjectOfType<GuildPage>().GetComponent<GuildPage>();
		guildPage.MakeGuild(guildName);

		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
	}

	public void OnClickCancel()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
	}

}
