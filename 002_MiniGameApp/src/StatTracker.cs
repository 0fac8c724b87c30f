using System;
using System.Collections.Generic;

/// <summary>
/// Keyed integer counters found by linear search. Keys stay unique because Set adds only when Get
/// finds none.
/// </summary>
[Serializable]
public class StatTracker
{
    private List<Stat> stats;

    /// <summary>
    /// Not serialized, so listeners must be attached again after loading.
    /// </summary>
    [NonSerialized]
    public Action<string, int, int> onStatUpdate;

    public StatTracker()
    {
        stats = new List<Stat>();
    }

	/// <summary>
	/// Set a tracker to a specific value, adding it if it is undefined
	/// </summary>
    public void Set(string key, int newValue)
    {
        // A newly added stat reports 0 as its previous value.
        int prevValue = 0;
        Stat stat = Get(key);

        // add a stat if it is undefined
        if (stat == null)
        {
            stat = new Stat();
            stat.key = key;
            stat.intValue = newValue;
            stats.Add(stat);

        }
        else
        {
            prevValue = stat.intValue;
            stat.intValue = newValue;
        }

        if (onStatUpdate != null)
            onStatUpdate(key, prevValue, newValue);
    }

	/// <summary>
	/// increment a stat by specific value. Value can be negative.
	/// </summary>
    public void Add(string key, int value)
    {
        Stat stat = Get(key);
        if (stat != null)
        {
            Set(key, stat.intValue + value);
        }
        else
        {
            // A missing stat counts from 0.
            Set(key, 0 + value);
        }
    }

	/// <summary>
	/// Get a tracker by key
	/// </summary>
    public Stat Get(string key)
    {
        for (int i = 0; i < stats.Count; i++)
        {
            if (stats[i].key == key)
            {
                return stats[i];
            }
        }
        return null;
    }
}

[Serializable]
public class Stat
{
    public string key;
    public int intValue;
    public float floatVaue;
}
