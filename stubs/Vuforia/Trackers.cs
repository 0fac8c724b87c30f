// Stand-in for the Vuforia SDK: TrackerManager, ObjectTracker and the data sets of targets it tracks.
using System;
using System.Collections.Generic;

namespace Vuforia
{
    /// <summary>Gives the trackers; each kind is made on first request and kept.</summary>
    public class TrackerManager
    {
        static TrackerManager sInstance;

        static TrackerManager()
        {
            UnityEngine.EngineHost.Started += Reset;
        }

        readonly Dictionary<Type, Tracker> mTrackers = new Dictionary<Type, Tracker>();

        public static TrackerManager Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new TrackerManager();
                }
                return sInstance;
            }
        }

        public T GetTracker<T>() where T : Tracker
        {
            Tracker tracker;
            if (!mTrackers.TryGetValue(typeof(T), out tracker))
            {
                tracker = (Tracker)Activator.CreateInstance(typeof(T), true);
                mTrackers[typeof(T)] = tracker;
            }
            return (T)tracker;
        }

        /// <summary>Drops every tracker and data set (a fresh AR camera).</summary>
        internal static void Reset()
        {
            sInstance = null;
        }
    }

    /// <summary>A tracker that is started and stopped; it remembers whether it runs.</summary>
    public abstract class Tracker
    {
        public bool IsActive { get; private set; }

        public bool Start()
        {
            IsActive = true;
            return true;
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
        readonly List<DataSet> mDataSets = new List<DataSet>();
        readonly List<DataSet> mActiveDataSets = new List<DataSet>();

        public DataSet CreateDataSet()
        {
            DataSet dataSet = new DataSet();
            mDataSets.Add(dataSet);
            return dataSet;
        }

        public IEnumerable<DataSet> GetDataSets()
        {
            return mDataSets.ToArray();
        }

        public IEnumerable<DataSet> GetActiveDataSets()
        {
            return mActiveDataSets.ToArray();
        }

        /// <summary>Activates a data set of this tracker; false for one it does not hold.</summary>
        public bool ActivateDataSet(DataSet dataSet)
        {
            if (dataSet == null || !mDataSets.Contains(dataSet))
            {
                return false;
            }
            if (!mActiveDataSets.Contains(dataSet))
            {
                mActiveDataSets.Add(dataSet);
            }
            return true;
        }

        public bool DeactivateDataSet(DataSet dataSet)
        {
            return mActiveDataSets.Remove(dataSet);
        }
    }

    /// <summary>A set of targets, read from a data set file.</summary>
    public class DataSet
    {
        /// <summary>The data set file, e.g. "QCAR/SOLNONOR_DB.xml"; null until loaded.</summary>
        public string Path { get; private set; }

        /// <summary>
        /// Loads the data set named <paramref name="name"/> from the QCAR folder of the streaming
        /// assets: the path becomes "QCAR/" + name + ".xml". The targets' files are not read here.
        /// </summary>
        public bool Load(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            Path = "QCAR/" + (name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? name : name + ".xml");
            return true;
        }
    }
}
