using UnityEngine;

/// <summary>
/// Lookups over a component's own object and the objects above it.
/// </summary>
public static class ComponentExtensions
{
    /// <summary>
    /// Walks from the component's own object up through its parents and returns the first T
    /// found, or null. Inactive objects are searched too.
    /// </summary>
    public static T GetComponentInAncestors<T>(this Component component) where T : Component
    {
        Transform current = component.transform;
        while (current != null)
        {
            T found = current.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            current = current.parent;
        }
        return null;
    }

    /// <summary>
    /// Returns the first component on the same object that implements the interface T, or null.
    /// </summary>
    public static T GetInterface<T>(this Component component) where T : class
    {
        Component[] components = component.GetComponents<Component>();
        for (int i = 0; i < components.Length; i++)
        {
            T found = components[i] as T;
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
