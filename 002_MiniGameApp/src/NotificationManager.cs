using UnityEngine;
using System.IO;

public class NotificationManager : MonoBehaviour
{
	public const string CONFIG_URL = "https://static0.content.example/apps/2016/solnonor/20160817/notifications.cfg";

	private static NotificationManager __instance;

	private bool isSetup;
	private Notification[] notifications;

	public static NotificationManager GetInstance()
	{
		return __instance;
	}

	private void Awake()
	{
		if (__instance != null)
			return;

		__instance = this;
	}

	private void Start()
	{
		if (__instance != this)
			return;

		SetupNotifications();
	}

	private void SetupNotifications()
	{
		var filePath = Application.persistentDataPath + "/notifications.txt";

		// Read from application data
		string textData = string.Empty;
		if (File.Exists(filePath))
		{
			textData = File.ReadAllText(filePath);
		}
		// Copy initial file from resources
		else
		{
			textData = Resources.Load<TextAsset>("App/Notifications").text;
			File.WriteAllText(filePath, textData);
		}

		LoadNotifications(textData);

		isSetup = true;

		CancelNotifications();

		StartCoroutine(PullNewTextFile());
	}

	private System.Collections.IEnumerator PullNewTextFile()
	{
		WWW www = new WWW(CONFIG_URL);
		yield return www;
		
		if (www.error != null)
			yield break;

		// Parsed first: a body that is not a config throws here, before it can replace the saved file.
		LoadNotifications(www.text);

		//Write to app data
		var filePath = Application.persistentDataPath + "/notifications.txt";
		File.WriteAllText(filePath, www.text);
		Debug.Log("[NotifMgr] Downloaded File: " + www.text);
	}

	private void LoadNotifications(string text)
	{
		string[] notificationGroups = text.Split(new string[] { "\r\n\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		if (notificationGroups.Length <= 1)
			notificationGroups = text.Split(new string[] { "\n\n" }, System.StringSplitOptions.RemoveEmptyEntries);

		// Filled aside and kept only once every group parses, so a bad group leaves the old set.
		Notification[] parsed = new Notification[notificationGroups.Length];

		for (int n = 0; n < parsed.Length; n++)
			parsed[n] = Notification.Parse(notificationGroups[n]);

		notifications = parsed;
	}

	private void OnApplicationQuit()
	{
		if (!isSetup)
			return;

		SendNotifications();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (!isSetup)
			return;

		if (pauseStatus)
			SendNotifications();
		else
			CancelNotifications();
	}

	private void CancelNotifications()
	{
	#if UNITY_ANDROID && !UNITY_EDITOR
		// SendNotifications numbers its reminders from 1, at most maxQueuedNotifications of each.
		int count = 0;
		for (int n = 0; n < notifications.Length; n++)
			count += notifications[n].maxQueuedNotifications;
		for (int id = 1; id <= count; id++)
			LocalNotification.CancelNotification(id);
	#endif
	}

	private void SendNotifications()
	{
		int[] sentPerNotification = new int[notifications.Length];
		for (int n = 0; n < sentPerNotification.Length; n++)
			sentPerNotification[n] = 0;

		int queueIndex = 1;
		bool firstFound = true;
		System.DateTime lastShowTime = System.DateTime.Now;
		while (true)
		{
			int lowestIndex = -1;
			NotificationShowInfo nextShowInfo = new NotificationShowInfo(System.DateTime.MaxValue, 0);

			for (int n = 0; n < notifications.Length; n++)
			{
				if (sentPerNotification[n] >= notifications[n].maxQueuedNotifications)
					continue;

				System.DateTime searchTimeAfter = lastShowTime.AddMinutes(firstFound ? notifications[n].playCooldown : notifications[n].notificationCooldown);
				NotificationShowInfo showInfo = notifications[n].GetNextNotificationAfter(searchTimeAfter);
				if (showInfo.messageIndex == -1)
				{
					sentPerNotification[n] = notifications[n].maxQueuedNotifications;
					continue;
				}

				if (showInfo.showTime < nextShowInfo.showTime)
				{
					lowestIndex = n;
					nextShowInfo = showInfo;
				}
			}

			// No more notifications to show
			if (lowestIndex == -1)
				break;

			int randomTimeOffset = notifications[lowestIndex].randomTimeOffset;
			nextShowInfo.showTime = nextShowInfo.showTime.AddMinutes(Random.Range(-randomTimeOffset, randomTimeOffset));

			SendNotification(queueIndex++, "Little Live Pets", notifications[lowestIndex].messages[nextShowInfo.messageIndex], nextShowInfo.showTime);
			sentPerNotification[lowestIndex]++;

			lastShowTime = nextShowInfo.showTime;
			firstFound = false;
		}
	}

	private void SendNotification(int id, string title, string message, System.DateTime time)
	{
	#if UNITY_ANDROID && !UNITY_EDITOR
		Debug.Log("[NotifMgr] Android Sending notification: " + id + " > " + title + " > " + message + " > " + time + " > " + (int)(time - System.DateTime.Now).TotalSeconds);
		LocalNotification.SendNotification (id, (int)(time - System.DateTime.Now).TotalSeconds, title, message, new Color32 (255, 68, 68, 255), true, true, true, "notify_icon_big", LocalNotification.NotificationExecuteMode.Inexact);
	#endif

	}
}
