/*
 * Renders one guild member row without position data: name, stats, last login and face texture. A
 * single appoint button shows only outside popup and nothing modes, and only for a player with the
 * guild master role. Tapping it forwards the member to the PositionSelectPage in the scene.
 */
using UnityEngine;

public class ListItemUserCtrl : MonoBehaviour {
	public enum VIEW_STATE { appoint, remove, popup, nothing }
	
	public GameObject UserInfo;
	public UITexture CharaTexture;
	[SerializeField] private UISprite RarityImage;
	public UILabel Label_Name;
	public UILabel Label_AtkDfnSum;
	public UILabel Label_Num_Lv;
	public UILabel Label_Num_LastLogin;
	public UILabel Label_Num_BattleRate;
	public UILabel Label_Num_GuildServicePoint;
	
	public UIButton AppointButton;

	private GuildUser gu;


	private VIEW_STATE viewState = VIEW_STATE.nothing;

	public void Init( GuildUser gu, VIEW_STATE vs ) {
		viewState = vs;
		this.gu = gu;

		this.Label_Name.text = gu.Label;
		this.Label_AtkDfnSum.text = gu.AtkDfnSum.ToString();
		this.Label_Num_Lv.text = string.Format( "Lv.{0}", gu.Level );
		this.Label_Num_LastLogin.text = Extentions.ToAccessTimeString( gu.LoginAt, Times.Now );
		this.Label_Num_BattleRate.text = string.Format( "{0}%", gu.CurrentAttendRate );
		this.Label_Num_GuildServicePoint.text = gu.ServeP.ToString();

		StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture( gu.LeaderCard, CARD_PING_TYPE.Face256, this.CharaTexture ) );
		
		// ポップアップ呼び出しボタンは表示しない
		if (viewState == VIEW_STATE.popup) {
			this.AppointButton.gameObject.SetActive(false);
		} else {
			// In appoint and remove modes the result depends only on the role check.
			// isPositionButtonDisp returns false for nothing, and popup is handled above.
			this.AppointButton.gameObject.SetActive(this.isPositionButtonDisp());
		}
		
		// This uses the same naming scheme as the position row; for example, EvolStep 1 and Rarity
		// 4 give "guild_evol_1_r4".
		RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}", gu.LeaderCard.EvolStep, gu.LeaderCard.Rarity);
	}
	
	// 任命リスト画面で呼び出すボタンを押した際の処理
	public void OnClickListAppointment () {
		PositionSelectPage positionSelectPage = FindObjectOfType<PositionSelectPage> ().GetComponent<PositionSelectPage> ();
		positionSelectPage.ListAppointmentPushFromItem (this.gu);
	}
	
	// ポジション解除・任命ボタンを表示するかはのルール
	private bool isPositionButtonDisp () {
		// どのページからも表示・非表示を判定する
		if (this.viewState == VIEW_STATE.nothing) {
			return false;
		}
		
		// 権限により判定
		return User.Me.GuildUser.HasGuildMasterRole;
		
	}
}
