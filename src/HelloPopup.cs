/*
 * Result popup after greeting one or more users. Init reads the greeted users, the hello records,
 * the per-comment points and the pending-comment count from the table built by
 * FavActions.ShowHelloPopup, and fills whichever labels are assigned. Sending a comment posts the
 * same text to every greeted user, closes the front popup, reports the result and then runs the
 * optional commented callback.
 */
using System;
using System.Linq;

public class HelloPopup : BasePopup
{
	public void OnClose()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
    }

	// コメントを送る
	public void OnSendComment()
	{
		var text = string.Empty;
		if (newCommentLabel != null)
		{
			text = newCommentLabel.text;
		}

		// An unassigned comment label leaves the text empty, which is rejected the same way as a
		// blank entry.
		if (text == null || text.Equals(string.Empty))
		{
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("コメントが入力されていません。");
			return;
		}

		// 文字数判定
		if (text.IsOverwrapSize(MAX_COMMENT_STRING_SIZE))
		{
            var limitText = string.Format("{0}文字を超えています。\n全角{0}文字以内で入力してください。", 150);
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(limitText);
			return;
        }

		// helloしたユーザーIDリスト
		var idList = helloUsers.Select(x => x.Id).ToList();

		// One request carries all the ids, so a group greeting gets a single shared comment.
		UsersApi.PostMessageAll(idList, text, (data) => {
			WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyFrontPopup();

			// A server message replaces the default success notice; only the first message is
			// shown.
			if (ApiCommon.HasMessage(data))
			{
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0]);
			}
			else
			{
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("コメントしました。");
            }

			if (_commentedCallback != null)
			{
				_commentedCallback();
			}

			return null;
		});
	}

	public UILabel helloTitleLabel;
	public UILabel helloMyPointLabel;
	public UILabel helloOtherPointLabel;
	public UILabel commentMyPointLabel1;
	public UILabel commentOtherPointLabel1;
	public UILabel commentMyPointLabel2;
	public UILabel commentOtherPointLabel2;
	public UILabel newCommentLabel;

	private const int MAX_COMMENT_STRING_SIZE = 300;
	private System.Collections.Generic.List<User> helloUsers;
	private System.Collections.Generic.List<UserHello> _hellos;
	private int _commentGachaP;
	private int _notYetComments;
	private Action _commentedCallback;

	public override void Init(System.Collections.Hashtable param = null)
	{
		if (param != null)
		{
			helloUsers = (System.Collections.Generic.List<User>)param["helloUsers"];
			_hellos = param["hellos"] as System.Collections.Generic.List<UserHello>;
			// Both point values are unboxed as int, so the table must hold int entries under these
			// keys, as ShowHelloPopup provides.
			_commentGachaP = (int)param["comment_gachap"];
			_notYetComments = (int)param["not_yet_comments"];

			// A missing key gives null from the Hashtable indexer, which leaves the callback
			// unset.
			object val = param["commented_callback"];
			if (val != null)
			{
				_commentedCallback = (Action)val;
			}
		}

		if (helloUsers == null || helloUsers.Count == 0) return;

		// Sums over all hello records the points earned by the current user and the points given
		// to the greeted users; each record's nullable values must be set.
		int totalMyGachaP = 0;
		int totalGiftGachaP = 0;
		_hellos.ForEach(x => {
			totalMyGachaP += x.FromUserGachap.Value;
			totalGiftGachaP += x.UserGachap.Value;
		});
        
		// Helloメッセージとガチャポイント
		if (helloTitleLabel != null)
		{
			// A single greeted user shows that user's name as the title; several users show "全員"
			// (everyone).
			var helloMessage = (helloUsers.Count == 1) ? helloUsers.First().Label : "全員";
			helloTitleLabel.text = helloMessage;
		}

		if (helloMyPointLabel != null)
		{
			helloMyPointLabel.text = string.Format("[FFA290]{0}[-]にガチャP +{1}", User.Me.Label, totalMyGachaP);
		}
		if (helloOtherPointLabel != null)
		{
			helloOtherPointLabel.text = string.Format("[FFA290]{0}[-]にガチャP +{1}", helloUsers[0].Label, totalGiftGachaP);
			// The other-party line is visible only for a single greeted user, because it names
			// helloUsers[0].
			helloOtherPointLabel.gameObject.SetActive(helloUsers.Count == 1);
		}

		// コメントとガチャポイント
		if (commentMyPointLabel1 != null)
		{
			// Commenting earns the current user twice the per-comment points for each pending
			// comment. For example, 3 pending comments at 5 points each show +30.
			commentMyPointLabel1.text = string.Format("[FFA290]{0}[-]にガチャP +{1}", User.Me.Label, _notYetComments * _commentGachaP * 2);
		}
		if (commentMyPointLabel2 != null)
		{
			commentMyPointLabel2.text = string.Format("[FFA290]{0}[-]にガチャP +{1}", User.Me.Label, _notYetComments * _commentGachaP * 2);
		}

		if (commentOtherPointLabel1 != null && helloUsers.Any())
		{
			// The recipient line names the single user, or reads "other users" for a group, with a
			// single per-comment amount.
			var msg = helloUsers.Count == 1 ? string.Format("[FFA290]{0}[-]にガチャP +{1}", helloUsers[0].Label, _commentGachaP) : string.Format("[FFA290]他のユーザー[-]にガチャP +{0}", _commentGachaP);
			commentOtherPointLabel1.text = msg;
		}
		if (commentOtherPointLabel2 != null && helloUsers.Any())
		{
			var msg = helloUsers.Count == 1 ? string.Format("[FFA290]{0}[-]にガチャP +{1}", helloUsers[0].Label, _commentGachaP) : string.Format("[FFA290]他のユーザー[-]にガチャP +{0}", _commentGachaP);
			commentOtherPointLabel2.text = msg;
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
