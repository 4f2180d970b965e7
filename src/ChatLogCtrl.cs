/*
 * Shows guild chat in a footer panel. Each AlwaysUpdate call handles at most one new entry from
 * GuildDataManager's message list, lights the unread badge when the entry is newer than the stored
 * last-message time, and adds a row to the table. Rows are named so newer messages order first.
 * The table is capped at MAX_CHAT_LOG_COUNT children plus one, and the background is stretched
 * down to the last child. Text and stamp messages are posted through MyGuildsApi in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class ChatLogCtrl : GuildBattleCtrlBase
{
	const int MAX_CHAT_LOG_COUNT = 20;
	const int MIN_FRAME_HIGHT = 130;

	public UILabel CalcMessageHeightLabel;

	public UIInput _UIInput;

	public GameObject ChatContentRoot;

	public GameObject ChatContentPrefab;

	public UITable Table;

	public GameObject ChatLogBadge;

	public UISprite BG;

	[SerializeField] GameObject stampButton;

	/// <summary>
	/// Count of entries in Messages already handled; it also advances past entries skipped for
	/// lacking a GuildUser, so none is revisited.
	/// </summary>
	int lastIndex;

	void Start()
	{
		ChatLogBadge.SetActive(false);

		// v102 :  UIInputが長押しをサポートしていないので拡張クラスを追加します.
		if (_UIInput != null) {
			_UIInput.gameObject.AddComponent<UIInputCustomHook>();
		}
	}

	void Update()
	{

	}

	public override void Init()
	{
		// スタンプ押せるか.
		stampButton.SetActive(StampGroup.ShowSelectStampButton());
	}

	// 毎フレーム情報取得.
	public override void AlwaysUpdate()
	{
		var actions = GuildDataManager.Instance.Messages;
		if (actions.Count > lastIndex) { // リストに追加されているかどうか.
			var action = actions[lastIndex];

			// 空白と,ギルド情報がなくStartを受信した時は無視する.
			if (action.GuildUser != null) {
				// ログ表示.
				if (DateTimeUtil.UnixTime(action.CreatedAt) > GuildDataManager.Instance.LastMessageUnixTime) {
					GuildDataManager.Instance.UpdateLastMessageUnixTime(DateTimeUtil.UnixTime(action.CreatedAt));
					ChatLogBadge.SetActive(true);
				}

				ShowChatMessage(action);
			}

			lastIndex++;
		}

		// The badge is cleared and the talk marked read only while the chat footer is open and
		// scrolled above 85.
		if (GetComponent<FooterCtrl>().FooterStatus == FooterCtrl.FOOTER_STATUS.Chat) {
			// 画面を開いており、一番上までスクロールしていた時
			if (GetComponent<FooterCtrl>().ScrollRoot.transform.localPosition.y > 85) {
				ChatLogBadge.SetActive(false);
				GuildLetter.ReadTalk();//少し遅れる問題.
			}
		}
	}

	public void ShowChatMessage(GuildMessage message)
	{
		// 行追加
		GameObject chatObj = NGUITools.AddChild(ChatContentRoot, ChatContentPrefab);

		int height = 0;
		// Only messages without a non-zero StampId are measured through the hidden label; stamps
		// keep height 0.
		if (!(message.StampId.HasValue && message.StampId != 0)) {
			// スタンプでは無いものはここで計算する
			CalcMessageHeightLabel.text = message.Text.Replace("\\n", "\n");
			height = CalcMessageHeightLabel.height;
		}

		// 内容セット
		setContent(chatObj, message, height);

		// Past 21 children, the child second from the end is removed. It is reparented first
		// because Destroy only takes effect at the end of the frame, while Reposition runs in this
		// same call.
		if (Table.transform.childCount > MAX_CHAT_LOG_COUNT + 1) {  // +1はマイナス場所.
			// あふれた分は削除
			Transform oldTr = Table.transform.GetChildren()[Table.transform.childCount - 2];
			oldTr.parent = oldTr.parent.parent;
			Destroy(oldTr.gameObject);
		}

		ChatContentRoot.GetComponent<UITable>().Reposition();

		GetComponent<FooterCtrl>().UpdateHeight();

		// チャットログ背景引き伸ばし
		Stretch();
	}

	/// <summary>
	/// チャットログ背景引き伸ばし
	/// </summary>
	public void Stretch()
	{
		Transform lastTr = Table.transform.GetChildren()[Table.transform.childCount - 1];

		// The background reaches 100 below the last child, with a minimum of 130; for example, y
		// of -400 gives 500, while y of -10 gives 110, which is raised to 130.
		BG.height = Mathf.Max(-((int)lastTr.transform.localPosition.y - 100), MIN_FRAME_HIGHT);
	}

	public void ShowChat()
	{
		_UIInput.isSelected = true;
	}

	public void SendChatMessage()
	{
		StartCoroutine(sendMessageImpl());
	}

	/// <summary>
	/// スタンプ選択ボタン.
	/// </summary>
	public void OnClickShowStamps()
	{
		var options = new Hashtable();
		options["onPostStamp"] = new System.Action<Stamp>(OnPostStamp);
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Stamp/StampPopup", options);
	}

	void OnPostStamp(Stamp stamp)
	{
		StartCoroutine(sendMessageImpl(stamp));
	}


	IEnumerator sendMessageImpl(Stamp stamp = null)
	{
		// スタンプの場合もメッセージだけの場合もあり
		int stampId = stamp == null ? 0 : stamp.Id;
		// A stamp post sends empty text and a text post sends stamp id 0; when both are empty,
		// nothing is sent.
		string message = stampId <= 0 ? _UIInput.value : string.Empty;

		if (message == string.Empty && stampId == 0) {
			yield break;
		}

		var coroutine = MyGuildsApi.Message(message, stampId);
		yield return coroutine.Wait;
		var res = coroutine.Value;

		// The input is cleared only after a successful text post; the sound effect also plays only
		// on success.
		if (res["_errors"] == null) {
			if (stampId==0) {
				_UIInput.value = string.Empty;
			}

			// 送ったときだけしか鳴らさないので.
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 16);
		}
	}

	void setContent(GameObject chatObj,GuildMessage message,int height)
	{
		var chat = chatObj;

		// The name is long.MaxValue minus the Id, padded to 24 digits. For example, Id 6 gives
		// 000009223372036854775801, which sorts before Id 5's 000009223372036854775802.
		chat.name = string.Format("{0:000000000000000000000000}", long.MaxValue - message.Id); // 新しいものが先頭に追加される
		GameObject commentObj;

		if (message.UserId == User.Me.Id) {
			// 自身
			commentObj = chat.transform.Find("CommentPlayer").gameObject;
			commentObj.SetActive(true);

			chat.transform.Find("CommentOther").gameObject.SetActive(false);
		} else {
			// 他
			commentObj = chat.transform.Find("CommentOther").gameObject;
			commentObj.SetActive(true);

			chat.transform.Find("CommentPlayer").gameObject.SetActive(false);
		}

		// フェイス画像
		var face = commentObj.transform.Find("Face").gameObject;
		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(message.GuildUser.LeaderCard, CARD_PING_TYPE.FaceUp, face.GetComponent<UITexture>()));

		// プレイヤー名
		GameObject nameObj = commentObj.transform.Find("Name").gameObject;
		nameObj.GetComponent<UILabel>().text = message.GuildUser.Label;

		// 時間
		GameObject timeObj = commentObj.transform.Find("Time").gameObject;
		timeObj.GetComponent<UILabel>().text = message.CreatedAt.ToShortTimeString();

		bool isStamp = message.StampId.HasValue && message.StampId > 0;
		var frameObj = commentObj.transform.Find("Frame").gameObject;
		var messageObj = commentObj.transform.Find("Comment").gameObject;
		var stampObj = commentObj.transform.Find("Stamp").gameObject;
		// コンテンツ.
		if (isStamp) {
			frameObj.SetActive(false);
			messageObj.SetActive(false);
			var stampSprite = stampObj.GetComponent<UISprite>();
			// The stamp atlas loads in a coroutine on the download manager, and the sprite is
			// assigned in the callback once it is ready.
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(
				WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.CreateAtlas(message.Stamp.StampGroup, (atlas) => {
					print(atlas);
					stampSprite.atlas = atlas;
					stampSprite.spriteName = message.Stamp.SpriteName;
				}));
		} else {
			stampObj.SetActive(false);
			messageObj.GetComponent<UILabel>().text = message.Text.Replace("\\n", "\n");
			// The bubble frame is the measured text height plus 15.
			frameObj.GetComponent<UISprite>().height = height + 15;
		}
	}

}
