/*
 * Tutorial page shown after a guild is joined or made. Its registration button hides the prompt,
 * requests the tutorial rewards if the tutorial is not yet finished, downloads resources, ends the
 * tutorial and goes to the home scene. Any failure shows the prompt again so the player can retry.
 */
using UnityEngine;
using System.Collections;

/// <summary> 
/// チュートリアルのギルド作成終わりページ
/// </summary>
public class TutorialMakeGuildEndPage : BasePage {

	[SerializeField]
	private GameObject Prompt;

	public GameObject touchBlock;

	[SerializeField]
	private DownloadProgressCtrl downloadProgressCtrl;

	protected override BG_KIND GetBgKind() {
		return BG_KIND.Guild_Battle_Prepare_1;
	}

	public override IEnumerator Init(Hashtable param) {
		WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume();

		yield return null;
	}


	public void ShowPrompt() {
		Prompt.SetActive(true);
	}

	void HidePrompt() {
		Prompt.SetActive(false);
	}

	public void OnUserRegister() {

		StartCoroutine(onUserRegisterImpl());
	}

	/// <summary>　ユーザー報酬取得　→　ダウンロード</summary>
	IEnumerator onUserRegisterImpl() {

		HidePrompt();
		// The reward request and the ten reserve entries are only made while the user's tutorial
		// is not marked finished.
		if (!User.Me.IsTutorialFinished())
		{
			WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

			// ユーザーへの報酬付与
			var coroutine = UsersApi.SettingForTutorialFinish();
			yield return coroutine.Wait;

			WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

			// The blocker is already hidden, so on an error only the prompt returns and the
			// download is not attempted.
			if (ApiCommon.HasError(coroutine.Value))
			{
				ShowPrompt();
				yield break;
			}

			// Ten AddReserve(0) calls are made, once per successful reward request.
			for (int i = 0; i < 10; i++)
			{
				SlimePrefs.AddReserve(0);
			}
		}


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

		// On download failure the tutorial is left running and no scene change happens.
		if (!downloadCoroutine.Value)
		{
			ShowPrompt();
			yield return false;
			yield break;
		}

		//チュートリアル停止解除（sceneにより異なる。本来ならここでのResume不用）
		WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume();
		//チュートリアル終了
		WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial = false;

		// ホーム画面へ。
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"HomeQuest",
			"Prefab/Page/HomeQuestPage",
			null,
			PageManager.REFRESH_TYPE.Force,
			true,
			true);
	}
}
