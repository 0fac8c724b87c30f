/*
 * Writes "Version " followed by the application version into the required Text when the object
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VersionNumberUI : MonoBehaviour 
{
    public VersionNumberUI()
    {}

    void Start()
    {
        this.GetComponent<Text>().text = "Version " + Application.version;
    }
}
