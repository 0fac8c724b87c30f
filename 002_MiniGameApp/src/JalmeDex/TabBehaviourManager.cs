/*
 * Keeps one tab selected at a time. SelectTab matches each listed tab's GameObject name against
 * the given name. It selects the match and deselects every other tab through each tab's
 * TabBehaviour.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JalmeDex
{   
    public class TabBehaviourManager : MonoBehaviour
    {
        #region Data Members
        public List<GameObject> Tabs = new List<GameObject>();
        #endregion

        #region Methods
        void Start()
        {
            // An empty list only logs an error at Start, and SelectTab then does nothing.
            if(Tabs.Count == 0)
            {
                Debug.LogError("Tab list cannot be empty");
            }
        }

        public void SelectTab(string tabName)
        {
            // Names must match exactly. If no tab matches, all tabs are shown as unselected.
            foreach (GameObject tab in Tabs) 
            {
                if(tab.name == tabName)
                { 
                    tab.GetComponent<TabBehaviour>().isActive(true);
                }
                else
                {
                    tab.GetComponent<TabBehaviour>().isActive(false);
                }
            }
        }
        #endregion
    }
}
