/*
 * Attaches a tap-me marker to each ball the fun popup spawns while this tutorial page is open. It
 * subscribes to the popup's spawn event when the page opens and unsubscribes when it closes.
 */
using UnityEngine;

namespace JalmeDex
{
    public class BallSpawnPageTrigger : PageTrigger
    {
        public FunPopup funPopup;

        public GameObject tapMePrefab;

        public override void OnPageOpen()
        {
            base.OnPageOpen();
            funPopup.onItemSpawn += OnSpawnBall;

            Debug.Log("Registering OnSpawnBall");
        }

        public override void OnPageClose()
        {
            base.OnPageClose();
            funPopup.onItemSpawn -= OnSpawnBall;
            Debug.Log("Deregistering OnSpawnBall");
        }

        private void OnSpawnBall(UsablePetCareObject item)
        {
            Debug.Log("On Spawn Ball!");
            // The cast assumes every item spawned while this page is open is a Ball.
            Ball ball = (Ball)item;
            // The marker is created high above the scene at y = 10000, then reparented under the
            // nearest ancestor Canvas and linked to the ball.
            GameObject go = Instantiate(tapMePrefab, Vector3.up * 10000f, Quaternion.identity) as GameObject;
            BallTutorialFollower follower = go.GetComponent<BallTutorialFollower>();
            follower.transform.SetParent(ComponentExtensions.GetComponentInAncestors<Canvas>(this).transform);
            follower.ballToFollow = ball;
            follower.camera = Camera.main;
            ball.follower = follower;
        }
    }
}
