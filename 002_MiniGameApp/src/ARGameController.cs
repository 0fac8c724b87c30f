/*
 * Spawns food near the active AR target and hands it to the keet's feeding behaviour, and routes
 * the home action back to the pet care scene. ARTarget sets activeARTarget when a target is found
 * and SpawnFood reads it, so a target must have been found before food is spawned. Awake stores
 * the instance that GetInstance returns.
 */
using UnityEngine;
using JalmeDex;

public class ARGameController : MonoBehaviour
{
    /// <summary>
    /// Number of food objects made per SpawnFood call, and so the length of the array handed to
    /// SetFeeding.
    /// </summary>
    public const int SEEDS_TO_SPAWN = 2;

    public GameObject[] foodSpawnPrefabs;
    public Transform gameContainer;

    public ARTarget activeARTarget {
        get {
            return _activeARTarget;
        }
        set {
            _activeARTarget = value;
        }
    }

    private ARTarget _activeARTarget;
    private static ARGameController __instance;

    private void Awake ()
    {
        __instance = this;
    }

    public void SpawnFood ()
    {
        BaseKeetBehaviour active = KeetController.GetInstance().activeBehaviour;
        // Food is only spawned while the keet is idle, so a call during feeding or any other
        // behaviour does nothing.
        if (!(active is IdleBehaviour)) {
            return;
        }

        Vector3 activeTargetSize = activeARTarget.GetSize();
        GameObject[] seedObjects = new GameObject[SEEDS_TO_SPAWN];

        for (int i = 0; i < SEEDS_TO_SPAWN; i++) {
            Vector3 randomValues = new Vector3(
                Random.Range(-0.1f, 0.1f), 0f,
                Random.Range(-0.1f, 0.1f)
            );

            Vector3 spawnAt = activeARTarget.feedSpawnTransform.position + randomValues;

            // The integer Range excludes its upper bound, so every prefab index can be chosen; the
            // array needs at least one entry.
            int randomIndex = Random.Range(0, foodSpawnPrefabs.Length);
            GameObject prefab = foodSpawnPrefabs[randomIndex];

            GameObject seed = Instantiate(prefab, spawnAt, Random.rotationUniform) as GameObject;
            seed.name = "Seed" + Random.Range(1000, 9999);
            seed.SetActive(true);
            seed.transform.SetParent(gameContainer);

            // Direction
            Vector3 direction;
            // Draws unit directions until one has a z no greater than the target's z size.
            do {
                direction = Random.onUnitSphere;
            } while (direction.z > activeTargetSize.z);

            // Convert to positives
            direction = new Vector3(
                Mathf.Abs(direction.x), Mathf.Abs(direction.y), Mathf.Abs(direction.z)) * 3f;

            // Set physics
            Rigidbody rigidbody = seed.GetComponent<Rigidbody>();
            rigidbody.velocity = direction;

            seedObjects[i] = seed;
        }

        // Called once after the loop, so the feeding behaviour receives the whole batch of seeds
        // together.
        KeetController.GetInstance().feedBehaviour.SetFeeding(seedObjects);
    }

    public void Home (bool showPopUp)
    {
        if (showPopUp) {
            JalmeDex.ConfirmationPopUp.ShowPopUp(
                "Are you sure you want to quit?", this.OnHome, null, true
            );
        } else {
            this.OnHome();
        }
    }

    private void OnHome ()
    {
        SceneHelper.ChangeSceneTo("PetCareScene");
    }

    public static ARGameController GetInstance ()
    {
        return __instance;
    }
}
