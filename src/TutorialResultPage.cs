/*
 * Tutorial result page showing the player's name, their first card's face and a fixed back card.
 * Its registration button downloads resources, then opens the tutorial guild page with
 * changeSceneFlag true. Players not in a guild first go through FinishTutorial2. Failures show the
 * prompt again so the player can retry.
 */
using UnityEngine;
using System.Collections;

/// <summary>　
/// チュートリアルレイズページ　
/// </summary>
public class TutorialResultPage : BasePage {

	[SerializeField]
	private GameObject Prompt;
	[SerializeField]
	private UILabel PlayerLabel;
	[SerializeField]
	private UITexture PlayerCardTexture;
	[SerializeField]
	private UITexture BackCardTexture;
	[SerializeField]
	private DownloadProgressCtrl downloadProgressCtrl;

	protected override BG_KIND GetBgKind() {
		return BG_KIND.Guild_Battle_Prepare_1;
	}

	public override IEnumerator Init(Hashtable param) {

		// ユーザー名
		PlayerLabel.text = User.Me.Label;

		// プレイヤー
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
			User.Me.UserCards[0].Card, CARD_PING_TYPE.Face512, PlayerCardTexture, -1, -1));

		// ターゲット
		Card card = Card.Find(TutorialManager.MVP_BACK_CARD_ID);
		// Loaded after the player card, since each texture load is awaited in turn.
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
			card, CARD_PING_TYPE.Face512, BackCardTexture, -1, -1));
	}


	public void OnUserRegister() {
		StartCoroutine(onUserRegisterImpl());
	}

	public void ShowPrompt() {
		Prompt.SetActive(true);
	}

	void HidePrompt() {
		Prompt.SetActive(false);
	}

	IEnumerator onUserRegisterImpl() {

		HidePrompt();
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

		// 音の読込は背後で行われており、もしBGMの読み込み中（iOSであればMP3をデコード中）であればこれを中断する
		WhSingletonMonoBehaviour<AudioManager>.Instance.CancelDownloading();

		// One frame passes between cancelling the audio download and starting the resource
		// download.
		yield return null;

		// リソースダウンロード
		var downloadCoroutine = this.StartCoroutine<bool>(downloadProgressCtrl.DownloadResources());
		yield return downloadCoroutine.Wait;
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

		// On download failure the prompt returns and no guild step or scene change runs.
		if (!downloadCoroutine.Value)
		{
			ShowPrompt();
			yield return false;
			yield break;
		}

		// 初期データをチュートリアル用に変更
		// ギルドに入っていなかったらワルプル呼び出し
		if (!User.Me.IsGuildJoined())
		{
			// The scene change waits for FinishTutorial2's success callback; its error callback
			// only shows the prompt again.
			UsersApi.FinishTutorial2(data => {
				Hashtable param = new Hashtable();
				param.Add("changeSceneFlag", true);

				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
					"SceneForTutorialGuild",
					"Prefab/Page/TutorialGuildPage",
					param);
				return null;
			}, (data, e) => {
				ShowPrompt();
				return null;
			});
		}
		else // ギルドに入っていたら求人ギルド取得
		{
			Hashtable param = new Hashtable();
			// A true changeSceneFlag makes the guild page fetch recommended guilds in BeforeInit.
			param.Add("changeSceneFlag", true);

			WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
				"SceneForTutorialGuild",
				"Prefab/Page/TutorialGuildPage",
				param);
		}
	}
}
