/*
 * Shows one user's profile, loaded by id. It switches between an editable view of the player's own
 * profile and a read-only view of another user that has friend, block and guild-invite actions.
 * BeforeInit fetches the user and stores it in the param table under "showUser". Init reads it
 * back, sets _isOwnView by comparing ids with User.Me, and DispPage fills every section before
 * laying out the table. During leader rotations the card and beast textures swap NGUI depths, and
 * _isLeaderViewAnimation blocks a new rotation until LeaderAnimationLockTime has passed. Button
 * handlers call APIs or popups, and their callbacks re-run DispButtons or DispBlock to refresh the
 * sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


// 註:ほかのユーザの詳細表示に使うページです。
/// <summary>
/// Profile page.
/// </summary>
public class ProfilePage : BasePage {
	/// <summary>
	/// Table holding the page sections; its Reposition is called from TableReposition once section
	/// sizes and active states change.
	/// </summary>
	public UITable PageTable;               	// 表示項目
	public GameObject BlockButtonPanel;     	//ブロックボタン
	
	[Header("GuildHeader")]
	public GameObject GuildHeader;				// ギルドヘッダ
	public UILabel GuildNameLabel;
	public UILabel GuildPositionLabel;
	public UISprite GuildNameNabigatorSprite;	// 誘導ラベル
	public UIWidget GuildHeaderMarginBottom;    // ギルドヘッダの下地
	
	[Header("Header")]
	public UISprite GuildRankSprite;		  // ギルド内ランク
	public UILabel  GuildRankLabel;
	public UILabel  UserNameLabel;		      // 表示しているユーザーの名前
	public UILabel  UserLevelLabel;		      // 表示しているユーザーのレベル
	public UILabel  UserStatusLabel;		  // 表示しているユーザーの戦闘力
	public UILabel  BattlesRateLabel;         // 今週の出撃率

	[Header("ShowLeader")] 
	public GameObject ShowLeaderPanel;      // リーダー表示の親
	public UITexture  SphereTexture;	    // カード画像
	public UITexture  DragonTexture;		// ビースト画像
	public GameObject InputController;
	
	[Header("Commnet")]
	public UISprite UserCommentPanel;     	// テキスト（ユーザー紹介文）
	public UILabel  UserCommentLabel;     	// テキスト（ユーザー紹介文）
	public UIWidget UserCommentEditPanel;  	// テキスト（ユーザー紹介文）
	public UILabel  UserCommentEditLabel;  	// テキスト（ユーザー紹介文）
	public UIInput  UserCommentEditInput;	// 入力欄（ユーザー紹介文）
	
	// 公開デッキ
	[Header("OpenDeck")]
	public GameObject OpenDeckEditPanel;			// 公開デッキ設定（自分用）
	public GameObject OpenDeckShowPanel;			// 公開デッキ
	public UILabel    OpenDeckSelectLabel;			// 公開範囲設定テキスト
	public UIButton   OpenDeckSelector;				// 公開範囲設定ボタン
	public UIButton   OpenDeckEditChangeButton;		// 公開範囲変更ボタン
	public UIButton   OpenDeckShowButton;			// 公開デッキ表示ボタン
	
	// マイコード
	[Header("MyCode")]
	public GameObject MyCodePanal;          // マイコードパネル
	public UILabel MyCodeLabel;             // マイコードのテキスト
	
	//自分のメニューボタン
	[Header("MyButtons")]
	public GameObject OwnButtonsPanel;      // 自分のメニュー表示の親
	[Header("OtherButtons")]
	public GameObject OtherButtonsPanel;    // 他人のメニュー表示の親
	public UIButton FavButton;              // フレンドボタン
	public UIButton BlockButton;            // ブラックリスト登録ボタン
	public UIButton InviteGuildButton;      // ギルド勧誘ボタン
	
	[Header("Mesasges")]
	public MessageListCtrl MessageListCtrl;				// やりとり
	
	// アニメーションに埋め込まなければいけない挙動が多いので以下をアニメーター制御するよりIEnumeratorで記述した方が工期がはるかに短縮できるのでそういう挙動となりました
	[Header("ShowLeaderAnimation")]
	public GameObject SphereCenter;
	public GameObject DragonCenter;
	public Animator LeaderViewAnimator;
	public GameObject EffectMask;
	/// <summary>
	/// Seconds a rotation blocks input; with the default 0.25 the depth swap is scheduled at 0.20
	/// and the unlock at 0.25.
	/// </summary>
	public float         LeaderAnimationLockTime = 0.25f;  // Leaderアニメーションのロック時間


	// ダイアログ？
	public string titlelabel;
	/// <summary>
	/// ShowChat selects this input to focus it.
	/// </summary>
	public UIInput _UIInput;
	
	#region 個人称号
	[Header("Title（個人称号）")]
	public Transform  DeckOpenRootTransform;	// タイトル詰めるため
	public UITexture TitleTexture;	// 称号画像
	/// <summary>
	/// Shown only when the profile being viewed is the player's own (DispDeckOpen).
	/// </summary>
	public GameObject TitleButton;			///称号ボタンを押した時
	
	#endregion
	
	/// <summary>
	/// デッキ公開タイプを選ぶセレクタのビュー情報
	/// </summary>
	readonly Dictionary<User.DECK_OPEN_TYPE, string> _deckOpenTypeSelectorSet =
		new Dictionary<User.DECK_OPEN_TYPE, string>
		{
			{User.DECK_OPEN_TYPE.Free, "全体に公開"},
			{User.DECK_OPEN_TYPE.GuildOnly, "ギルドのみ公開"},
			{User.DECK_OPEN_TYPE.Close, "非公開"}
		};
	
	/// <summary>
	/// Set in Init from param "showUser"; every Disp method reads it, so none of them can run
	/// before Init.
	/// </summary>
	OtherUser _showUser;		// 表示していいるユーザー
	UserSummary _summary;	// 表示しているユーザーの出撃情報
	
	/// <summary>
	/// Starts at the shown user's stored type, changes through the picker, and is sent to the
	/// server only by OnChangeOpenDeck; it must be one of the three dictionary keys for the label
	/// lookup to succeed.
	/// </summary>
	User.DECK_OPEN_TYPE _selectedDeckOpenType;
	
	bool _isOwnView;             // 自分のビューか
	/// <summary>
	/// Starts false for each page instance and becomes true only after a successful Scout in
	/// OnInviteGuildButton; it is not read from server data.
	/// </summary>
	bool _isScoutedViewUser;      // 勧誘済か
	
	/// <summary>
	/// Left and Right each choose a pair of animator trigger names in StartShowLeaderAnimation;
	/// None matches neither branch.
	/// </summary>
	enum LeaderRotateAnimationState
	{
		None = 0,
		Left = 1,
		Right = 2
	}

	protected override BG_KIND GetBgKind() {
		return BG_KIND.None;
	}
	
	/// <summary>
	/// ほかのユーザのビューが好いているユーザか
	/// </summary>
	bool IsFavedUser {
		// Recomputed on every read from the fav list, so DispButtons picks up changes made by the
		// fav popups.
		get { return User.First().UserFavs.Any(x => x.FavUserId == _showUser.Id); }
	}
	
	/// <summary>
	/// ほかのユーザのビューが勧誘済みユーザか
	/// </summary>
	bool IsScoutedUser {
		get { return _isScoutedViewUser; }
	}
	
	/// <summary>
	/// ほかのユーザのビューがブロック済みユーザか
	/// </summary>
	bool IsBlockedUser {
		// Recomputed on every read from User.Me's block list, so DispBlock reflects the result of
		// the block popups.
		get { return User.Me.UserBlocks.Any(x => x.TargetUserId == _showUser.Id); }
	}
	
	/// <summary>
	/// BeforeInit
	/// </summary>
	/// <returns>The init.</returns>
	/// <param name="param">Parameter.</param>
	public override IEnumerator BeforeInit (Hashtable param) {
		// 他のユーザー用
		int user_id = (int)param["user_id"];
		// param["user_id"] must hold a boxed int, or the cast fails; the API coroutine is awaited
		// before its value is read.
		var coroutine = UsersApi.Show (user_id);
		yield return coroutine.Wait;
		var data = coroutine.Value;

		// On an API error this yields false and stops, so "showUser" is never stored and Init must
		// not run for this param.
		if (ApiCommon.HasError (data)) {
			yield return false;
			yield break;
		}
		param ["showUser"] = data ["user"].As<OtherUser> ();
		yield return true;
	}

	public override IEnumerator AfterInit(Hashtable param)
	{
		// Base AfterInit finishes first; the sphere texture is then raised above the dragon, e.g.
		// depths 5 and 8 become 8 and 5, while equal depths stay unchanged.
		yield return StartCoroutine(base.AfterInit(param));
		
		// 表示の階層調整 //
		if (SphereTexture.depth < DragonTexture.depth)
		{
			int temp = SphereTexture.depth;
			SphereTexture.depth = DragonTexture.depth;
			DragonTexture.depth = temp;
		}
	}

	/// <summary>
	/// Init
	/// </summary>
	/// <returns>The init.</returns>
	/// <param name="param">Parameter.</param>
	public override IEnumerator Init(Hashtable param) {
		
		yield return StartCoroutine(base.Init (param));
		
		// A Gesture object is created from the prefab only when none exists, so opening the page
		// repeatedly does not stack duplicates.
		if (FindObjectOfType<Gesture>() == null) {
			UnityEngine.Object gesture = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/Common/Gesture"));
			gesture.name = "Gesture";
		}        

		_showUser = param.GetValueOrDefault<OtherUser>("showUser");
		// Must be set before DispPage, because every section chooses its panels from it.
		_isOwnView = _showUser.Id == User.Me.Id;
		_summary = _showUser.UserSummary;
		_selectedDeckOpenType = _showUser.DeckOpenTypeEnum;

		DispPage ();

		// Leader animator, effect mask and input controller are switched on through
		// StartWaitingCoroutine with a 0.1 delay argument, after the page content is built.
		this.StartWaitingCoroutine(() => {
			LeaderViewAnimator.gameObject.SetActive(true);
			EffectMask.gameObject.SetActive(true);
			InputController.SetActive(true);
		}, 0.1f);
	}

	/// <summary>
	/// ページを表示する
	/// </summary>
	void DispPage () {
		// DispUserText grows the comment panel, and DispMessages hooks TableReposition(false) for
		// later list changes; the final TableReposition(true) lays out the table after every
		// section has set its size and visibility.
		DispGuildHeader ();
		DispHeader ();
		DispShowLeader ();
		DispUserText ();
		DispDeckOpen ();	// 公開デッキ表示
		DispMyCode ();
		DispButtons ();
		DispMessages ();
		DispBlock (_showUser);
        TableReposition(true);
	}
	
	/// <summary>
	/// ギルドヘッダを表示する
	/// </summary>
	void DispGuildHeader() {
		// Hidden on the player's own profile and for users without a guild; OnGuildName relies on
		// this header being visible only when GuildUser exists.
		if (_isOwnView || _showUser.GuildUser == null) {
			GuildHeader.SetActive(false);
			return;
		}
		GuildHeader.SetActive(true);
		GuildNameLabel.text = _showUser.GuildUser.Guild.Label;
		GuildNameLabel.fontSize = 24;
		// The navigator sprite sits half the label width plus 30 from center, e.g. a label 200
		// wide puts it at x = 130.
		GuildNameNabigatorSprite.transform.SetLocalX(GuildNameLabel.width / 2 + 30);
		// Without a guild position, the position label and the bottom margin are hidden together.
		if (_showUser.GuildUser.GuildPosition == null) {
			GuildPositionLabel.gameObject.SetActive(false);
			GuildHeaderMarginBottom.gameObject.SetActive(false);
		} else {
			GuildPositionLabel.text = _showUser.GuildUser.GuildPosition.Position.Label;
			GuildPositionLabel.gameObject.SetActive(true);
			GuildHeaderMarginBottom.gameObject.SetActive(true);
			// -- カスタムラベル対応 -- //
			CustomLabelSetting setting_GuildPosition = WhSingletonMonoBehaviour<CustomLabelManager>.Instance.getSettingInstance(CustomLabelManager.SETTING_TYPE.SkillLv);
			GuildPositionLabel.color = CustomLabelSetting.TextColor(setting_GuildPosition.colorType);
			GuildPositionLabel.trueTypeFont = setting_GuildPosition.font;
			GuildPositionLabel.applyGradient = setting_GuildPosition.gradientFlag;
			GuildPositionLabel.gradientTop = setting_GuildPosition.gradientTop;
			GuildPositionLabel.gradientBottom = setting_GuildPosition.gradientBottom;
		}
	}

	/// <summary>
	/// ユーザー名とかヘッダとかを表示する
	/// </summary>
	void DispHeader () {
		if (_showUser.GuildUser != null) {
			// Ranks below 4 use a sprite, e.g. rank 2 gives "rank_2"; other ranks are written as
			// text, e.g. 7 gives "7位".
			if (_showUser.GuildUser.AtkDfnRank != null && _showUser.GuildUser.AtkDfnRank < 4) {
				GuildRankSprite.spriteName = string.Format("rank_{0}", _showUser.GuildUser.AtkDfnRank);
				GuildRankSprite.gameObject.SetActive(true);
				GuildRankLabel.gameObject.SetActive(false);
			} else {
				GuildRankSprite.gameObject.SetActive(false);
				GuildRankLabel.text = string.Format("{0}位", _showUser.GuildUser.AtkDfnRank);
				GuildRankLabel.gameObject.SetActive(true);
			}
		}
		UserNameLabel.text   = _showUser.Label;
		UserLevelLabel.text  = _showUser.Level.ToString();
		UserStatusLabel.text = _showUser.AtkDfnSum.ToString();
		// The attend rate is shown only when the user has a guild.
		if (_showUser.GuildUser != null) {
			BattlesRateLabel.text = string.Format("{0}%", _showUser.GuildUser.CurrentAttendRate);
		}
	}

	/// <summary>
	/// 流れてくる会話を表示する
	/// </summary>
	void DispMessages() {

		// The callback re-lays out the table whenever the message list changes size.
		MessageListCtrl.Init(_showUser, User.Me, _showUser.UserMessages.List, () => {
			TableReposition(false);
		});

	}

	/// <summary>
	/// 表示しているユーザのリーダーを表示する
	/// </summary>
	void DispShowLeader () {
		// Leader card and beast come from the user's used deck; both textures load asynchronously
		// through coroutines.
		Card	card     = _showUser.UsedDeck.LeaderCard.UserCard.Card;
		Beast	beast    = _showUser.UsedDeck.LeaderBeast.UserBeast.Beast;
		StartCoroutine (WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture (card, CARD_PING_TYPE.Stand, SphereTexture, -1, -1));
		StartCoroutine (WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture (beast, BEAST_PING_TYPE.Stand, DragonTexture, -1, -1));
        // ExLarge scales the widget by 1.3, Large by 1.15, anything else by 1.0; the int cast
        // truncates, e.g. 400 × 1.3 = 520 and 333 × 1.15 = 382.95 → 382.
        var scaleFactor = beast.StandViewScale == Unit.UnitStandViewScale.ExLarge ? 1.3f : (beast.StandViewScale == Unit.UnitStandViewScale.Large ? 1.15f : 1.0f);
		DragonTexture.width = (int)(DragonTexture.width * scaleFactor);
		DragonTexture.height = (int)(DragonTexture.height * scaleFactor);
	}


	/// <summary>
	/// リーダーの入れ替えスクロールを行う
	/// </summary>
	/// <param name="state">State.</param>
	string _prevAnimatorTrigger = string.Empty;
	/// <summary>
	/// Rotates the two leader images. Calls made while a rotation is locked are dropped. The
	/// trigger depends on which texture is currently on top, and the scheduled depth swap flips
	/// that order, so the next call picks the other trigger of the pair.
	/// </summary>
	void StartShowLeaderAnimation(LeaderRotateAnimationState state)
	{
		if (_isLeaderViewAnimation) return;
		_isLeaderViewAnimation = true;
		// Clears the trigger from the previous rotation, so a trigger that was not consumed cannot
		// fire again alongside the new one.
		if(!string.IsNullOrEmpty(_prevAnimatorTrigger)) LeaderViewAnimator.ResetTrigger(_prevAnimatorTrigger);
		string trigger = string.Empty;
		
		// animationのtrigger
		if (state == LeaderRotateAnimationState.Left)
		{
			// Sphere at or below the dragon: Left uses "Left2" and Right uses "Right1"; sphere on
			// top: "Left1" and "Right2".
			trigger = (SphereTexture.depth <= DragonTexture.depth) ? "Left2" : "Left1";
		}
		else if (state == LeaderRotateAnimationState.Right)
		{
			trigger = (SphereTexture.depth <= DragonTexture.depth) ? "Right1" : "Right2";
		}
		LeaderViewAnimator.SetTrigger(_prevAnimatorTrigger = trigger);

		// 表示の階層調整
		this.StartWaitingCoroutine(() =>
		                     {
			// Depths are swapped 0.05 before the lock is released (0.20 with the default 0.25).
			int temp = SphereTexture.depth;
			SphereTexture.depth = DragonTexture.depth;
			DragonTexture.depth = temp;

		}, LeaderAnimationLockTime - 0.05f);	// 体感的な擬似化処理があるので0.05f戻りを早める

		// Components are fetched once and cached in the fields below.
		UIWidget w = _WidgetController ?? (_WidgetController = InputController.GetComponent<UIWidget>());
		TweenAlpha t = _TweenController ?? (_TweenController = InputController.GetComponent<TweenAlpha>());
		// The alpha tween restarts from its beginning on each rotation.
		t.ResetToBeginning();
		t.Play();
		
		// アニメーション終了を入力フラグの解除
		this.StartWaitingCoroutine(() => _isLeaderViewAnimation = false, LeaderAnimationLockTime);
	}
	private UIWidget _WidgetController;
	private TweenAlpha _TweenController;
	
	private bool _isLeaderViewAnimation;
		                  
	
	#region アニメーションコールバック
	// アニメーションのコールバック カードは寝ているので左で
	public void OnLeaderViewAnimationLeft() {

		// The Left callback starts a Right rotation, and the Right callback starts a Left one; the
		// state only picks trigger names.
		StartShowLeaderAnimation(LeaderRotateAnimationState.Right);
	}
	// アニメーションのコールバック カードは立っているので右で
	public void OnLeaderViewAnimationRight() {
		
		StartShowLeaderAnimation(LeaderRotateAnimationState.Left);
	}
	#endregion
	
	/// <summary>
	/// ユーザーの紹介文でレイアウト。
	/// </summary>
	void DispUserText() {
		
		// Another user's caption goes into the read-only label, and the panel height is increased
		// by the extra text height; the increase adds to the current height, so it is meant to run
		// once. On the player's own profile the caption goes into the edit input instead.
		if (!_isOwnView) {
			UserCommentLabel.text = _showUser.Caption;
			var TextHeight = WhCommon.CalcAddTextHeight(UserCommentLabel, _showUser.Caption, 1);
			UserCommentPanel.height += TextHeight;
		} else {
			UserCommentEditInput.value = _showUser.Caption;
		}

		UserCommentPanel.gameObject.SetActive(!_isOwnView);
		UserCommentEditPanel.gameObject.SetActive(_isOwnView);
	}
	
	/// <summary>
	/// 公開デッキ情報
	/// </summary>
	void DispDeckOpen() {
		
		// Editing the deck visibility is offered only on the player's own profile.
		OpenDeckEditPanel.SetActive(_isOwnView);
		
		// 公開デッキ(自分用)
		OpenDeckSelectLabel.text = _deckOpenTypeSelectorSet[_selectedDeckOpenType];
		
		// 公開デッキ(表示用)
		UserTitle title = _showUser.RepresentUserTitle();
		// With a representative title, its image loads and DeckOpenRootTransform moves down 120
		// from its current position, so each call moves it again.
		if(title != null){
			TitleTexture.gameObject.SetActive(true);
			StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(title.Title, TitleTexture, -1, -1));
			DeckOpenRootTransform.SetLocalY(DeckOpenRootTransform.localPosition.y - 120f); // フレームが縦に伸びたので下げる
		}

		//称号ボタン(自分で表示しているとき用だけ ここに置いたのはその方が楽だから)
		TitleButton.SetActive(_showUser.Id == User.Me.Id);

		// Visible when the deck is Free, or GuildOnly with both users in the same guild; e.g. a
		// Close deck, or GuildOnly from another guild, stays hidden. It is never shown on the
		// player's own profile.
		bool canOpen = _showUser.IsFree
			|| (_showUser.IsGuildOnly
			    && _showUser.GuildUser != null && _showUser.GuildUser.GuildId == User.Me.GuildUser.GuildId);
		
		OpenDeckShowPanel.SetActive( canOpen && !_isOwnView);
	}
	
	/// <summary>
	/// マイコードを表示する
	/// </summary>
	void DispMyCode() {
		
		// Only the player's own profile shows the invite code, read from User.Me.
		MyCodePanal.SetActive(_isOwnView);
		
		if (_isOwnView) {
			MyCodeLabel.text = User.Me.InviteCode;
		}
		
	}

	/// <summary>
	/// ボタンを表示する
	/// </summary>
	void DispButtons () {
		// Exactly one of the two button panels is active.
		OwnButtonsPanel.SetActive(_isOwnView);
		OtherButtonsPanel.SetActive(!_isOwnView);
		if (!_isOwnView) {
			if (IsFavedUser) {
				// Both the sprite and UIButton.normalSprite are set, so the button returns to the
				// chosen sprite after hover or press.
				FavButton.GetComponent<UISprite>().spriteName = "btn_friend_ban";
				FavButton.GetComponent<UIButton>().normalSprite="btn_friend_ban";
			} else {
				FavButton.GetComponent<UISprite>().spriteName = "btn_friend";
				FavButton.GetComponent<UIButton>().normalSprite="btn_friend";
			}
			var isSameGuild = _showUser.GuildUser != null && _showUser.GuildUser.GuildId == User.Me.GuildUser.GuildId;
			// Invite is enabled only when no scout was sent from this page, the users are in
			// different guilds, and the player's guild reports HasRemainMembers.
			if(!IsScoutedUser && !isSameGuild && User.Me.GuildUser.Guild.HasRemainMembers)
			{
				InviteGuildButton.isEnabled = true;
			}
			else
			{
				InviteGuildButton.isEnabled = false;
			}
		}
	}
	
	/// <summary>
	/// ユーザーのブロック情報を表示する
	/// </summary>
	void DispBlock (User user) {
		// The sprite follows IsBlockedUser for the shown user; the panel is hidden on the player's
		// own profile.
		if (IsBlockedUser) {
			BlockButton.GetComponent<UISprite>().spriteName = "btn_blacklist_ban";
			BlockButton.GetComponent<UIButton>().normalSprite="btn_blacklist_ban";
		} else {
			BlockButton.GetComponent<UISprite>().spriteName = "btn_blacklist_add";
			BlockButton.GetComponent<UIButton>().normalSprite="btn_blacklist_add";
		}
		
		BlockButtonPanel.SetActive(!_isOwnView);
	}
	
	/// <summary>
	/// Tableのリポジトリ（並び変え）を定期的に行う
	/// </summary>
	public void TableReposition (bool isInit = false) {
		// The init call only repositions. Later calls, from the message list, deactivate the
		// effect mask and both leader textures while Reposition runs and reactivate them
		// afterwards.
		if (isInit) {
			PageTable.Reposition ();
		} else {
			EffectMask.gameObject.SetActive(false);
			SphereTexture.gameObject.SetActive(false);
			DragonTexture.gameObject.SetActive(false);
			PageTable.Reposition ();
			EffectMask.gameObject.SetActive(true);
			SphereTexture.gameObject.SetActive(true);
			DragonTexture.gameObject.SetActive(true);
		}
	}

	#region イベントハンドラ
	/// <summary>
	/// 称号を選択
	/// </summary>
	public void OnClickTitle() {
		// Without any title an alert is shown and no navigation happens.
		if(User.Me.UserTitles.Count==0){
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog ("個人勲章を獲得していません。",null);
			return;

		}
		var param = new Hashtable();
		param ["decorationType"] = SelectDecorationPage.DECORATION_TYPE.UserTitle;
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/SelectDecorationPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force);
	}

    // 会話挿入
    public void ShowChat() {
        _UIInput.isSelected = true;
    }

    // ギルド情報ボタン
    public void OnGuildName() {
        var userParams = new Hashtable();
        // Only reachable through the guild header, which DispGuildHeader shows only when GuildUser
        // exists.
        userParams.Add("guild_id", _showUser.GuildUser.GuildId);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, userParams, PageManager.REFRESH_TYPE.Force);
    }
    
    /// <summary>
    /// ユーザー紹介文の変更ボタンを押したとき。
    /// </summary>
    public void OnUserTextEdit() {
        // 入力値から改行、空白文字を除去する。
        var input = UserCommentEditLabel.text.Replace("\n", " ").Trim();
        
        // 入力値チェック
        if (string.IsNullOrEmpty(input)) {
            // Newlines become spaces before trimming, e.g. "hi\nthere " becomes "hi there";
            // whitespace-only input ends up empty and is rejected here.
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("コメントが入力されていません。");
            return;
        }
        
        // The check uses 100, while the message text shows
        // WhConst.PROFILE_USER_CAPTION_LENGTH_FULL as the limit.
        if (StringUtil.IsOverwrapSize(input, 100)) {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(string.Format("{0}文字を超えています。\n全角{0}文字以内で入力してください。", WhConst.PROFILE_USER_CAPTION_LENGTH_FULL));
            return;
        }
        
        // After the response, the first server message is shown if there is one, and the sent text
        // is written back into the edit input in either case.
        MyApi.UpdateCaption (input, data => {
            if (ApiCommon.HasMessage (data)) {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages (data) [0]);
            }
            UserCommentEditInput.value = input;
            return null;
        });
    }

	/// <summary>
	/// 出撃データへボタン
	/// </summary>
	public void OnBattleDataButton () {
		// The record popup needs "user_summary"; the summary from Init is reused when present,
		// otherwise it is fetched once and cached in _summary for later clicks.
		var param = new Hashtable () {
			{ "user", _showUser },
		};
		if (_summary != null) {
			param.Add ("user_summary", _summary);
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup ("Prefab/Profile/UserBattleRecordPopup", param);
		} else {
			UsersApi.UserSummary (_showUser.Id, (data) => {
				_summary = data ["user_summary"].As<UserSummary> ();
				param.Add ("user_summary", _summary);
				WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup ("Prefab/Profile/UserBattleRecordPopup", param);
				return null;
			});
		}
	}

	/// <summary>
	/// リストへボタン
	/// </summary>
	public void OnBlockListButton () {
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/BlockListPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force);
	}

	/// <summary>
	/// リストへボタン
	/// </summary>
	public void OnFavListButton () {
		WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/FavListPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force);
	}
	
	/// <summary>
	/// メッセージのやり取り不可から、あいさつメッセージ送付へ変更
	/// </summary>
	public void OnHelloButton () {
		FavActions.Hello (_showUser, null, () => {
			// After the greeting is sent, the message list display is refreshed.
			MessageListCtrl.UpdateListDisp (1);
		});
	}

	/// <summary>
	/// よく会うフレンドのアイコン
	/// </summary>
	public void OnFavButton () {
		// Both branches refresh the buttons and mark the previous page to re-init once on back;
		// only registration also refreshes the block display with the returned user.
		if (IsFavedUser) {
			FavActions.ShowRemoveFavPopup (_showUser, () => {
				DispButtons ();
				CommonFooterCtrl.SetBackPageForceInitOnce();
			});
		} else {
			FavActions.ShowFavRegisterPopup (_showUser, user => {
				DispBlock (user);
				DispButtons ();
				CommonFooterCtrl.SetBackPageForceInitOnce();
			});
		}
	}

	/// <summary>
	/// ギルドへ誘うボタン(勧誘)
	/// </summary>
	public void OnInviteGuildButton () {	// 勧誘すると強制的に下に並び変えられるけど
		// A disabled button can still raise the click, so the handler checks isEnabled itself.
		if(!InviteGuildButton.isEnabled){
			return;
		}

		MyGuildsApi.Scout(_showUser.Id, data=>{
			if (!ApiCommon.HasError (data)) {
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(string.Format("{0}を勧誘しました。\n[FFA290]※承認され次第、加入が成立します。[-]", _showUser.Label));
				// Marking the user as scouted and re-running DispButtons disables the invite
				// button for the rest of this page's life.
				_isScoutedViewUser = true;
				DispButtons();
			}
			return null;
		});
		
	}
	

	/// <summary>
	/// ブラックリスト登録、解除
	/// </summary>
	public void OnBlockUser () {
		// Add and remove both refresh the block and button displays and mark the previous page to
		// re-init on back.
		if (IsBlockedUser) {
			FavActions.ShowRemoveBlockPopup (_showUser, user => {
				DispBlock (user);
				DispButtons ();
				CommonFooterCtrl.SetBackPageForceInitOnce();
			}
			);
		} else {
			FavActions.ShowAddBlockPopup (_showUser, user => {
				DispBlock (user);
				DispButtons ();
				CommonFooterCtrl.SetBackPageForceInitOnce();
			});
		}
	}
	#endregion

	#region //公開デッキ関連
	/// <summary>
	/// デッキ公開範囲変更セレクターを表示。
	/// </summary>
	public void OnOpenDeckSelect() {

		// The picker lists the dictionary values, and the chosen index maps back through Keys;
		// this works because a dictionary's Keys and Values enumerate in the same order. Picking
		// only changes the label; nothing is saved until OnChangeOpenDeck.
		var picker = new Picker();

		picker.show(_deckOpenTypeSelectorSet.Values.ToArray(), idx => {
			_selectedDeckOpenType = _deckOpenTypeSelectorSet.Keys.ToArray()[idx];
			OpenDeckSelectLabel.text = _deckOpenTypeSelectorSet [_selectedDeckOpenType];
		}, titlelabel);

	}

	/// <summary>
	/// デッキ公開範囲変更APIを呼ぶ
	/// </summary>
	public void OnChangeOpenDeck() {
		// The selected enum is sent as its int value; only the first returned message is shown.
		MyApi.UpdateDeckOpenType((int)_selectedDeckOpenType, body => {
			if (ApiCommon.HasMessage (body)) 	// 表示で必要なので一応残した
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(body)[0]);
			return null;
		});
	}

	/// <summary>
	/// 公開デッキボタン
	/// </summary>
	public void OnShowOpenDeck() {
		var userParams = new Hashtable ();
		// The open-deck page receives the shown user under "user".
		userParams.Add ("user", _showUser);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/OpenDeckPage", PageManager.ANIME.Black, userParams, PageManager.REFRESH_TYPE.Force);
	}
	#endregion
}
