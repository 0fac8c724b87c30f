/*
 * Activates the listed Vuforia datasets one second after the scene starts, then removes itself.
 */
using UnityEngine;
using System.Collections;
using Vuforia;

public class DatabaseActivator : MonoBehaviour
{
    public string[] databasesToActivate;

    private static DatabaseActivator __instance;

    private void Awake()
    {
        __instance = this;
    }

    void Start()
    {
        StartCoroutine(DelayedActivateDatabase());
    }

    IEnumerator DelayedActivateDatabase ()
    {
        yield return new WaitForSeconds(1f);

        ActivateDatabases();
    }

    void ActivateDatabases ()
    {
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // The object tracker is stopped while datasets are activated and started again afterwards.
        tracker.Stop();

        var dataSetList = tracker.GetDataSets();
        foreach (DataSet dataSet in dataSetList) {
            for (int i=0; i<databasesToActivate.Length; i++) {
                // Matching is by path suffix, so an entry Toys.xml also matches a path ending in
                // BigToys.xml, and a dataset matching two entries is activated twice.
                if (dataSet.Path.EndsWith(databasesToActivate[i])) {
                    Debug.Log("[DatabaseActivator] Activating DB: " + databasesToActivate[i]);
                    tracker.ActivateDataSet(dataSet);
                }
            }
        }

        tracker.Start();

        Debug.Log("[DatabaseActivator] Done Activating!");

        // Destroys only this component, not its GameObject.
        Destroy(this);
    }

    public static DatabaseActivator GetInstance()
    {
        return __instance;
    }
}
