/*
 * Holds a display model for one clothing item, shows it only while that item is inactive, and
 * restores the model after ClothingStandManager has moved it.
 */
using UnityEngine;

public class ClothingStand : MonoBehaviour
{
    public GameObject targetClothing;
    public GameObject model;

    private Vector3 baseLocalPosition;
    private Quaternion baseLocalRotation;

    private bool selected;

    void Start()
    {
        baseLocalPosition = model.transform.localPosition;
        baseLocalRotation = model.transform.localRotation;

        // Unsubscribed in OnDestroy, so the keet stops calling this stand once it is gone.
        KeetController.GetInstance().onUpdateClothing += this.UpdateModel;
    }

    private void OnDestroy ()
    {
        KeetController.GetInstance().onUpdateClothing -= this.UpdateModel;
    }

    public void ResetModelTransform()
    {
        // Reparents before restoring the local pose, since the stored values are relative to this
        // stand.
        model.transform.SetParent(transform);
        model.transform.localPosition = baseLocalPosition;
        model.transform.localRotation = baseLocalRotation;
    }

    public void EquipClothing()
    {
        KeetController.GetInstance().ToggleClothing(targetClothing);
    }

    private void UpdateModel ()
    {
        // Show the hat
        model.SetActive(!targetClothing.activeSelf);
    }
}
