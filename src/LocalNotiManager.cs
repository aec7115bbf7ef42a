/*
 * Wraps the Android notification manager in a singleton that schedules, cancels and lists local
 * notifications. SetLocalNotification returns the id it used, and a caller can later pass that id
 * to CancelNotificationId to remove that notification. The iOS listing method returns null, so
 * callers must handle a null list on that path.
 */
using UnityEngine;
using SA.Common.Models;
using System.Collections.Generic;
using SA.Common.Pattern;
using SA.Common.Util;

public class LocalNotiManager : UnitySingleton<LocalNotiManager>
{
    protected override void Init()
    {
        // 초기화 이벤트
    }

    public void LocalNotiInit()
    {

    }

    private void OnNotificationScheduleResult(Result res)
    {
        string message = string.Empty;


        if (res.IsSucceeded) {
            message = "Notification was successfully scheduled";
        } else {
            message = "Notification scheduling failed";
        }
    }

    private void OnNotificationIdLoaded(int notificationId)
    {
    }

    // 각 시간별, 어느 상황일 때도 특정 시간 경과시 권유하는 알림창
    public int SetLocalNotification(string title, string message, int time, int localNotiID = -1, bool isSilent = false)
    {
        int n_Id = -1;
        // -1 means no id was given, so IdFactory.NextId supplies one. Any other value is used as
        // it is, even one that is already scheduled.
        if (localNotiID == -1)
        {
            n_Id = IdFactory.NextId;
        }
        else
        {
            n_Id = localNotiID;
        }


        AndroidNotificationBuilder notificationBuilder = new AndroidNotificationBuilder(n_Id, title, message, time);
        notificationBuilder.SetIconName("iclauncher");
        if (isSilent) {
            notificationBuilder.SetSilentNotification();
        } else {
            // This branch is reached only when isSilent is false, so the call always passes false.
            notificationBuilder.SetVibration(isSilent);
        }
        notificationBuilder.ShowIfAppIsForeground(false);

        // Scheduling goes through the shared Singleton instance, so every method here acts on the
        // same notification manager.
        Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(notificationBuilder);

        return n_Id;
    }

    public void CancelNotificationId(int id)
    {
        Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(id, true);
    }

    public void CancelAllNotification()
    {
        Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
    }

    public List<LocalNotificationTemplate> LoadPendingNoti_AOS(bool includeAll)
    {
        // includeAll is passed through unchanged, and the manager's list is returned without
        // filtering.
        List<LocalNotificationTemplate> pendingList = Singleton<AndroidNotificationManager>.Instance.LoadPendingNotifications(includeAll);
        return pendingList;
    }

    public List<ISN_LocalNotification> LoadPendingNoti_IOS(bool includeAll)
    {
        return null;
    }

    private void OnDestroy()
    {
    }
}
