/*
 * Plays a level-specific memory track. The clip is loaded from Resources by home.level, with level
 * 0 using version 1. It starts one second after home.isMemory becomes true and fades out when it
 * turns false. After a level change the clip is swapped 4.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class textBgmScript : MonoBehaviour {
	private AudioSource audio;
    private homeScript home;
	private int level;

	private float mainTime;

	/// <summary>
	/// Starts false, so the first Update outside memory mode also runs a fade and stop.
	/// </summary>
	private bool isMain;

	void Start () {
		audio = GetComponent<AudioSource>();
        home = GameObject.FindWithTag("Home").GetComponent<homeScript>();
        level = home.level;
        int lv = level == 0 ? 1 : level;
		audio.clip = Resources.Load<AudioClip>("Audio/Memory/002-v" + lv);
	}

	void Update () {
		if (level != home.level) {
			level = home.level;
			StartCoroutine (changeAudio ());
		}

		if (home.isMemory) {
			if (isMain) {
				isMain = false;
				StartCoroutine (startAudio ());
			}
		} else if (!isMain) {
			isMain = true;
			StartCoroutine (fadeAudio ());
		}
	}

	private IEnumerator startAudio () {
		yield return new WaitForSeconds (1);
		audio.Play ();
	}

	private IEnumerator fadeAudio () {
		yield return home.fadeAudio(audio, 0.8f, 0f, 0.3f);
		audio.Stop ();
		// Volume goes back to 0.8 after the fade so the next Play is not silent.
		audio.volume = 0.8f;
	}

	private IEnumerator changeAudio () {
		yield return new WaitForSeconds(4.5f);
		audio.clip = Resources.Load<AudioClip>("Audio/Memory/002-v" + level);
	}
}
