/*
 * Keeps a newest-first list of guild messages. Start loads the initial messages from the guild
 * battle data, then starts a loop that, whenever enableSubscribe is set, requests new messages and
 * adds those newer than the current first one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TalkDataManager : WhSingletonMonoBehaviour<TalkDataManager>
{
	public List<GuildMessage> Messages = new List<GuildMessage>();

	public bool enableSubscribe;

	IEnumerator Start ()
	{
		var coroutine = GuildBattlesApi.Init ();
		yield return coroutine.Wait;
		var data = coroutine.Value;

		EnemyGuildUser.Reload(data["enemy_guild_users"].To2DArray());
		foreach (GuildMessage msg in data["guild_battle"].As<GuildBattle>().Messages) {
			// Inserting each message at the front reverses the received order.
			Messages.Insert (0, msg);
		}

		StartCoroutine(Subscribe());
	}

	IEnumerator Subscribe()
	{
		while (true) {
			while (!enableSubscribe) {
				yield return null;
			}

			var coroutine = MyGuildsApi.Sub (User.Me.Guild.Secret);
			yield return coroutine.Wait;
			var data = coroutine.Value;

			if (data["_errors"] != null) {
				Debug.Log (coroutine.Value ["_errors"]);
			} else if (data ["messages"] != null) {
				List<GuildMessage> newMessages = data ["messages"].As<List<GuildMessage>>();
				foreach (GuildMessage newMessage in newMessages) {
					// Only ids above the current front are added, and each added message becomes
					// the new front.
					if (Messages.Count == 0 || newMessage.Id > Messages[0].Id) {
						Messages.Insert (0, newMessage);
					}
				}
				if (Messages.Count > 300) {
					// Keeps only the first 300, newest entries.
					Messages = Messages.GetRange (0, 300);
				}
			}
		}
	}
}
