// Stand-in for the Vuforia SDK: TrackerManager, ObjectTracker and the data sets of targets it tracks.
using System;
using System.Collections.Generic;

namespace Vuforia
{
    /// <summary>Gives the trackers; each kind is made on first request and kept.</summary>
    public class TrackerManager
    {
        static TrackerManager instance;

        static TrackerManager()
        {
            UnityEngine.EngineHost.Started += Reset;
        }

        readonly Dictionary<Type, Tracker> trackers = new Dictionary<Type, Tracker>();

        public static TrackerManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TrackerManager();
                }
                return instance;
            }
        }

        public T GetTracker<T>() where T : Tracker
        {
            Tracker tracker;
            if (!trackers.TryGetValue(typeof(T), out tracker))
            {
                tracker = (Tracker)Activator.CreateInstance(typeof(T), true);
                trackers[typeof(T)] = tracker;
            }
            return (T)tracker;
        }

        /// <summary>Drops every tracker and data set (a fresh AR camera).</summary>
        internal static void Reset()
        {
            instance = null;
        }
    }

    /// <summary>A tracker that is started and stopped; it remembers whether it runs.</summary>
    public abstract class Tracker
    {
        public bool IsActive { get; private set; }

        public void Start()
        {
            IsActive = true;
        }

        public void Stop()
        {
            IsActive = false;
        }
    }

    /// <summary>
    /// Tracks the targets of its active data sets. The data sets are made with
    /// <see cref="CreateDataSet"/> and filled with <see cref="DataSet.Load(string)"/> (the host
    /// does this for the data sets the app ships).
    /// </summary>
    public class ObjectTracker : Tracker
    {
        readonly List<DataSet> dataSets = new List<DataSet>();
        readonly List<DataSet> activeDataSets = new List<DataSet>();

        public DataSet CreateDataSet()
        {
            DataSet dataSet = new DataSet();
            dataSets.Add(dataSet);
            return dataSet;
        }

        public IEnumerable<DataSet> GetDataSets()
        {
            return dataSets.ToArray();
        }

        public IEnumerable<DataSet> GetActiveDataSets()
        {
            return activeDataSets.ToArray();
        }

        /// <summary>Activates a data set of this tracker (once); one it does not hold is ignored.</summary>
        public void ActivateDataSet(DataSet dataSet)
        {
            if (dataSets.Contains(dataSet) && !activeDataSets.Contains(dataSet))
            {
                activeDataSets.Add(dataSet);
            }
        }
    }

    /// <summary>A set of targets, read from a data set file.</summary>
    public class DataSet
    {
        /// <summary>The data set file, e.g. "SOLNONOR_DB.xml"; null until loaded.</summary>
        public string Path { get; private set; }

        /// <summary>Loads the data set named <paramref name="name"/>: its path becomes name + ".xml". No file is read here.</summary>
        public void Load(string name)
        {
            Path = name + ".xml";
        }
    }
}
