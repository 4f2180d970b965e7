/*
 * Tutorial guild page: when "changeSceneFlag" is true, BeforeInit fetches the first page of
 * recommended guilds and stores them with a button flag in param, and Init reads both back to show
 * or hide the recommend button. The recommend button passes the stored guilds on, and the
 * make-guild button renames the guild and sets approval before moving to the end page.
 */
using UnityEngine;
using System.Collections;
using UniLinq;

/// <summary>　
/// チュートリアルギルドページ　
/// </summary>
public class TutorialGuildPage : BasePage {

	int page = 1;

	Pager<Guild> recommendGuilds;

	[SerializeField]
	private GameObject recommendBtn;

	protected override BG_KIND GetBgKind() {
		return BG_KIND.Guild_Battle_Prepare_1;
	}



	public override IEnumerator BeforeInit(Hashtable param = null) {

		if ((bool)param["changeSceneFlag"])
		{
			var coroutine = GuildsApi.RecommendedGuild(page);
			yield return coroutine.Wait;

			if (ApiCommon.HasError(coroutine.Value))
			{
				yield return false;
				yield break;
			}

			// A null "guilds" value becomes an empty pager, so the Rookie check below finds
			// nothing and the button stays hidden.
			var guilds = coroutine.Value["guilds"].As<Pager<Guild>>() ?? new Pager<Guild>();

			var dispBtnFlag = guilds.List.Where(a => a.GuildSearch.Rookie).Count() > 0;

			param.Add("dispBtnFlag", dispBtnFlag);
			param.Add("guilds", guilds);

			yield return true;
			yield break;
		}
		yield return true;
	}



	public override IEnumerator Init(Hashtable param) {

		if ((bool)param["changeSceneFlag"])
		{
			recommendBtn.SetActive((bool)param["dispBtnFlag"]);
			recommendGuilds = (Pager<Guild>)param["guilds"];
		}
		else
		{
			// Without the flag, "dispBtnFlag" and "guilds" are never added, so only the hide path
			// is safe here.
			recommendBtn.SetActive(false);
		}

		yield return null;
	}

	public void OnClickRecommend() {

		Hashtable param = new Hashtable();
		param.Add("guilds", recommendGuilds);

		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"SceneForTutorialRecommend",
			"Prefab/Page/TutorialRecommendPage",
			param);
	}

	public void OnClickMakeGuild() {

		// The scene only changes after both chained callbacks: the rename to the player's label
		// plus a suffix, then UpdateApproval(false).
		GuildsApi.UpdateLabel(User.Me.Label + "団", data => {
			MyGuildsApi.UpdateApproval(false, _data => {

				TutorialManager.FLAG_RECOMMEND_SERIF = false;
				TutorialManager.FLAG_MAKEGUILD_SERIF = true;
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
					"SceneForTutorialMakeGuildEnd",
					"Prefab/Page/TutorialMakeGuildEndPage",
					null,
					PageManager.REFRESH_TYPE.Force,
					false,
					false);

				return null;
			});
			return null;
		}
		);
	}
}
