/*
 * A Keet behaviour that sings and then dances. OnSetBehaviour starts SetSing, which plays one of
 * three songs, waits for that song's length and then calls SetDance. SetDance silences the
 * background music, raises onSpawnDoodads to bring in the dance lights and lifts the Keet
 * slightly. SetStartDance, called separately, plays one of three dance tracks and raises
 * onStartDance, which spins the lights.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class SingAndDanceBehaviour : BaseKeetBehaviour
{
	public static int DanceCount = 0;
	private Animator _animator;


	public event System.Action onStartDance = delegate{};
	public event System.Action onSpawnDoodads = delegate{};

	private float singDuration = 10f;

	private void Awake()
	{
		_animator = GetComponentInChildren<Animator>();
	}

	public void SetStartDance()
	{
		// Integer Random.Range excludes the upper bound, so track is 0, 1 or 2 and each dance track
		// has equal odds.
		int track = Random.Range (0, 3);
		if (track == 0) {
			AudioManager.PlayBGM(BGMType.ARDance, 1);
		} else if (track == 1) {
			AudioManager.PlayBGM(BGMType.ARElec, 1);
		} else if (track == 2) {
			AudioManager.PlayBGM(BGMType.ARHip, 1);
		} else {
			AudioManager.PlayBGM(BGMType.ARDance,1f);
		}
		onStartDance();
	}

	protected override void Start() {
		base.Start();
	}

    public void SpawnDoodads()
    {
		AudioManager.PlayOneShot("AR_speakers_popup", 1f);
        onSpawnDoodads();
    }

    IEnumerator SetSing()
    {
        _animator.SetBool("IsDance", true);
		// Random.Range(0,2) gives 0 or 1, picking one of two sing animations.
		_animator.SetInteger("SetSingNo", Random.Range(0,2));

		int song = Random.Range(0,3);
		if(song == 0) {
			AudioManager.PlayOneShot ("Sing_Bingo", 1f);
			// Each wait is set to match its clip: 10 s, 6 s or 7 s.
			singDuration = 10f;
		} else if(song == 1) {
			AudioManager.PlayOneShot ("Sing_LondonBridge", 1f);
			singDuration = 6f;
		} else if(song == 2) {
			AudioManager.PlayOneShot ("Sing_PopGoesTheWeasel",1f);
			singDuration = 7f;
		}

		yield return new WaitForSeconds(singDuration);
		_animator.SetTrigger("StartDance");

		SetDance();
    }

    private void SetDance()
    {
		AudioManager.PlayBGM(BGMType.None,1f);
        SpawnDoodads();
		// Lifts the Keet by 0.01 world units over 1 s.
		LeanTween.move(gameObject, new Vector3(transform.position.x,transform.position.y + .01f, transform.position.z), 1f).setEase(LeanTweenType.easeInCirc);
		// A static field, so every instance shares this value.
		DanceCount = 13;
		_animator.SetBool("IsDance", true);
    }

    public override void OnSetBehaviour()
    {
        base.OnSetBehaviour();
        StartCoroutine(SetSing());
    }
}
