/*
 * Static entry points for social actions between the current user and others: greetings (hello),
 * blocking and friend registration. Each action first checks local state on User.Me and shows a
 * dialog instead of going on when a rule fails. Otherwise it calls UsersApi, or it opens the
 * matching popup with a parameter table that the popup's Init reads back by key. Greeting
 * responses are repacked into a table for the caller and pick one of three result popups.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public static class FavActions
{
	/// <summary>
	/// Minimal User built from only an id and a label, so callers that have just an id and a name
	/// can reuse the User-based greeting methods.
	/// </summary>
	private class ProxyUser : User
	{
		public ProxyUser(int userId, string name)
		{
			Id = userId;
			Label = name;
		}
	}

	public static void Hello(int userId, string name, System.Action<Data, System.Collections.Hashtable> callback = null, System.Action commentedCallback = null)
	{
		Hello(new ProxyUser(userId, name), callback, commentedCallback);
	}

	/// <summary>
	/// Each guild member is converted using its user id and label; an empty list still sends a
	/// request with no ids.
	/// </summary>
	public static void Hellos(List<GuildUser> guildUsers, System.Action<Data, System.Collections.Hashtable> callback, System.Action commentedCallback = null)
	{
		var users = new List<User>();
		foreach (var gu in guildUsers)
		{
			users.Add(new ProxyUser(gu.UserId, gu.Label));
		}

		Hellos(users, callback, commentedCallback);
	}

	public static void Hello(User user, System.Action<Data, System.Collections.Hashtable> callback = null, System.Action commentedCallback = null)
	{
		// 自分自身にはHELLOできない
		if (user.Id == User.Me.Id)
		{
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("自分自身に、あいさつすることはできません。");
            return;
        }

		// ハロー
		if (User.Me.UserBlocks.Any(x => x.TargetUserId == user.Id))
		{
            // Targets in the current user's block list are refused with a generic message.
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("あいさつできませんでした。");
            return;
        }

        // The response gives the hello record, the gacha points per comment and the count of
        // not-yet-sent comments; these are passed on to the callback in hashData under the same
        // keys.
        UsersApi.Hello(user.Id, (data) => {
            UserHello hello = data["hello"].As<UserHello>();
            int commentGachaP = data["comment_gachap"].ToInt();
            int notYetCommentNum = data["not_yet_comments"].ToInt();

            var hashData = new Hashtable
            {
                {"hello", hello},
                {"comment_gachap", commentGachaP},
                {"not_yet_comments", notYetCommentNum}
            };

            // A null hello means no greeting record came back, so no popup is shown, but the
            // callback still runs.
            var userHellos = hello == null ? null : new List<UserHello> { hello };

            if (userHellos != null)
            {
                var users = new List<User>();
                users.Add(user);
                ShowHelloPopup(users, userHellos, commentGachaP, notYetCommentNum, commentedCallback);
            }

            if (callback != null)
            {
                callback(data, hashData);
            }

            return null;
        });
    }

    public static void Hellos(List<User> users, System.Action<Data, System.Collections.Hashtable> callback, System.Action commentedCallback = null)
    {
        // Only ids are sent; the users list itself is kept so that the popup can show names.
        UsersApi.HelloAll(users.Select(x => x.Id).ToList(), (data) => {
            var hellos = data["hellos"].As<List<UserHello>>();
            var commentGachaP = data["comment_gachap"].ToInt();
            var notYetCommentNum = data["not_yet_comments"].ToInt();

            var hashData = new Hashtable
            {
                {"hellos", hellos},
                {"comment_gachap", commentGachaP},
                {"not_yet_comments", notYetCommentNum}
            };

            // The popup appears only if at least one hello came back; the callback runs either
            // way.
            if (hellos.Count > 0)
            {
                ShowHelloPopup(users, hellos, commentGachaP, notYetCommentNum, commentedCallback);
            }

            if (callback != null)
            {
                callback(data, hashData);
            }

            return null;
        });
    }

    public static void ShowHelloPopup(List<User> helloUsers, List<UserHello> userHellos, int getCommentGachaP, int notYetCommentNum, System.Action commentedCallback = null)
    {
        var popupName = "";

        // With pending comments and any hello that gave the sender points, the all-points popup is
        // used; with pending comments only, the comment-points popup; otherwise the no-points
        // popup. A null sender point counts as none. For example, FromUserGachap 0 with 3 pending
        // comments gives HelloCommentPointPopup.
        var getCommentGachaPointFlag = userHellos.Any(x => x.FromUserGachap > 0);
        var yetCommentFlag = notYetCommentNum > 0;

        if (getCommentGachaPointFlag && yetCommentFlag)
        {
            popupName = "Prefab/Hello/HelloAllPointPopup";
        }
        else if (yetCommentFlag)
        {
            popupName = "Prefab/Hello/HelloCommentPointPopup";
        }
        else
        {
            popupName = "Prefab/Hello/HelloNoPointPopup";
        }

		var param = new Hashtable
		{
            {"helloUsers", helloUsers},
			{"hellos", userHellos},
            {"comment_gachap", getCommentGachaP},
            {"not_yet_comments", notYetCommentNum}
        };

		// The callback key is added only when a callback exists; HelloPopup reads a missing key as
		// null.
		if (commentedCallback != null)
		{
			param.Add("commented_callback", commentedCallback);
        }

        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(popupName, param);
    }

	public static void ShowAddBlockPopup(User target, Action<User> refreshAction)
	{
		// Checks run in order and only the first failing one sets the message: self, already
		// blocked, total block limit, then daily block limit.
		var errorMessage = string.Empty;
		if (target.Id == User.Me.Id)
		{
			errorMessage = "自分自身はブロックできません。";
		}
		else if (target.IsBlockedByMe())
		{
			errorMessage = "すでにブロック済みです。";
		}
		else if (User.Me.IsBlocksLimit())
		{
			errorMessage = "ブロック数が上限に達しているため\nブロックできませんでした。";
		}
		else if (User.Me.IsBlocksLimitToday())
		{
			errorMessage = "ブロックは一日に５人までしかできません。";
		}

		if(!errorMessage.IsEmpty())
		{
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(errorMessage);
			return;
		}

		var param = new System.Collections.Hashtable();
		param.Add("user", target);
		param.Add("refreshAction", refreshAction);
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Block/AddBlockPopup", param);
	}

	public static void ShowRemoveBlockPopup(User target, Action<User> refreshAction)
	{
		// Only users already in the block list can be unblocked.
		if (!target.IsBlockedByMe())
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("ブロックしていません。");
			return;
		}

		var param = new System.Collections.Hashtable();
		param.Add("user", target);
		param.Add("refreshAction", refreshAction);
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Block/RemoveBlockPopup", param);
	}

	public static void ShowFavRegisterPopup(User target, System.Action<User> successCallback)
	{
		// The same first-failure order applies: self, blocked by me, already a friend, friend
		// limit, and last whether the target has blocked the current user, which gets a message
		// that does not say why.
		var errorMessage = string.Empty;
		if (target.Id == User.Me.Id)
		{
			errorMessage = "自分自身はフレンド登録できません。";
		}
		else if (target.IsBlockedByMe())
        {
			errorMessage = "ブロック中のため\nフレンド登録できませんでした。";
        }
		else if (User.Me.UserFavs.Any(x => x.FavUserId == target.Id))
		{
			errorMessage = "すでにフレンド登録されています。";
		}
		else if (User.Me.IsFavsLimit())
		{
			errorMessage = "フレンド数が上限に達しているため\nフレンド登録できませんでした。";
		}
		else if (target.IsBlockedTarget(User.Me))
		{
			errorMessage = "フレンド登録できませんでした。";
		}

		if(!errorMessage.IsEmpty())
		{
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(errorMessage);
			return;
		}

        // Nothing is sent until the user confirms the dialog; the [FFA290]…[-] tags colour the
        // name. After the request returns, all popups close, the first server message is shown if
        // there is one, and successCallback runs with the target whatever the response.
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(string.Format("[FFA290]{0}[-]をフレンドリストへ登録しますか？", target.Label), () => {
            UsersApi.Fav(target.Id, (data) => {
                WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();

                if (ApiCommon.HasMessage(data))
                {
                    WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0]);
                }

                successCallback(target);

                return null;
            });
        });
	}

	public static void ShowRemoveFavPopup(User target, System.Action callback)
	{
        // Uses the same confirm-then-request flow as registration, ending with the parameterless
        // callback.
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(string.Format("[FFA290]{0}[-]をフレンドリストからはずしますか？", target.Label), () => {
            UsersApi.DestroyFav(target.Id, (data) => {
                WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();

                if (ApiCommon.HasMessage(data))
                {
                    WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0]);
                }

                callback();

                return null;
            });
        });
	}
}
