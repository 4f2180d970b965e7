/*
 * Singleton MonoBehaviour that reacts to the app pausing, resuming and quitting, and sends home
 * rewards saved on the device to the server. A pause resets the iOS badge, saves SlimePrefs and
 * records that a pause happened. A resume clears past notifications and, after such a recorded
 * pause, chooses one resume action from the current page. The two send methods share a static
 * isConnecting flag, so only one HomeApi.GetItems request runs at a time. On success they subtract
 * exactly the amounts that were sent, so rewards saved while the request was in flight are kept.
 */
using System;
using System.Collections;
using UnityEngine;

public class ApplicationManager : WhSingletonMonoBehaviour<ApplicationManager>
{

    /// <summary>
    /// Set only by a pause that happens while no page is loading, so a resume with no such recorded
    /// pause before it skips the resume handling.
    /// </summary>
    bool isPausedOnce = false;

    public string GetAppExtenalResourcesRootPath()
    {
        return Application.persistentDataPath;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause " + pauseStatus);

        if (!pauseStatus)
        {
            NotificationManager.Instance.DeleteAllPastNotifications();
        }
        else
        {
            NotificationManager.Instance.ResetIosBadge();
        }

        // The notification calls above run in every case, but while a page loads a pause neither
        // saves nor sets isPausedOnce, and a resume does nothing more.
        if (PageManager.Instance.IsLoading())
        {
            return;
        }

        if (pauseStatus)
        {
            SlimePrefs.Save();
            isPausedOnce = true;
            return;
        }

        if (!isPausedOnce)
        {
            return;
        }

        // During the tutorial, the app resumes through InitApi.Resume without any page-specific
        // handling.
        if (TutorialManager.Instance.NowTutorial)
        {
            InitApi.Resume(null);
            return;
        }

        var current = PageManager.Instance.GetCurrentPageObject();
        if (current == null)
        {
            InitApi.Resume(null);
            return;
        }

        // Both guild battle page types either exit the battle or reload, and return without
        // calling InitApi.Resume.
        if (current.GetComponent<GuildBattlePage>() != null)
        {
            if (current.GetComponent<GuildBattlePage>().IsNeedExitBattle())
            {
                current.GetComponent<GuildBattlePage>().ExitBattle();
                return;
            }
            current.GetComponent<GuildBattlePage>().Reload();
            return;
        }

        if (current.GetComponent<GuildBattleEventKingPage>() != null)
        {
            if (current.GetComponent<GuildBattleEventKingPage>().IsNeedExitBattle())
            {
                current.GetComponent<GuildBattleEventKingPage>().ExitBattle();
                return;
            }
            current.GetComponent<GuildBattleEventKingPage>().Reload();
            return;
        }

        // If a send has started, the resume ends here without InitApi.Resume. Otherwise it falls
        // through to the checks below.
        if (current.GetComponent<HomeQuestPage>() != null)
        {
            if (TrySendItemsToServer())
            {
                return;
            }
        }

        // A web view page reloads if needed and then still resumes through InitApi.Resume.
        var webViewPage = current.GetComponent<WebViewPage>();
        if(webViewPage != null)
        {
            webViewPage.ReloadIfNeeded();
        }

        InitApi.Resume(null);
    }

    void OnApplicationQuit()
    {
        SlimePrefs.Save();
    }

    public bool InReview { get; set; }

    /// <summary>
    /// Static, and shared by TrySendItemsToServer and TrySendItemsToServerWaitEndPreConnect.
    /// </summary>
    static bool isConnecting = false;

    /// <summary>
    /// 現在一時保存しているアイテムをサーバーに送信する 処理が入った場合 true が返ります
    /// </summary>
    public static bool TrySendItemsToServer( Action finalyCallback = null)
    {
        if (!User.Me.IsTutorialFinished())
        {
            if (finalyCallback != null)
            {
                finalyCallback();
            }
            return false;
        }

        if (CaptureEvent.CurrentEvent() == null && User.Me.InBattleLastOneMinute)
        {
            if (finalyCallback != null)
            {
                finalyCallback();
            }
            return false;
        }

        if (isConnecting)
        { 
            if (finalyCallback != null)
            {
                finalyCallback();
            }
            return false;
        }

        isConnecting = true;

        var exp = Setting.Home.SavedExp;
        var penny = Setting.Home.SavedPenny;
        var gachap = Setting.Home.SavedGachaP;
        var huntCount = Setting.Home.SavedSlimeHuntCount;
        var slashedEventSlimeCount = Setting.Home.SavedSlashedEventSlimeCount;
        var captureP = Setting.Home.SavedCaptureP;
        var rareToken = Setting.Home.SavedRareToken;

        // Only these four counters decide whether to send. If all four are zero, nonzero captureP
        // or rareToken values stay saved and are not sent.
        if (exp == 0 && penny == 0 && gachap == 0 && huntCount == 0)
        {
            isConnecting = false;
            if (finalyCallback != null)
            {
                finalyCallback();
            }
            return false;
        }

        HomeApi.GetItems(exp, gachap, penny, huntCount, captureP, rareToken, data =>
        {
            var present = data["levelup_reward"].As<Present>();
            if (present != null)
            {
                DataManager.Instance.PushStoredData<Present>("home_levelup_reward", present);
            }

            // The sent snapshot is subtracted rather than the counter zeroed. Example: 120 exp is
            // sent, then 30 more is saved while in flight, so 150 − 120 leaves 30 for the next
            // send.
            Setting.Home.SavedExp -= exp;
            Setting.Home.SavedPenny -= penny;
            Setting.Home.SavedGachaP -= gachap;
            Setting.Home.SavedSlimeHuntCount -= huntCount;
            Setting.Home.SavedSlashedEventSlimeCount -= slashedEventSlimeCount;
            Setting.Home.SavedCaptureP -= captureP;
            // The rare token is cleared outright instead of subtracted.
            Setting.Home.SavedRareToken = null;

            isConnecting = false;
            if (finalyCallback != null)
            {
                finalyCallback();
            }

            return null;

        }, (data, e ) =>
        {
            // On error the saved counters are left untouched, so the next call sends them again.
            isConnecting = false;
            if (finalyCallback != null)
            {
                finalyCallback();
            }

            return null;
        });

        return true;
    }



    /// <summary>
    /// 現在一時保存しているアイテムをサーバーに送信する 処理が入っていた場合かぶらないように待機する
    /// </summary>
    public IEnumerator TrySendItemsToServerWaitEndPreConnect(Action callback = null, Action onEffor = null)
    {
        if (!User.Me.IsTutorialFinished())
        {
            yield break;
        }
        
        // Polls once per frame. There is no yield between leaving the loop and setting the flag,
        // so no other coroutine can take the slot in between.
        while (isConnecting)
        {
            yield return null;
        }

        isConnecting = true;

        var exp = Setting.Home.SavedExp;
        var penny = Setting.Home.SavedPenny;
        var gachap = Setting.Home.SavedGachaP;
        var huntCount = Setting.Home.SavedSlimeHuntCount;
        var slashedEventSlimeCount = Setting.Home.SavedSlashedEventSlimeCount;
        var captureP = Setting.Home.SavedCaptureP;
        var rareToken = Setting.Home.SavedRareToken;

        if (exp == 0 && penny == 0 && gachap == 0 && huntCount == 0)
        {
            isConnecting = false;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        HomeApi.GetItems(exp, gachap, penny, huntCount, captureP, rareToken, data =>
        {
            var present = data["levelup_reward"].As<Present>();
            if (present != null)
            {
                DataManager.Instance.PushStoredData<Present>("home_levelup_reward", present);
            }

            Setting.Home.SavedExp -= exp;
            Setting.Home.SavedPenny -= penny;
            Setting.Home.SavedGachaP -= gachap;
            Setting.Home.SavedSlimeHuntCount -= huntCount;
            Setting.Home.SavedSlashedEventSlimeCount -= slashedEventSlimeCount;
            Setting.Home.SavedCaptureP -= captureP;
            Setting.Home.SavedRareToken = null;

            isConnecting = false;
            if (callback != null)
            {
                callback();
            }

            return null;

        }, (data, e) =>
        {
            isConnecting = false;

            if(onEffor != null)
            {
                onEffor();
            }

            return null;
        });
    }

}
