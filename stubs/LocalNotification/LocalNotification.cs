// Stand-in for the Android LocalNotification plugin: records and prints each notification it is asked to schedule or cancel.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The phone's notification service. Nothing is shown: each request is kept in
/// <see cref="Requests"/> (for the host to read or clear) and printed with Debug.Log.
/// </summary>
public static class LocalNotification
{
    /// <summary>How exactly Android may time the notification.</summary>
    public enum NotificationExecuteMode
    {
        Inexact
    }

    /// <summary>One scheduled notification, as it was asked for.</summary>
    public class Request
    {
        public int Id;
        /// <summary>Seconds from the request until the notification shows.</summary>
        public long Delay;
        public string Title;
        public string Message;
        public Color32 BackgroundColor;
        public bool Sound;
        public bool Vibrate;
        public bool Lights;
        public string BigIcon;
        public NotificationExecuteMode ExecuteMode;

        public override string ToString()
        {
            return "[LocalNotification] SendNotification id=" + Id + " delay=" + Delay + "s title=\"" + Title +
                "\" message=\"" + Message + "\" color=(" + BackgroundColor.r + "," + BackgroundColor.g + "," +
                BackgroundColor.b + "," + BackgroundColor.a + ") sound=" + Sound + " vibrate=" + Vibrate +
                " lights=" + Lights + " bigIcon=" + BigIcon + " mode=" + ExecuteMode;
        }
    }

    /// <summary>Every notification requested and not cancelled, oldest first.</summary>
    public static readonly List<Request> Requests = new List<Request>();

    static LocalNotification()
    {
        UnityEngine.EngineHost.Started += () => Requests.Clear();
    }

    /// <summary>Schedules notification <paramref name="id"/> to show <paramref name="delay"/> seconds from now.</summary>
    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "",
        NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        Request request = new Request
        {
            Id = id,
            Delay = delay,
            Title = title,
            Message = message,
            BackgroundColor = bgColor,
            Sound = sound,
            Vibrate = vibrate,
            Lights = lights,
            BigIcon = bigIcon,
            ExecuteMode = executeMode
        };
        Requests.Add(request);
        Debug.Log(request.ToString());
    }

    /// <summary>Cancels notification <paramref name="id"/> if it is scheduled.</summary>
    public static void CancelNotification(int id)
    {
        if (Requests.RemoveAll(request => request.Id == id) > 0)
            Debug.Log("[LocalNotification] CancelNotification id=" + id);
    }
}
