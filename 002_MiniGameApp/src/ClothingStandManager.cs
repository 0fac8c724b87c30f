/*
 * Lets the player drag clothing models from stands onto the keet while the stands are open. A
 * press on a stand, or on the keet's head or neck while it wears an item, picks up a stand's model
 * and parents it to the AR camera; dragging keeps it in front of the camera; releasing returns it
 * to its stand and equips the item if the ray hits a Default-layer collider.
 */
using UnityEngine;

public class ClothingStandManager : MonoBehaviour
{
    public bool isOpen { get; protected set; }

    public GameObject[] hatStands;

    private Camera arCamera;
    private Vector3 targetShadowScale;
    private ClothingStand activeStand;
    private GameObject activeWear;

    private static ClothingStandManager __instance;

    private void Awake()
    {
        __instance = this;
    }

    void Start()
    {
        arCamera = ARCameraReference.arCamera;
    }

    void Update()
    {
        // Hidden stands ignore all input; isOpen changes as soon as Show or Hide is called, not
        // when the tweens end.
        if (!isOpen) {
            return;
        }

        RaycastHit hit;
        if (Input.GetMouseButtonDown(0)) {
            // Select hat
            if (Physics.Raycast(arCamera.ScreenPointToRay(Input.mousePosition), out hit)) {
                ClothingStand stand = hit.collider.GetComponent<ClothingStand>();
                if (stand) {
                    this.ActivateClothingStand(stand);
                }

                // A tap on a worn hat or necklace toggles that item on the keet and picks up the
                // stand whose targetClothing is that item.
                if (hit.collider == KeetController.GetInstance().headCollider ||
                    hit.collider == KeetController.GetInstance().neckCollider) {
                    GameObject clothing = (hit.collider == KeetController.GetInstance().headCollider ?
                        KeetController.GetInstance().activeHat :
                        KeetController.GetInstance().activeNecklace);

                    if (clothing != null) {
                        for (int i = 0; i < hatStands.Length; i++) {
                            if (hatStands[i].GetComponent<ClothingStand>().targetClothing == clothing) {
                                stand = hatStands[i].GetComponent<ClothingStand>();
                                KeetController.GetInstance().ToggleClothing(stand.targetClothing);
                                this.ActivateClothingStand(stand);
                                break;
                            }
                        }
                    }
                }
            }
        }

        if (Input.GetMouseButton(0) && activeStand) {
            // A plane facing the camera 0.6 units ahead; the held model follows the pointer across
            // it and takes the camera's rotation.
            Plane movingPlane = new Plane(
                arCamera.transform.forward,
                arCamera.transform.position + arCamera.transform.forward * 0.6f
            );

            Ray ray = arCamera.ScreenPointToRay(Input.mousePosition);
            float enter;
            if (movingPlane.Raycast(ray, out enter)) {
                activeWear.transform.position = ray.GetPoint(enter);
                activeWear.transform.rotation = arCamera.transform.rotation;
            }
        }

        if (Input.GetMouseButtonUp(0) && activeStand) {
            GameContainer.GetInstance().RemoveTrackableUnparentedObject(activeWear);

            activeStand.ResetModelTransform();

            // Only the Default layer is tested and the collider hit is not checked, so releasing
            // over any Default-layer collider equips the item.
            if (Physics.Raycast(arCamera.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default"))) {
                activeStand.EquipClothing();
            } else {
                AudioManager.PlayOneShot("turtle_startle");
            }

            activeStand = null;
        }
    }

    private void ActivateClothingStand (ClothingStand stand)
    {
        activeStand = stand;
        activeWear = activeStand.model;

        AudioManager.PlayOneShot("turtle_whoosh");
        // The parent check keeps a model already on the camera from being added to GameContainer's
        // list twice; the list lets GameContainer toggle its renderers while it hangs off the
        // camera.
        if (activeWear.transform.parent != arCamera.transform) {
            GameContainer.GetInstance().AddTrackableUnparentedObject(activeWear);
            activeWear.transform.SetParent(arCamera.transform);
        }
    }

    public void ShowClothingStands ()
    {
        float delay = 0f;
        for (int i=0; i<hatStands.Length; i++) {
            hatStands[i].SetActive(true);
            hatStands[i].transform.localScale = Vector3.zero;

            // Each stand starts 0.1 s after the previous one: with three stands the tweens and pop
            // sounds start at 0, 0.1 and 0.2 s.
            LeanTween.scale(hatStands[i], Vector3.one, 0.75f)
                .setEase(LeanTweenType.easeOutElastic)
                .setDelay(delay);
            
            LeanTween.delayedCall(delay, delegate {
                AudioManager.PlayOneShot("turtle_pop");
            });

            delay += 0.1f;
        }

        isOpen = true;
    }

    public void HideClothingStands ()
    {
        float delay = 0f;
        for (int i=0; i<hatStands.Length; i++) {
            LeanTween.scale(hatStands[i], Vector3.zero, 0.75f)
                .setEase(LeanTweenType.easeOutElastic)
                .setDelay(delay);

            delay += 0.1f;
        }

        // After the loop, delay is 0.1 s times the stand count, so with three stands DisableAll
        // runs at 1.05 s, after the last tween (0.2 to 0.95 s) has ended.
        LeanTween.delayedCall(delay + 0.75f, this.DisableAll);

        isOpen = false;
    }

    private void DisableAll ()
    {
        for (int i=0; i<hatStands.Length; i++) {
            hatStands[i].SetActive(false);
        }
    }

    public static ClothingStandManager GetInstance()
    {
        return __instance;
    }
}
