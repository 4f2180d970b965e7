using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotificationManager : WhSingletonMonoBehaviour<NotificationManager>
{
    public enum DEVICE_TYPE
    {
        IOS = 1, Android
    }

    public enum LOCAL_NOTIFICATION_TYPE
    {
        //召喚バトル開始10分前
        BeforeGuildBattleStart = 10000,
        //召喚バトルスタート
        GuildBattleStart = 20000,
        //召喚バトル終了10分前
        BeforeGuildBattleEnd = 30000,
        //召喚バトル終了
        GuildBattleEnd = 40000,
        //MP全回復
        MaxMP = 50000
    }

    public enum PUSH_NOTIFICATION_TYPE
    {
        EventNews = 0,
        GuildMaster,
    }

    private const string NOTIFICATION_TYPE_KEY = "notification_type";
    private const string NOTIFICATION_REPEAT_KEY = "notification_repeat";
    private const string NOTIFICATION_DATE_KEY = "notification_date";
    private const string NOTIFICATION_MESSAGE_KEY = "notification_message";
    private const string NOTIFICATION_ID_KEY = "notification_id";

    public void SetNotificationEnabled(LOCAL_NOTIFICATION_TYPE type, bool enabled)
    {
        ES2.Save(enabled, type.ToString());
        if (enabled)
        {
            UpdateGuildBattleLocalNotifications();
            UpdateMPLocalNotifications();
        }
        else
        {
            CancelLocalNotification(type);
        }
    }

    public void SetNotificationEnabled(PUSH_NOTIFICATION_TYPE type, bool enabled)
    {
        ES2.Save(enabled, type.ToString());
    }

    public bool GetNotificationEnabled(LOCAL_NOTIFICATION_TYPE notificationType)
    {
        bool result = false;
        if (ES2.Exists(notificationType.ToString()))
        {
            result = ES2.Load<bool>(notificationType.ToString());
        }
        else
        {
            result = GetDefaultNotificationEnabled(notificationType);
            SetNotificationEnabled(notificationType, result);
        }
        return result;
    }

    public bool GetNotificationEnabled(PUSH_NOTIFICATION_TYPE notificationType)
    {
        bool result = false;
        if (ES2.Exists(notificationType.ToString()))
        {
            result = ES2.Load<bool>(notificationType.ToString());
        }
        else
        {
            result = GetDefaultNotificationEnabled(notificationType);
            SetNotificationEnabled(notificationType, result);
        }
        return result;
    }

    private bool GetDefaultNotificationEnabled(LOCAL_NOTIFICATION_TYPE notificationType)
    {
        switch (notificationType)
        {
            case LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleStart:
                return false;
            case LOCAL_NOTIFICATION_TYPE.GuildBattleStart:
                return true;
            case LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleEnd:
                return false;
            case LOCAL_NOTIFICATION_TYPE.GuildBattleEnd:
                return false;
            case LOCAL_NOTIFICATION_TYPE.MaxMP:
                return true;
            default:
                //ありえないパターン
                return false;
        }
    }

    private bool GetDefaultNotificationEnabled(PUSH_NOTIFICATION_TYPE notificationType)
    {
        switch (notificationType)
        {
            case PUSH_NOTIFICATION_TYPE.EventNews:
                return true;
            case PUSH_NOTIFICATION_TYPE.GuildMaster:
                return true;
            default:
                //ありえないパターン
                return false;
        }
    }

    //端末情報の取得 + ビルド時に使用するIDが必要な処理
    private const string ANDROID_PUSH_PROJECT_NUMBER = "YOUR_PUSH_SENDER_ID";

    /* Androidでのプッシュ通知設定 */
    public void RegisterDeviceForPushNotification()
    {
        AndroidJavaObject pnm = new AndroidJavaObject("android/local/notification/AndroidPushNotificationManager", ANDROID_PUSH_PROJECT_NUMBER);
        pnm.Call("RegisterInBackground", "NotificationManager");
    }
    IEnumerator CheckToken()
    {
        string token = null;
        while (token == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        OnGetToken(token);
    }

    private static WhCallBack.WhNetworkAPICallback aud;
    public void onCallBack(string token)
    {
        Debug.Log("Call From Native. (" + token + ")");
        OnGetToken(token);
    }

    private void OnGetToken(string token) {
        string iosToken = null;
        string androidToken = null;
        DEVICE_TYPE deviceType = NotificationManager.DEVICE_TYPE.IOS;
        androidToken = token;
        deviceType = NotificationManager.DEVICE_TYPE.Android;
        
        MyApi.UpdatePushInfo(iosToken, androidToken, (int)deviceType,
            (Data data) =>
            {
                return null;
            });
    }

    #region local notification

    /* Android用のローカル通知設定 ここから*/

    public void ScheduleSingleNotification(LOCAL_NOTIFICATION_TYPE notificationType, DateTime dateTime, int id = 1, string message = null)
    {
        ScheduleNotification(CreateLocalNotificationInfo(notificationType, dateTime, message, id, false));
    }

    public void ScheduleRepeatNotification(LOCAL_NOTIFICATION_TYPE notificationType, DateTime dateTime, int id = 1, string message = null)
    {
        ScheduleNotification(CreateLocalNotificationInfo(notificationType, dateTime, message, id, true));
    }

    #region GuildBattle
    /// <summary>
    /// Guild Battle関連の通知を更新する
    /// </summary>
    public void UpdateGuildBattleLocalNotifications()
    {
        if (User.Me == null)
        {
            return;
        }

        // GuildBattleの通知は削除する.
        CancelLocalNotification(LOCAL_NOTIFICATION_TYPE.GuildBattleStart);
        CancelLocalNotification(LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleStart);
        CancelLocalNotification(LOCAL_NOTIFICATION_TYPE.GuildBattleEnd);
        CancelLocalNotification(LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleEnd);

        //ギルドバトルの日付を追加
        foreach (GuildBattleSchedule schedule in GuildBattleSchedule.Models)
        {
            //ギルドバトル開始時間
            DateTime noticeStartOfBattle = schedule.StartAt;
            ScheduleRepeatNotification(LOCAL_NOTIFICATION_TYPE.GuildBattleStart, noticeStartOfBattle, schedule.Id);

            //ギルドバトル開始10分前
            DateTime noticeBefore10minuteStart = schedule.StartAt.AddMinutes(-10);
            ScheduleRepeatNotification(LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleStart, noticeBefore10minuteStart, schedule.Id);

            //ギルドバトル終了時間
            DateTime noticeEndOfBattle = schedule.EndAt.AddMinutes(1);
            ScheduleRepeatNotification(LOCAL_NOTIFICATION_TYPE.GuildBattleEnd, noticeEndOfBattle, schedule.Id);

            //ギルドバトル終了時間10分前
            DateTime noticeBefore10minuteEnd = schedule.EndAt.AddMinutes(-10);
            WhSingletonMonoBehaviour<NotificationManager>.Instance.ScheduleRepeatNotification(LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleEnd, noticeBefore10minuteEnd, schedule.Id);
        }
    }
    #endregion GuildBattle

    /// <summary>
    /// Iconの横に表示される数字のバッジをリセットする.
    /// </summary>
    public void ResetIosBadge()
    {
    }

    public void DeleteAllPastNotifications()
    {
        AndroidJavaObject pnm = new AndroidJavaObject("android/local/notification/AndroidLocalNotificationManager");
        pnm.Call("DeleteAllPastNotifications");
    }

    #region MP通知
    public void UpdateMPLocalNotifications()
    {
        if (User.Me == null)
        {
            return;
        }

        // 通知は削除する
        CancelLocalNotification(LOCAL_NOTIFICATION_TYPE.MaxMP);

        // 3未満だったらMP全回復通知予約する
        if (User.Me.GetStaminaWithRegain() < 3)
        {
            ScheduleSingleNotification(LOCAL_NOTIFICATION_TYPE.MaxMP, User.Me.GetFullRegainStaminaAt());
        }
    }
    #endregion MP通知

    #region private関数

    private void ScheduleNotification(LocalNotificationInfo info)
    {
        if (info == null)
        {
            Debug.Log(info.notificationType + "はnullです");
            return;
        }
        if (!GetNotificationEnabled(info.notificationType))
        {
            Debug.Log(info.notificationType + "は有効ではないので通知スケジュールに追加しません");
            return;
        }

        Debug.Log(info.notificationType + ":" + info.dateTime.Hour + ":" + info.dateTime.Minute);

        AndroidJavaObject pnm = new AndroidJavaObject("android/local/notification/AndroidLocalNotificationManager");
        pnm.Call("ScheduleLocalNotification", (int)info.notificationType + info.id, DateTimeUtil.UnixTime(info.dateTime), info.message, info.isRepeat);

        AddId(info.notificationType, info.id);
    }

    private string GetDefaultMessage(LOCAL_NOTIFICATION_TYPE notificationType)
    {
        switch (notificationType)
        {
            case LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleStart:
                return "あと10分で召喚バトル開始！勝利のために準備しよう！";
            case LOCAL_NOTIFICATION_TYPE.GuildBattleStart:
                return "召喚バトル開始！仲間が続々と参戦中！！スタートダッシュに乗り遅れるな！";
            case LOCAL_NOTIFICATION_TYPE.BeforeGuildBattleEnd:
                return "召喚バトル終了10分前！ラストスパート！";
            case LOCAL_NOTIFICATION_TYPE.GuildBattleEnd:
                return "召喚バトル終了！結果はどうかな？";
            case LOCAL_NOTIFICATION_TYPE.MaxMP:
                return "MPが全回復したよ♪ドラゴン討伐に行こう！";
            default:
                return string.Empty;
        }
    }

    private LocalNotificationInfo CreateLocalNotificationInfo(LOCAL_NOTIFICATION_TYPE notificationType, DateTime dateTime, string message, int id, bool isRepeat)
    {
        var info = new LocalNotificationInfo();
        info.notificationType = notificationType;
        info.dateTime = dateTime;
        info.message = message ?? GetDefaultMessage(notificationType);
        info.isRepeat = isRepeat;
        info.id = id;
        if (isRepeat)
        {
            if (dateTime.Ticks < DateTime.Now.AddMinutes(1).Ticks)
            {
                info.dateTime = dateTime.AddDays(1);
            }
        }

        return info;
    }

    private void AddId(LOCAL_NOTIFICATION_TYPE notificationType, int id)
    {
        var key = NOTIFICATION_TYPE_KEY + notificationType.ToString();
        var ids = LoadIds(notificationType);
        if (!ids.Contains(id))
        {
            ids.Add(id);
        }
        ES2.Save(ids.ToArray(), key);
    }

    private void ClearIds(LOCAL_NOTIFICATION_TYPE notificationType)
    {
        var key = NOTIFICATION_TYPE_KEY + notificationType.ToString();
        ES2.Save(new int[0], key);
    }

    private List<int> LoadIds(LOCAL_NOTIFICATION_TYPE notificationType)
    {
        var key = NOTIFICATION_TYPE_KEY + notificationType.ToString();
        if (ES2.Exists(key))
        {
            return new List<int>(ES2.LoadArray<int>(key));
        }
        return new List<int>();
    }

    private string Key(string key, LOCAL_NOTIFICATION_TYPE notificationType, int id)
    {
        return key + notificationType.ToString() + id.ToString();
    }

    public void CancelLocalNotification(LOCAL_NOTIFICATION_TYPE type)
    {
        var ids = LoadIds(type);
        foreach (var id in ids)
        {
            #if UNITY_ANDROID
            AndroidJavaObject pnm = new AndroidJavaObject("android/local/notification/AndroidLocalNotificationManager");
            pnm.Call("CancelNotification", (int)type + id);
            #endif
        }
        ClearIds(type);
    }

    #endregion
}

internal class LocalNotificationInfo
{
    public NotificationManager.LOCAL_NOTIFICATION_TYPE notificationType;
    public int id;
    public DateTime dateTime;
    public string message;
    public bool isRepeat;
}
#endregion local notification
