// Stand-in for Stan's Assets Android Native / IOS Native (global namespace): local notifications are
// kept in a list (the device's scheduled notifications: schedule, cancel, cancel all, list pending;
// cleared on Headless.OnReset, nothing is ever shown); no share or Instagram app is installed, so a
// share intent answers (false, "") and an Instagram post APP_NOT_INSTALLED on the next frame.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public sealed class AndroidNotificationBuilder
{
	internal readonly int id;
	internal readonly int time;

	public AndroidNotificationBuilder(int id, string title, string message, int time)
	{
		this.id = id;
		this.time = time;
	}

	public void SetIconName(string name) { }

	public void SetSilentNotification() { }

	public void SetVibration(bool vibration) { }

	public void ShowIfAppIsForeground(bool show) { }
}

public sealed class LocalNotificationTemplate
{
	internal LocalNotificationTemplate(AndroidNotificationBuilder builder)
	{
		Id = builder.id;
		FireDate = DateTime.Now.AddSeconds(builder.time);
	}

	internal int Id { get; private set; }
	internal DateTime FireDate { get; private set; }
}

public sealed class ISN_LocalNotification { }

public sealed class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
	static readonly List<LocalNotificationTemplate> _scheduled = new List<LocalNotificationTemplate>();

	static AndroidNotificationManager()
	{
		Headless.OnReset += () => _scheduled.Clear();
	}

	// Scheduling an id that is already scheduled replaces it.
	public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
	{
		_scheduled.RemoveAll(n => n.Id == builder.id);
		_scheduled.Add(new LocalNotificationTemplate(builder));
	}

	public void CancelLocalNotification(int id, bool clearFromTray)
	{
		_scheduled.RemoveAll(n => n.Id == id);
	}

	public void CancelAllLocalNotifications()
	{
		_scheduled.Clear();
	}

	// includeAll also lists those whose time has already come.
	public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll)
	{
		return _scheduled.FindAll(n => includeAll || n.FireDate > DateTime.Now);
	}
}

public enum InstagramPostResult { NO_ERROR, APP_NOT_INSTALLED }

public sealed class AndroidInstagramManager : Singleton<AndroidInstagramManager>
{
	public static event Action<InstagramPostResult> OnPostingCompleteAction;

	public void Share(Texture2D image, string message)
	{
		Headless.Post(() => OnPostingCompleteAction?.Invoke(InstagramPostResult.APP_NOT_INSTALLED));
	}
}

public static class AndroidSocialGate
{
	public static event Action<bool, string> OnShareIntentCallback;

	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
	{
		Headless.Post(() => OnShareIntentCallback?.Invoke(false, string.Empty));
	}
}
