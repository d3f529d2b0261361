// Stand-in for VoxelBusters Native Plugins' notification service (local and remote notifications): scheduled local
// notifications are kept in a list (NotificationService.Describe() prints it), cancelling removes them; nothing fires
// and no remote registration reaches a network (it answers with an error through its event).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	[Flags]
	public enum NotificationType
	{
		None = 0,
		Alert = 4
	}

	public enum eNotificationRepeatInterval
	{
		NONE
	}

	public class CrossPlatformNotification
	{
		public class iOSSpecificProperties
		{
			public bool HasAction { get; set; }
			public string AlertAction { get; set; }
		}

		public class AndroidSpecificProperties
		{
			public string ContentTitle { get; set; }
			public string TickerText { get; set; }
			public string LargeIcon { get; set; }
		}

		public string AlertBody { get; set; }
		public DateTime FireDate { get; set; }
		public eNotificationRepeatInterval RepeatInterval { get; set; }
		public string SoundName { get; set; }
		public IDictionary UserInfo { get; set; }
		public iOSSpecificProperties iOSProperties { get; set; }
		public AndroidSpecificProperties AndroidProperties { get; set; }
	}

	public class NotificationService : MonoBehaviour
	{
		public delegate void RegisterForRemoteNotificationCompletion(string _deviceToken, string _error);
		public delegate void ReceivedNotificationResponse(CrossPlatformNotification _notification);

		public static event RegisterForRemoteNotificationCompletion DidFinishRegisterForRemoteNotificationEvent;
		public static event ReceivedNotificationResponse DidLaunchWithLocalNotificationEvent;
		public static event ReceivedNotificationResponse DidLaunchWithRemoteNotificationEvent;
		public static event ReceivedNotificationResponse DidReceiveLocalNotificationEvent;
		public static event ReceivedNotificationResponse DidReceiveRemoteNotificationEvent;

		static readonly List<KeyValuePair<string, CrossPlatformNotification>> s_scheduled = new List<KeyValuePair<string, CrossPlatformNotification>>();
		static NotificationType s_types = NotificationType.None;

		public void RegisterNotificationTypes(NotificationType _notificationTypes)
		{
			s_types = _notificationTypes;
		}

		public NotificationType EnabledNotificationTypes()
		{
			return s_types;
		}

		public void RegisterForRemoteNotifications()
		{
			if (null != DidFinishRegisterForRemoteNotificationEvent)
				DidFinishRegisterForRemoteNotificationEvent(null, "Remote notifications are not available here.");
		}

		public void UnregisterForRemoteNotifications()
		{
		}

		// keeps the notification and gives its ID
		public string ScheduleLocalNotification(CrossPlatformNotification _notification)
		{
			string id = Guid.NewGuid().ToString("N").Substring(0, 12);
			s_scheduled.Add(new KeyValuePair<string, CrossPlatformNotification>(id, _notification));
			return id;
		}

		public void CancelLocalNotification(string _notificationID)
		{
			s_scheduled.RemoveAll(pair => pair.Key == _notificationID);
		}

		public void CancelAllLocalNotification()
		{
			s_scheduled.Clear();
		}

		// removes the notifications shown in the status bar: none are ever shown here
		public void ClearNotifications()
		{
		}

		// what the player can print: the scheduled notifications, soonest first
		public static string Describe()
		{
			var list = new List<KeyValuePair<string, CrossPlatformNotification>>(s_scheduled);
			list.Sort((a, b) => a.Value.FireDate.CompareTo(b.Value.FireDate));

			var sb = new StringBuilder();
			sb.Append("notifications: ").Append(list.Count).Append(" scheduled");
			foreach (var pair in list)
			{
				CrossPlatformNotification n = pair.Value;
				string title = null == n.AndroidProperties ? null : n.AndroidProperties.ContentTitle;
				string text = null == n.AndroidProperties ? null : n.AndroidProperties.TickerText;
				long seconds = (long)Math.Round((n.FireDate - DateTime.Now).TotalSeconds);
				sb.Append('\n').Append("  ").Append(pair.Key)
				  .Append("  at ").Append(n.FireDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))
				  .Append(seconds >= 0 ? " (in " + seconds + " s)" : " (past)")
				  .Append("  \"").Append(title).Append("\" ").Append(text).Append(" / ").Append(n.AlertBody);
				if (n.RepeatInterval != eNotificationRepeatInterval.NONE)
					sb.Append("  every ").Append(n.RepeatInterval);
			}
			return sb.ToString();
		}
	}
}
