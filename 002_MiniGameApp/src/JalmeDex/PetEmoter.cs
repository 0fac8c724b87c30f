/*
 * Spawns and animates the pet's short-lived emotes with LeanTween: a thinking cloud holding a need
 * icon, a one-off exclamation mark, and a looping stream of sleep Zs. The head center and mouth
 * anchors come from the PetAvatar on the same object, which requires this component. The cloud and
 * the Zs each have a flag, so a repeated start does nothing until the matching stop. Exclamations
 * have no flag, so each call spawns a new one that destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JalmeDex {
	public class PetEmoter : MonoBehaviour {
		/// <summary>
		/// Each cloud part pops in or out over 0.3 s, and successive parts start 0.2 s apart.
		/// </summary>
		const float CLOUD_ANIMATE_DURATION = 0.3f;
		const float CLOUD_SHAKE_OFFSET = 0.15f;
		const float CLOUD_DELAY_BETWEEN_SPAWNS = 0.2f;

		/// <summary>
		/// Each Z lives 3 s. Zs spawn 0.75 s apart in bursts of three, with an extra 2 s pause
		/// between bursts.
		/// </summary>
		const float Z_DURATION = 3f;
		const float Z_INTERVAL = 0.75f;

		public GameObject thinkingCloudPrefab;
		Transform[] cloudTransforms;
		bool isThinkingCloud;

		public GameObject exclamationPrefab;
		public AnimationCurve exclamationRotationcurve;

		public GameObject sleepZPrefab;
		public AnimationCurve sleepAnimationCurve;
		public AnimationCurve sleepAlphaCurve;
		bool isSleepAnimating;
		List<GameObject> sleepingSprites = new List<GameObject>();
		Coroutine sleepCoroutine;

		public void StartNeed (NeedType type) {
			if(isThinkingCloud){ return; }
			isThinkingCloud = true;
			Transform headCenter = GetComponent<PetAvatar>().headCenterPoint;
			GameObject cloud = UnityEngine.Object.Instantiate(thinkingCloudPrefab);
			cloud.transform.position = headCenter.transform.position;
			// Slots 0–2 hold the children "Circle-1" to "Circle-3" and slot 3 holds the cloud
			// body, so parts animate in that order.
			cloudTransforms = new Transform[4];

			var cloudLocalScales = new Vector3[cloudTransforms.Length];
			for(int i = 0; i < 3; i++){
				cloudTransforms[i] = cloud.transform.FindChild("Circle-" + (i + 1));
			}
			var cloudTransform = cloud.transform.FindChild("Cloud");
			var cloudSprite = cloudTransform.GetComponent<SpriteRenderer>();
			cloudTransforms[3] = cloudTransform;
			var needTransform = cloudTransform.transform.FindChild("Need");
			var sprite = type.GetSprite();
			needTransform.GetComponent<SpriteRenderer>().sprite = sprite;
			var cloudSpriteRect = cloudSprite.sprite;
			// Fits the icon within 80% of the cloud's world height and 70% of its width, taking
			// the smaller scale. Example: a 200 px cloud texture at 100 ppu with Y scale 1 gives
			// 1.6 units. A 64 px icon is 0.64 units, so scaleY is 2.5.
			float cloudExtentsY = (cloudSpriteRect.texture.height / cloudSpriteRect.pixelsPerUnit) * cloudTransform.localScale.y * 0.8f;
			float cloudExtentsX = (cloudSpriteRect.texture.width / cloudSpriteRect.pixelsPerUnit) * cloudTransform.localScale.x * 0.7f;
			float scaleY = cloudExtentsY / (sprite.texture.height / cloudSpriteRect.pixelsPerUnit);
			float scaleX = cloudExtentsX / (sprite.texture.width / cloudSpriteRect.pixelsPerUnit);
			needTransform.localScale = Vector3.one * Mathf.Min(scaleY, scaleX);

			float delay = 0;
			for(int i = 0; i < cloudTransforms.Length; i++){
				// Stores each part's authored scale so it can grow back from zero to it.
				cloudLocalScales[i] = cloudTransforms[i].localScale;
				cloudTransforms[i].localScale = Vector3.zero;

				LeanTween.scale(cloudTransforms[i].gameObject, cloudLocalScales[i], CLOUD_ANIMATE_DURATION).setEase(LeanTweenType.easeOutBack).setDelay(delay);
				// Each part also bobs 0.15 units up and down, ping-ponging over 1 s, starting when
				// its pop-in starts.
				LeanTween.moveLocalY(cloudTransforms[i].gameObject, cloudTransforms[i].localPosition.y + CLOUD_SHAKE_OFFSET, 1).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setDelay(delay);

				delay += CLOUD_DELAY_BETWEEN_SPAWNS;
			}
		}
		
		public void StopNeed () {
			if(!isThinkingCloud){ return; }
			isThinkingCloud = false;
			float delay = 0;
			// Parts shrink with the same stagger as they grew. After the loop the delay is 0.8 s,
			// so the cloud root (the parent of the first circle) is destroyed at 1.1 s, after the
			// last shrink ends.
			for(int i = 0; i < cloudTransforms.Length; i++){
				if(cloudTransforms[i] != null){
					LeanTween.scale(cloudTransforms[i].gameObject, Vector3.zero, CLOUD_ANIMATE_DURATION).setEase(LeanTweenType.easeOutBack).setDelay(delay);
				}
				delay += CLOUD_DELAY_BETWEEN_SPAWNS;
			}
			if(cloudTransforms[0] != null){
				Destroy(cloudTransforms[0].parent.gameObject, delay + CLOUD_ANIMATE_DURATION);
			}
		}
		
		public void StartExclamation () {
			Transform headCenter = GetComponent<PetAvatar>().headCenterPoint;
			GameObject exclamation = GameObject.Instantiate(exclamationPrefab);
			// Sits 1 unit up and right of the head center. It scales in elastically, rotates from
			// 8° back to 0, fades between 0.375 s and 0.875 s, and is destroyed at 1.5 s.
			exclamation.transform.position = (headCenter.position + new Vector3(1,1, 0));
			exclamation.transform.localScale = Vector3.zero;
			exclamation.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 8));
			LeanTween.scale (exclamation, Vector3.one, 0.75f).setEase(LeanTweenType.easeOutElastic);
			LeanTween.rotate(exclamation, Vector3.zero, 0.6f).setEase(exclamationRotationcurve);
			LeanTween.alpha (exclamation, 0f, 0.5f).setDelay(0.375f).setEase(LeanTweenType.easeInOutQuad);
			Destroy(exclamation, 1.5f);
		}

		public void StartSleepZs () {
			if(isSleepAnimating){ return; }
			isSleepAnimating = true;
			sleepCoroutine = StartCoroutine(SpawnZ ());
		}

		/// <summary>
		/// Runs until StopSleepZs stops it. Each Z destroys itself when its fade completes, so the
		/// list can hold destroyed entries.
		/// </summary>
		System.Collections.IEnumerator SpawnZ () {
			Transform petMouth = GetComponent<PetAvatar>().mouthTransform;
			while(true){
				for(int i = 0; i < 3; i++){
					GameObject z = UnityEngine.Object.Instantiate(sleepZPrefab);
					z.transform.position = petMouth.position;
					z.transform.localScale = Vector3.zero;
					LeanTween.moveX(z, z.transform.position.x + 2, Z_DURATION).setEase(sleepAnimationCurve);
					LeanTween.moveY(z, z.transform.position.y + 3, Z_DURATION);
					LeanTween.scale(z, Vector3.one * 3, Z_DURATION).setEase(sleepAnimationCurve);
					LeanTween.alpha(z, 0f, Z_DURATION).setEase(sleepAlphaCurve).setDestroyOnComplete(true);
					sleepingSprites.Add(z);
					yield return new WaitForSeconds (Z_INTERVAL);
				}
				yield return new WaitForSeconds(2);
			}
		}

		/// <summary>
		/// Stops spawning, then fades the Zs still alive over 0.25 s and destroys them. Destroyed
		/// entries compare equal to null through Unity's equality and are removed, with i-- keeping
		/// the index on the next entry.
		/// </summary>
		public void StopSleepZs () {
			if(!isSleepAnimating){ return; }
			StopCoroutine(sleepCoroutine);
			isSleepAnimating = false;
			
			for(int i = 0; i < sleepingSprites.Count; i++){
				if(sleepingSprites[i] == null){
					sleepingSprites.RemoveAt(i);
					i--;
					continue;
				}
				var sprite = sleepingSprites[i];
				if(sprite != null){
					LeanTween.cancel(sprite);
					LeanTween.alpha(sprite, 0f, 0.25f);
					Destroy(sprite, 0.25f);
				}
			}
			sleepingSprites.Clear();
		}
	}
}
