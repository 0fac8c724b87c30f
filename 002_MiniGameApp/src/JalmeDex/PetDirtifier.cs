/*
 * Places one scratch sprite on a random visible part of the pet's active avatar. DirtifyPet
 * samples random points inside the avatar's combined renderer bounds until a point lands on one of
 * the avatar's own colliders. Among those hits it picks the frontmost sprite that passes the
 * containment check for a scratch centred there. GenerateScratchAt then spawns the scratch as a
 * child of that part, drawn just above it.
 */
namespace JalmeDex
{
    using System.Collections.Generic;
    using UnityEngine;
    public class PetDirtifier : MonoBehaviour
    {
        public Sprite[] dirtificationSprites;
        public GameObject scratchPrefab;

        public void DirtifyPet()
        {
            PetAvatar pet = this.GetComponent<Pet>().petObject.activeAvatar;

            Collider2D[] petColliders = pet.GetComponentsInChildren<Collider2D>();
            List<RaycastHit2D> hits = new List<RaycastHit2D>();

            // Only the scratch's size matters here; its centre is moved to each candidate hit
            // point below.
            Bounds scratchBounds = scratchPrefab.GetComponent<SpriteRenderer>().bounds;
            Bounds petBounds = new Bounds();

            foreach(Renderer render in pet.GetComponentsInChildren<Renderer>())
            {
                petBounds.Encapsulate(render.bounds);
            }
            Debug.DrawRay(petBounds.min, Vector3.back * 10.0f, Color.blue, 10.0f);
            Debug.DrawRay(petBounds.max, Vector3.back * 10.0f, Color.blue, 10.0f);

            bool hit = false;
            while (!hit)
            {
                Vector3 randPoint = new Vector3(Random.Range(petBounds.min.x, petBounds.max.x), Random.Range(petBounds.min.y, petBounds.max.y), 0);

                // With a zero direction the results are the colliders at the sampled point.
                // Colliders that do not belong to the avatar are filtered out next.
                RaycastHit2D[] allHits = Physics2D.RaycastAll(randPoint, Vector2.zero, Mathf.Infinity);

                for (int i = 0; i < allHits.Length; i++)
                {
                    for (int j = 0; j < petColliders.Length; j++)
                    {
                        if(allHits[i].collider == petColliders[j])
                        {
                            hits.Add(allHits[i]);
                        }
                    }
                }

                // The loop ends after the first point that hits the avatar, even if no part then
                // qualifies; in that case no scratch is made.
                if(hits.Count > 0)
                {
                    RaycastHit2D mostForward = new RaycastHit2D();
                    // Lower than any valid sorting order, so the first qualifying sprite always
                    // replaces it. On a tie the earlier hit is kept.
                    int maxOrder = -1000000;
                    for(int i = 0; i < hits.Count; i++)
                    {
                        SpriteRenderer spriteRender = hits[i].collider.GetComponent<SpriteRenderer>();
                        scratchBounds.center = hits[i].point;
                        if (spriteRender != null && spriteRender.bounds.Contains(scratchBounds))
                        {
                            if (spriteRender.sortingOrder > maxOrder)
                            {
                                maxOrder = spriteRender.sortingOrder;
                                mostForward = hits[i];
                            }
                        }
                    }

                    if(mostForward.collider != null)
                    {
                        Debug.Log("Hit: " + mostForward.collider.name);
                        Debug.DrawRay(mostForward.point, -Vector3.forward * 10.0f, Color.red, 10.0f);
                        // Sorting order plus one draws the scratch over the part it is attached
                        // to.
                        GenerateScratchAt(mostForward.collider.transform, mostForward.collider.GetComponent<SpriteRenderer>().sortingOrder + 1, mostForward.point);
                    }
                    break;
                }
                hits.Clear();
            }
        }

        private void GenerateScratchAt(Transform parent, int sortingOrder, Vector2 position)
        {
            GameObject scratchObject = Instantiate(scratchPrefab, position, Quaternion.identity) as GameObject;
            // SetParent keeps the world position, so the scratch stays at the hit point and then
            // moves with the part.
            scratchObject.transform.SetParent(parent);
            scratchObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
        }
    }
}
