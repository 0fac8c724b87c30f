/*
 * Logs the current screen to analytics once, when the object starts.
 */
using UnityEngine;
using SOLNONORAnalytics;

public class DebugAnalytics : MonoBehaviour 
{
    void Start()
    {
        SOLNONORAnalyticsClass.GetInstance().LogCurrentScreen();
    }
	
}
