/*
 * Wraps the NPBinding notification service as a singleton. It clears notifications when it wakes
 * and whenever the app resumes, schedules and cancels local notifications, and toggles remote
 * registration. Add builds a CrossPlatformNotification through _CreateNotification and schedules
 * it through _Add, returning the string ScheduleLocalNotification gives back; Remove takes that
 * string to cancel it. Remote registration state lives in m_IsEnableRemote, which changes only
 * through the enableRemote setter, and the quit handler turns it off. OnEnable and OnDisable
 * attach and detach five NotificationService event handlers, all of which have empty bodies.
 */
using System;
using System.Collections;
using UnityEngine;
using VoxelBusters.DesignPatterns;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class VELROBEXNotificationManager : GSingletonMono<VELROBEXNotificationManager>
{
    /// <summary>
    /// Tracks whether remote registration was last requested. It starts false, so the first
    /// assignment of true triggers a register call.
    /// </summary>
    bool m_IsEnableRemote = false;

    /// <summary>
    /// Write-only. Setting the same value again does nothing; a change from false to true
    /// registers, and a change from true to false unregisters.
    /// </summary>
    public bool enableRemote
    {
        set
        {
            if (m_IsEnableRemote != value)
            {
                if (m_IsEnableRemote == false)
                {
                    NPBinding.NotificationService.RegisterForRemoteNotifications();
                }
                else
                {
                    NPBinding.NotificationService.UnregisterForRemoteNotifications();
                }
                m_IsEnableRemote = value;
            }
        }
    }

    /// <summary>
    /// Clears notifications once at startup, after the base class's Awake has run.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        NPBinding.NotificationService.ClearNotifications();
    }

    /// <summary>
    /// Unity calls this with pause false when the app resumes, so notifications are cleared again
    /// at that point.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            NPBinding.NotificationService.ClearNotifications();
        }
    }

    /// <summary>
    /// Unregisters from remote notifications on quit, but only if enableRemote was set to true
    /// earlier.
    /// </summary>
    void OnApplicationQuit()
    {
        enableRemote = false;
    }

    /// <summary>
    /// Handlers are added here and removed in OnDisable, so each enable/disable pair leaves the
    /// static events as they were.
    /// </summary>
    void OnEnable()
    {
        NotificationService.DidFinishRegisterForRemoteNotificationEvent += DidFinishRegisterForRemoteNotificationEvent;
        NotificationService.DidLaunchWithLocalNotificationEvent += DidLaunchWithLocalNotificationEvent;
        NotificationService.DidLaunchWithRemoteNotificationEvent += DidLaunchWithRemoteNotificationEvent;
        NotificationService.DidReceiveLocalNotificationEvent += DidReceiveLocalNotificationEvent;
        NotificationService.DidReceiveRemoteNotificationEvent += DidReceiveRemoteNotificationEvent;
    }

    void OnDisable()
    {
        // unregister from the events
        NotificationService.DidFinishRegisterForRemoteNotificationEvent -= DidFinishRegisterForRemoteNotificationEvent;
        NotificationService.DidLaunchWithLocalNotificationEvent -= DidLaunchWithLocalNotificationEvent;
        NotificationService.DidLaunchWithRemoteNotificationEvent -= DidLaunchWithRemoteNotificationEvent;
        NotificationService.DidReceiveLocalNotificationEvent -= DidReceiveLocalNotificationEvent;
        NotificationService.DidReceiveRemoteNotificationEvent -= DidReceiveRemoteNotificationEvent;
    }

    /// <summary>
    /// Schedules a one-shot notification, passing default(eNotificationRepeatInterval) as the
    /// repeat interval. With _fireAfterSec = 60, the fire date is the local time now plus one
    /// minute.
    /// </summary>
    public string Add(string _icon, string _sound, string _title, string _text, string _alertBody, string _data, long _fireAfterSec)
    {
        CrossPlatformNotification _notification = _CreateNotification(_icon, _sound, _title, _text, _alertBody, _data, _fireAfterSec, default(eNotificationRepeatInterval));
        return _Add(_notification);
    }

    /// <summary>
    /// Takes the string that Add returned and cancels that scheduled notification.
    /// </summary>
    public void Remove(string _notificationID)
    {
        NPBinding.NotificationService.CancelLocalNotification(_notificationID);
    }

    public void RemoveAll()
    {
        NPBinding.NotificationService.CancelAllLocalNotification();
    }

    public void RegisterNotificationTypes(NotificationType _notificationTypes)
    {
        NPBinding.NotificationService.RegisterNotificationTypes(_notificationTypes);
    }

    public NotificationType EnabledNotificationTypes()
    {
        return NPBinding.NotificationService.EnabledNotificationTypes();
    }


    // PRIVATE METHODS

    private string _Add(CrossPlatformNotification _notification)
    {
        return NPBinding.NotificationService.ScheduleLocalNotification(_notification);
    }

    /// <summary>
    /// Maps _text to both the iOS alert action and the Android ticker text, _title only to Android,
    /// and _icon to the Android large icon.
    /// </summary>
    private CrossPlatformNotification _CreateNotification(string _icon, string _sound, string _title, string _text, string _alertBody, string _data, long _fireAfterSec, eNotificationRepeatInterval _repeatInterval)
    {
        // UserInfo carries _data under the single key "data".
        System.Collections.IDictionary _userInfo = new System.Collections.Generic.Dictionary<string, string>();
        _userInfo["data"] = _data; // user-specific

        CrossPlatformNotification.iOSSpecificProperties _iOSSpecificProperties = new CrossPlatformNotification.iOSSpecificProperties()
        {
            HasAction = true, // show alert view while showing local notification
            AlertAction = _text
        };

        CrossPlatformNotification.AndroidSpecificProperties _androidSpecificProperties = new CrossPlatformNotification.AndroidSpecificProperties()
        {
            ContentTitle = _title,
            TickerText = _text,
            LargeIcon = _icon
        };

        CrossPlatformNotification _notification = new CrossPlatformNotification()
        {
            AlertBody = _alertBody,
            FireDate = DateTime.Now.AddSeconds(_fireAfterSec),
            RepeatInterval = _repeatInterval,
            SoundName = _sound,
            UserInfo = _userInfo,
            iOSProperties = _iOSSpecificProperties,
            AndroidProperties = _androidSpecificProperties
        };

        return _notification;
    }

/// <summary>
/// These five handlers are subscribed in OnEnable but have empty bodies, so the events change
/// nothing.
/// </summary>
void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification)
{
}

void DidLaunchWithRemoteNotificationEvent(CrossPlatformNotification _notification)
{
}

void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification)
{
}

void DidReceiveRemoteNotificationEvent(CrossPlatformNotification _notification)
{
}

void DidFinishRegisterForRemoteNotificationEvent(string _deviceToken, string _error)
{
}
}
