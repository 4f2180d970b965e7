/*
 * Tutorial list of recommended guilds: Init records the current guild id and lists up to five
 * Rookie guilds, each item calling hopeJoinGuild. After a join request, success is judged by
 * whether the user's guild id changed. On failure the list is rebuilt from the guilds the server
 * returns or, if none are Rookie, the player is sent to make a guild.
 */
using UnityEngine;
using System.Collections;
using System;
using UniLinq;
using static TutorialData;

/// <summary>　
/// チュートリアルギルドページ　
/// </summary>
public class TutorialRecommendPage : GuildBasePage {

	[SerializeField]
	private UITable GuildSearchTable;
	[SerializeField]
	private GameObject GuildsearchItem;
	private const int MAX_DISP_COUNT = 5;

	private GuildSearchTopPage.EXECUTE_MODE executeMode;

	/// <summary> 求人参加前のギルドID </summary>
	private int _prevMyGuildId;
	[SerializeField]
	private UIScrollView scrollView;



	protected override BG_KIND GetBgKind() {
		return BG_KIND.Guild_Battle_Prepare_1;
	}

	public override IEnumerator Init(Hashtable param) {

		// Saved before any join so the callback can compare it with the id afterwards.
		_prevMyGuildId = User.Me.GuildUser.GuildId;

		Pager<Guild> _gs = (Pager<Guild>)param["guilds"];
		this.addItems(_gs);

		yield return null;
	}

	void addItems(Pager<Guild> pager) {

		var RekickGuilds = pager.List.Where(a => a.GuildSearch.Rookie).ToList();
		// The count is capped at MAX_DISP_COUNT: eight Rookie guilds show five, three show three.
		var dispCount = (MAX_DISP_COUNT <= RekickGuilds.Count()) ? MAX_DISP_COUNT : RekickGuilds.Count();

		for (int i = 0; i < dispCount; i++)
		{
			Guild guild = RekickGuilds[i];
			GameObject item = NGUITools.AddChild(GuildSearchTable.gameObject, GuildsearchItem);

			item.GetComponent<GuildSearchItem>().Init(guild, executeMode, hopeJoinGuild, false);
			// Items get a zero-padded five-digit index, e.g. index 3 gives
			// "21GuildSearchItem_00003".
			item.name = string.Format("21GuildSearchItem_{0:00000}", i);
		}

		GuildSearchTable.Reposition();
		scrollView.ResetPosition();
	}



	void hopeJoinGuild(Guild guild) {

		// Auto-approval guilds get a join question, others an application question.
		var entryMessage = guild.AutoApproval ? "{0}に加入しますか？" : "{0}に加入申請しますか？";
		var message = string.Format(entryMessage, guild.Label);

		WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(message, () => {
			GuildsApi.JoinForTutorial(
				guild.Id,
				data => {
					// Success comes from the user's guild id, not from data, so any result that
					// leaves the id unchanged takes the failure branch.
					var success = (_prevMyGuildId != User.Me.GuildUser.GuildId);

					if (success)
					{
						// 遷移先でメッセージ出したいので、フラグONしとく
						TutorialManager.FLAG_RECOMMEND_SERIF = true;
						TutorialManager.FLAG_MAKEGUILD_SERIF = false;
						// Progress is saved as Recommend before the end page opens.
						Setting.User.TutorialProgress = TutorialProgress.Recommend;
						WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("参加しました。", () => {
							WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
								"SceneForTutorialMakeGuildEnd",
								"Prefab/Page/TutorialMakeGuildEndPage",
								null,
								PageManager.REFRESH_TYPE.Force,
								false,
								false);
						});
					}
					else
					{
						var returnGuild = data["guilds"].As<Pager<Guild>>();
						var messages = ApiCommon.Messages(data);
						// The first server message is shown as an alert after the list is rebuilt.
						var errorMessage = messages[0];

						var listArray = GuildSearchTable.GetChildList();

						for (int i = 0; listArray.Count > i; i++)
						{
							var item = listArray[i].gameObject;

							// Only children carrying a GuildSearchItem are destroyed; other table
							// children stay.
							if (item.GetComponent<GuildSearchItem>() != null)
							{
								NGUITools.Destroy(item);
							}
						}

						// Rookie guilds in the returned list are listed again, so the player can
						// choose another one.
						if (returnGuild.List.Where(a => a.GuildSearch.Rookie).Count() > 0)
						{
							addItems(returnGuild);
							WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(errorMessage);
						}
						else
						{
							// With no Rookie guilds left, the guild page opens with
							// changeSceneFlag false, so it skips the recommend fetch and hides its
							// recommend button.
							WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("ギルドに加入することができませんでした。\n新しいギルドを設立してください。", () => {
								TutorialManager.FLAG_RECOMMEND_SERIF = false;

								// 求人ギルドが無かったのでRE/VIVEのギルド作成へ。
								Hashtable param = new Hashtable();
								param.Add("changeSceneFlag", false);

								WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
							"SceneForTutorialGuild",
							"Prefab/Page/TutorialGuildPage",
							param,
							PageManager.REFRESH_TYPE.Force,
							false,
							false);
							});
						}

					}
					return null;
				},

				(data, e) => {
					// On a request error the recommend flag is cleared and the player is sent back
					// to the title page.
					TutorialManager.FLAG_RECOMMEND_SERIF = false;
					WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
						"Title",
						"Prefab/Page/TitlePage",
						null,
						PageManager.REFRESH_TYPE.Force,
						true,
						false);

					return null;
				}
			);
		});
	}
}
