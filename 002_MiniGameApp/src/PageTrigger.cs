/*
 * Base hooks that tutorial pages call on open and close; both do nothing here.
 */
using UnityEngine;

public class PageTrigger : MonoBehaviour
{
    public virtual void OnPageOpen()
    {

    }

    public virtual void OnPageClose()
    {

    }
}
