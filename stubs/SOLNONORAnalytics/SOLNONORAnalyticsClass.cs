// Stand-in for the maker's SOLNONORAnalytics SDK: records and prints each analytics event.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SOLNONORAnalytics
{
    /// <summary>
    /// The analytics service. Nothing is sent: each event is kept in <see cref="Events"/> (for the
    /// host to read or clear) and printed with Debug.Log. The screen is the loaded level's name.
    /// </summary>
    public class SOLNONORAnalyticsClass
    {
        /// <summary>One logged event: its name and its parameters in the order given.</summary>
        public class Event
        {
            public string Name;
            public List<KeyValuePair<string, object>> Parameters = new List<KeyValuePair<string, object>>();

            /// <summary>The value of parameter <paramref name="key"/>, or null.</summary>
            public object this[string key]
            {
                get
                {
                    foreach (KeyValuePair<string, object> p in Parameters)
                    {
                        if (p.Key == key)
                        {
                            return p.Value;
                        }
                    }
                    return null;
                }
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder("[SOLNONORAnalytics] ").Append(Name);
                foreach (KeyValuePair<string, object> p in Parameters)
                {
                    sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
                }
                return sb.ToString();
            }
        }

        /// <summary>Every event logged so far, oldest first.</summary>
        public static readonly List<Event> Events = new List<Event>();

        static SOLNONORAnalyticsClass()
        {
            UnityEngine.EngineHost.Started += () => Events.Clear();
        }

        static SOLNONORAnalyticsClass instance;

        /// <summary>The one instance, made on first use.</summary>
        public static SOLNONORAnalyticsClass GetInstance()
        {
            if (instance == null)
            {
                instance = new SOLNONORAnalyticsClass();
            }
            return instance;
        }

        /// <summary>Makes the instance if there is none yet.</summary>
        public static void CheckIfInstanceExists()
        {
            GetInstance();
        }

        public void LogItemPurchase(string itemID)
        {
            Record("ItemPurchase", "itemID", itemID);
        }

        /// <summary>An item used, with how much (a count, or seconds of use).</summary>
        public void LogItemUsage(string itemID, int amount)
        {
            Record("ItemUsage", "itemID", itemID, "amount", amount);
        }

        public void LogPetChoice(string petType, int petId)
        {
            Record("PetChoice", "petType", petType, "petId", petId);
        }

        /// <summary>A level reached, with the whole minutes since the previous level-up.</summary>
        public void LogPetLevelUp(int level, int minutesSinceLastLevelUp)
        {
            Record("PetLevelUp", "level", level, "minutes", minutesSinceLastLevelUp);
        }

        public void LogTutorialOpened(string tutorial)
        {
            Record("TutorialOpened", "tutorial", tutorial);
        }

        public void LogMinigameResults(string game, int stars)
        {
            Record("MinigameResults", "game", game, "stars", stars);
        }

        /// <summary>The screen (loaded level) now showing.</summary>
        public void LogCurrentScreen()
        {
            Record("CurrentScreen", "screen", Application.loadedLevelName);
        }

        /// <summary>The screen now showing and the seconds spent on it since it loaded.</summary>
        public void LogCurrentScreenTime()
        {
            Record("CurrentScreenTime", "screen", Application.loadedLevelName, "seconds", Time.timeSinceLevelLoad);
        }

        static void Record(string name, params object[] keysAndValues)
        {
            Event e = new Event { Name = name };
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                e.Parameters.Add(new KeyValuePair<string, object>((string)keysAndValues[i], keysAndValues[i + 1]));
            }
            Events.Add(e);
            Debug.Log(e.ToString());
        }
    }
}
