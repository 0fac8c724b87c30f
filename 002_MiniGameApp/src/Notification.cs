/*
 * Holds one notification setting parsed from a block of key=value lines and finds the next time it
 * should show. Parse reads the lines in a fixed order: type, then three messages for Need (hunger,
 * hygiene, fun) or one for Static, then space-separated weekly times such as "Mo-0930". A Need
 * block adds a threshold line; every block ends with play cooldown, notification cooldown, random
 * offset and queue limit. GetNextNotificationAfter places each weekly time in the week of the
 * given moment and returns the earliest. For Need, it first moves that moment to when the soonest
 * need across all profiles expires, and returns MaxValue with index -1 when nothing applies.
 */
using System;
using UnityEngine;

using SOLNONORAnalytics;
using JalmeDex;

/// <summary>
/// messageIndex selects from the owning notification's messages; -1 marks that nothing should be
/// shown.
/// </summary>
public struct NotificationShowInfo
{
    public DateTime showTime;
    public int messageIndex;

    public NotificationShowInfo(DateTime showTime, int messageIndex)
    {
        this.showTime = showTime;
        this.messageIndex = messageIndex;
    }
}

public class Notification
{
    /// <summary>
    /// The array index is the day offset added to the start of the week, so codes in the config
    /// must match these exactly.
    /// </summary>
    public static readonly string[] DAYS_OF_WEEK = { "Su", "Mo", "Tu", "We", "Th", "Fr", "Sa" };

    public NotificationType type { get; protected set; }
    public string[] messages { get; protected set; }
    /// <summary>
    /// Only the day of week and hour and minute of these values are used; their actual dates come
    /// from the week in which Parse ran.
    /// </summary>
    public DateTime[] showTimes { get; protected set; }
    public int playCooldown { get; protected set; }
    public int notificationCooldown { get; protected set; }
    public int randomTimeOffset { get; protected set; }
    public int maxQueuedNotifications { get; protected set; }
    public float needThreshold { get; protected set; }

    /// <summary>
    /// The log line reads messages[0], so at least one message is required.
    /// </summary>
    public Notification(NotificationType type, string[] messages, DateTime[] showTimes, int playCooldown, int notificationCooldown, int randomTimeOffset, int maxQueuedNotifications, float needThreshold = 0)
    {
        this.type = type;
        this.messages = messages;
        this.showTimes = showTimes;
        this.playCooldown = playCooldown;
        this.notificationCooldown = notificationCooldown;
        this.randomTimeOffset = randomTimeOffset;
        this.maxQueuedNotifications = maxQueuedNotifications;
        this.needThreshold = needThreshold;

        string text = "Type: " + type + "\nMessage: " + messages[0];
        text += "\nShowTimes: ";
        for(int i = 0; i < showTimes.Length; i++)
        {
            text += showTimes[i] + " > ";
        }
        text += "\nCooldowns: " + playCooldown + " > " + notificationCooldown + " +- " + randomTimeOffset +
                "\nMaxQueue: " + maxQueuedNotifications + "\nNeedThreshold: " + needThreshold;
        Debug.Log(text);
    }

    public NotificationShowInfo GetNextNotificationAfter(DateTime time)
    {
        int messageIndex = 0;

        if (type == NotificationType.Need)
        {
            ProfileData[] profileList = ProfileSaverLoader.GetProfileList().ToArray();
            // Starts from NONE with an infinite duration, so any real need from a profile can
            // replace it.
            NeedDurationPair nextExpiringNeed = new NeedDurationPair(NeedType.NONE, float.PositiveInfinity);
            if (profileList.Length > 0)
            {
                for(int i = 0; i < profileList.Length; i++)
                {
                    NeedDurationPair need = profileList[i].GetNextNeedTypeToExpire(needThreshold);
                    if (need < nextExpiringNeed)
                    {
                        nextExpiringNeed = need;
                    }
                }

                if (nextExpiringNeed.type != NeedType.NONE)
                {
                    // Expiry is measured from now, and the later of it and the requested time
                    // wins, so a cooldown still pushes the result further out.
                    DateTime expireTime = DateTime.Now.AddSeconds(nextExpiringNeed.duration);
                    if (expireTime > time)
                    {
                        time = expireTime;
                    }
                    Debug.Log("[Notification] Offset Need Time: " + time);

                    // These indices follow the message order Parse reads for Need blocks: hunger,
                    // hygiene, then fun.
                    switch (nextExpiringNeed.type)
                    {
                        case NeedType.HUNGER: messageIndex = 0; break;
                        case NeedType.HYGIENE: messageIndex = 1; break;
                        case NeedType.FUN: messageIndex = 2; break;
                        default: break;
                    }
                }
                else
                {
                    Debug.LogError("[Notification] No need found!");
                    return new NotificationShowInfo(DateTime.MaxValue, -1);
                }
            }
            else
            {
                Debug.LogError("[Notification] No profiles exist. How can I notify about pets?");
                return new NotificationShowInfo(DateTime.MaxValue, -1);
            }
        }

        // A day before today's number, or today at or past the show time, lands in the following
        // week. For example, at day 3 10:00, day 1 09:00 maps to next week, day 3 12:00 to today,
        // and day 3 08:00 to next week.
        int startDay = DateTimeExtensions.DayOfWeekAsInt(time);
        DateTime startOfWeek = time.StartOfWeek();
        DateTime[] absoluteTimes = new DateTime[showTimes.Length];

        for (int i = 0; i < absoluteTimes.Length; i++)
        {
            DateTime absoluteTime = startOfWeek;

            // int day to show
            int showDay = DateTimeExtensions.DayOfWeekAsInt(showTimes[i]);
            if (showDay < startDay)
                absoluteTime = absoluteTime.AddDays(showDay + 7);
            else if (showDay > startDay)
                absoluteTime = absoluteTime.AddDays(showDay);
            else if (time.TimeOfDay < showTimes[i].TimeOfDay)
                absoluteTime = absoluteTime.AddDays(showDay);
            else
                absoluteTime = absoluteTime.AddDays(showDay + 7);

            // hour to show
            absoluteTime = new DateTime(absoluteTime.Year, absoluteTime.Month, absoluteTime.Day, showTimes[i].Hour, showTimes[i].Minute, 0);

            absoluteTimes[i] = absoluteTime;
        }

        // After sorting, index 0 is the earliest candidate, so at least one show time is required.
        Array.Sort(absoluteTimes);
        
        Debug.Log("[Notification] Returning notification: " + absoluteTimes[0] + " > " + messageIndex);

        return new NotificationShowInfo(absoluteTimes[0], messageIndex);
    }

    public static Notification Parse(string text)
    {
        // CRLF is tried first, and LF is used when that yields at most one line, so either line
        // ending parses.
        string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        if (lines.Length <= 1)
        {
            lines = text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        int i = 0;
        // Every line keeps only the text between its first and second '='. Any type other than
        // "Static" is treated as Need.
        string typeText = lines[i++].Split(new char[] { '=' })[1];
        NotificationType type = typeText == NotificationType.Static.ToString() ? NotificationType.Static : NotificationType.Need;

        string[] messages = null;
        switch (type)
        {
            case NotificationType.Need:
                messages = new string[3];
                messages[0] = lines[i++].Split(new char[] { '=' })[1];
                messages[1] = lines[i++].Split(new char[] { '=' })[1];
                messages[2] = lines[i++].Split(new char[] { '=' })[1];
                break;
            case NotificationType.Static:
                messages = new string[1];
                messages[0] = lines[i++].Split(new char[] { '=' })[1];
                break;
        }

        string[] showTimesText = lines[i++].Split(new char[] { '=' })[1].Split(new char[] { ' ' });
        DateTime[] showTimes = new DateTime[showTimesText.Length];

        for(int t = 0; t < showTimes.Length; t++)
        {
            string[] tempTime = showTimesText[t].Split(new char[] { '-' });

            // parse day of the week into absolute sunday
            DateTime absSun = DateTime.Now.StartOfWeek();
            for(int d = 0; d < DAYS_OF_WEEK.Length; d++)
            {
                if (tempTime[0] == DAYS_OF_WEEK[d])
                {
                    absSun = absSun.AddDays(d);
                    break;
                }
            }

            // parse time
            int tempHourMinute = int.Parse(tempTime[1]);
            showTimes[t] = new DateTime(absSun.Year, absSun.Month, absSun.Day, tempHourMinute/100, tempHourMinute%100, 0);
        }

        float needThreshold = 0;
        if (type == NotificationType.Need)
        {
            // The config stores a divisor, so 4 gives a threshold of 0.25; float division by 0
            // gives infinity rather than throwing.
            needThreshold = 1f / int.Parse(lines[i++].Split(new char[] { '=' })[1]);
        }

        // NotificationManager adds these cooldowns and the random offset as minutes.
        int playCooldown = int.Parse(lines[i++].Split(new char[] { '=' })[1]);
        int notificationCooldown = int.Parse(lines[i++].Split(new char[] { '=' })[1]);
        int randomTimeOffset = int.Parse(lines[i++].Split(new char[] { '=' })[1]);
        int maxQueuedNotifications = int.Parse(lines[i++].Split(new char[] { '=' })[1]);

        return new Notification(
            type,
            messages,
            showTimes,
            playCooldown,
            notificationCooldown,
            randomTimeOffset,
            maxQueuedNotifications,
            needThreshold);
    }
}
