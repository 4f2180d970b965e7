using System.Collections;

public partial class TitlePage {
	/// <summary>
	/// 起動時のリソースダウンロード。チュートリアル前は初期リソースだけ、残りはチュートリアル終了時に落とす。最後に成否(bool)を返す
	/// </summary>
	private IEnumerator downloadInitialResources() {
		// A missing user counts as not having finished the tutorial.
		return downloadProgressCtrl.DownloadResources(User.Me == null || !User.Me.IsTutorialFinished());
	}
}
