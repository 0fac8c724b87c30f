/*
 * A jump-rope toy that Update drives through three phases. While Dragging it follows the pointer,
 * and on release over the pet, or above its ball hit point, it builds a rope from a prefab and
 * waits in PreStart for a new press. In Jumping, MoveRope swings the handles and redraws the rope
 * every frame, each finished loop raises the pet's fun and shortens the next loop, and presses
 * make the pet jump. A collision with anything but the floor, an active tutorial or a missed drop
 * ends it through DestroyMe, which removes the spawned objects.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

public class JumpingRope : JalmeDex.UsablePetCareObject
{
    public GameObject jumpRopePrefab;
    GameObject jumpRopeInstance;
    List<GameObject> ropeMovers;
    public Material ropeMaterial;
    GameObject ropeInstance;
    public int segments = 250;
    public float ropeThickness = 5.0f;
    public AnimationCurve yRopePos;
    float t;
    private float durationOfOneLoop = 2f;
    private int backgroundSortingOrder;
    private int defaultSortingOrder;
    private float animationDuration;
    private Vector3 maxHeadPosition;

    public float funIncreaseAmount = 2f;

    public enum ToyPhase
    {
        Dragging,
        PreStart,
        Jumping
    }

    ToyPhase currentPhase;

    public JalmeDex.BallTutorialFollower follower;

    SpriteRenderer spriteRenderer;
    new Rigidbody2D rigidbody;
    Collider2D toyCollider;
    JalmeDex.PetAvatar petAvatar;

    OutsideIndicatorGeneric outsideIndicator;

    protected override void Start()
    {
        base.Start();

        currentPhase = ToyPhase.Dragging;
        // Relies on Pet.Start having run, since petObject is only assigned there.
        petAvatar = pet.petObject.activeAvatar;

        toyCollider = GetComponentInChildren<Collider2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        rigidbody = GetComponent<Rigidbody2D>();
        // Kept off until MoveRope enables it near the end of each loop.
        toyCollider.enabled = false;

        backgroundSortingOrder = JalmeDex.PetCareManager.GetInstance().background.GetComponentInChildren<BackgroundFloor>().sortingOrder;
        defaultSortingOrder = spriteRenderer.sortingOrder;

        SetupTransform();
    }

    void SetupTransform()
    {
        Vector3 pos = transform.position;
        pos.z = 0f;
        transform.position = pos;
    }

    void Update()
    {
        if (JalmeDex.MainUIManager.GetInstance().isTutorialActive) {
            DestroyMe();
            return;
        }

        switch (currentPhase)
        {
            case ToyPhase.Dragging:  
                if (Input.GetMouseButton(0) && JalmeDex.PetCareManager.GetInstance().currentPetCareObject != null)
                {
                    var wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    wp.z = 0f;
                    transform.position = wp;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    Collider2D hitPetAvatar = petAvatar.GetMainCollider(petAvatar.RaycastColliders(Camera.main.ScreenPointToRay(Input.mousePosition)));
                    // Accepts the drop if the raycast hit the pet or the toy lies within 45° of
                    // straight up from ballHitPoint; an offset of (1,1) is exactly 45° and fails
                    // that test.
                    if (Vector2.Angle(Vector3.up, transform.position - petAvatar.ballHitPoint.position) < 45f || hitPetAvatar != null)
                    {
                        CreateJumpingRope();
                    }
                    else
                    {
                        DestroyMe();
                    }
                }
                break;
            case ToyPhase.PreStart:
                // Needs a new press, so the release that built the rope does not start it.
                if (Input.GetMouseButtonDown(0))
                {
                    currentPhase = ToyPhase.Jumping;
                }
                break;
            case ToyPhase.Jumping:
                MoveRope();

                if (Input.GetMouseButtonDown(0))
                {
                    petAvatar.PlayJumpAnimation();
                }
                break;
            default:
                break;
        }
    }

    void CreateJumpingRope()
    {
        currentPhase = ToyPhase.PreStart;

        ropeMovers = new List<GameObject>();

        // Every child of the prefab except its root becomes a spline control point in hierarchy
        // order, and children named "Handle" are the ones moved up and down.
        jumpRopeInstance = Instantiate(jumpRopePrefab, pet.petObject.transform.position, Quaternion.identity) as GameObject;
        var childs = jumpRopeInstance.GetComponentsInChildren<Transform>();
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < childs.Length; i++)
        {
            if (childs[i] != jumpRopeInstance.transform)
            {
                points.Add(childs[i].position);
            }
            if (childs[i].name == "Handle")
            {
                ropeMovers.Add(childs[i].gameObject);
            }
        }

        // Draws a non-looping spline of segments pieces through the control points;
        // GameObject.Find then fetches the drawn line by the name given here.
        VectorLine ropeLine = new VectorLine("Rope", new List<Vector3>(segments + 1), null, ropeThickness, LineType.Continuous);
        ropeLine.MakeSpline(points.ToArray(), segments, false);
        ropeLine.Draw3D();

        ropeInstance = GameObject.Find("Rope");
        ropeInstance.GetComponent<Renderer>().material = ropeMaterial;
        ropeInstance.GetComponent<Renderer>().sortingOrder = 0;
        ropeInstance.layer = LayerMask.NameToLayer("Default");

        spriteRenderer.enabled = false;
    }

    void MoveRope()
    {
        // t runs 0→1 over one loop; each finished loop shortens the next by 0.1 s down to 1.5 s,
        // giving 2, 1.9, 1.8, 1.7, 1.6, then 1.5 s.
        t += Time.deltaTime / durationOfOneLoop;
        if (t >= 1f)
        {
            t = 0f;
            IncreasePetFun();
            durationOfOneLoop -= 0.1f;
            if (durationOfOneLoop <= 1.5f)
            {
                durationOfOneLoop = 1.5f;
            }
        }
        int sortingOrder = 20;
        // The rope uses sorting order 0 in the first half of the loop and 20 in the second.
        if (t <= 0.5f)
        {
            sortingOrder = 0;
        }
        else
        {
            sortingOrder = 20;
        }

        // The curve value times 3 sets the world y of every handle and of the toy; the
        // two-argument Vector3 also sets their z to 0.
        float yPos = yRopePos.Evaluate(t) * 3f;
        foreach (GameObject ropeMover in ropeMovers)
        {
            ropeMover.transform.position = new Vector3(ropeMover.transform.position.x, yPos);
        }
        transform.position = new Vector3(pet.petObject.transform.position.x, yPos);
        // Only contacts in the last tenth of a loop (t ≥ 0.9) can reach OnCollisionEnter2D.
        if (t >= 0.9f)
        {
            toyCollider.enabled = true;
        }
        else
        {
            toyCollider.enabled = false;
        }
        toyCollider.GetComponent<CircleCollider2D>().radius = 0.1f;

        var childs = jumpRopeInstance.GetComponentsInChildren<Transform>();
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < childs.Length; i++)
        {
            if (childs[i] != jumpRopeInstance.transform)
            {
                points.Add(childs[i].position);
            }
            if (childs[i].name == "Handle" && !ropeMovers.Contains(childs[i].gameObject))
            {
                ropeMovers.Add(childs[i].gameObject);
            }
        }

        // DestroyImmediate removes the old line before the rebuild, so the Find below gets the new
        // one, not a line still waiting for end-of-frame destruction.
        DestroyImmediate(ropeInstance);
        VectorLine ropeLine = new VectorLine("Rope", new List<Vector3>(segments + 1), null, ropeThickness, LineType.Continuous);
        ropeLine.MakeSpline(points.ToArray(), segments, false);
        ropeLine.Draw3D();

        ropeInstance = GameObject.Find("Rope");
        ropeInstance.GetComponent<Renderer>().material = ropeMaterial;
        ropeInstance.GetComponent<Renderer>().sortingOrder = sortingOrder;
        ropeInstance.layer = LayerMask.NameToLayer("Default");
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        switch (currentPhase)
        {
            case ToyPhase.Jumping:  
                // Only while Jumping does touching any object other than "BallFloor" end the toy.
                if (collision.gameObject && collision.gameObject.name != "BallFloor")
                {
                    DestroyMe();
                }
                break;
            default:
                break;
        }
    }

    void IncreasePetFun()
    {
        // Runs once per finished loop; the "numberOfTimesPlay" stat is the one Pet's achievement
        // checks watch.
        pet.funNeed.IncreaseBy(funIncreaseAmount);
        pet.ResetSleepCounter();

        JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add("numberOfTimesPlay", 1);
    }

    public override void DestroyMe()
    {
        base.DestroyMe();
        // Update stops here, so this frame's MoveRope draws no new rope line after the cleanup.
        enabled = false;

        // These may still be null, e.g. when the toy is destroyed during Dragging before any rope
        // exists.
        if (ropeMovers != null)
        {
            foreach (GameObject ropeMover in ropeMovers)
            {
                Destroy(ropeMover);
            }
        }
        if (jumpRopeInstance != null)
        {
            Destroy(jumpRopeInstance);
        }
        if (ropeInstance != null)
        {
            Destroy(ropeInstance);
        }
        if (outsideIndicator != null)
        {
            Destroy(outsideIndicator.gameObject);
        }
        if (follower != null)
        {
            Destroy(follower.gameObject);
        }
    }
}
