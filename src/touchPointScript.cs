/*
 * Turns the player's touch into lock-ons and missile launches. Pressing away from robotNeck makes
 * this trigger object follow the finger, and enemies it touches while held are locked on.
 * Releasing fires one missile per target, each from a different randomly chosen launcher. A press
 * and a release both within 1 unit of robotNeck call home.memoryTransition(true) instead. Outside
 * memory mode, after 15 seconds with no input, it repeatedly locks onto and fires at one enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class touchPointScript : MonoBehaviour {
    private homeScript home;
    public GameObject enemySource;

    private bool onTouch;

    private int isLauncherLength;

    private int lockonCount;

    private List<GameObject> childLockonList = new List<GameObject>();

    private bool isCheckMemoryTransition;

    /// <summary>
    /// Seconds since the last press, drag or release. It is only counted up outside memory mode.
    /// </summary>
    private float notTouchTime;
    private float autoMissileDuration = 15;
    /// <summary>
    /// Extra seconds beyond autoMissileDuration before the next automatic shot.
    /// </summary>
    private float autoMissileWaitTime;

    public AudioSource[] lockonAudio;
    public AudioClip[] lockonClip;

    private bool isLockonSe;
    private bool isLockonSeplay;

    void Start () {
        home = GameObject.FindWithTag("Home").GetComponent<homeScript>();        
	}

    void Update () {
        if (!home.isMemory) {
            notTouchTime += Time.deltaTime;
            if (autoMissileDuration <= notTouchTime) {
                // After a shot, notTouchTime is set back to 15, so the next shot comes once it
                // exceeds 15 plus the new wait. For example, with enemyWaitTime 5, mWaitTime is 6
                // and the wait is 3 plus home.random(6).
                if (autoMissileWaitTime < notTouchTime - autoMissileDuration && 0 < home.enemyLength) {
                    lockon(GameObject.FindWithTag("Enemy"));
                    missileRun();
                    float mWaitTime = home.enemyWaitTime * 1.2f;
                    autoMissileWaitTime = (mWaitTime / 2) + home.random(mWaitTime);
                    notTouchTime = autoMissileDuration;
                }
            }
        }
        //////////
        // タッチ -----
        //////////
        if (Input.GetMouseButtonDown(0) || touchPhase() == TouchPhase.Began) {
            if (!home.isMemory) {
                if (home.isMovieReward) {
                    home.isMovieRewardTouch = true;
                }
                // A press within 1 world unit of the robot's neck is held as a possible memory
                // transition instead of aiming.
                if (Vector2.Distance(Camera.main.ScreenToWorldPoint(Input.mousePosition), home.robotNeck.transform.position) < 1) {
                    isCheckMemoryTransition = true;
                } else {
                    onTouch = true;
                    transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
                notTouchTime = 0;
            }
        }

        if (onTouch) {
            if (Input.GetMouseButton(0) || touchPhase() == TouchPhase.Moved) {
                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                notTouchTime = 0;
            }
        }

        if (Input.GetMouseButtonUp(0) || touchPhase() == TouchPhase.Ended){
            if (onTouch) {
                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                onTouch = false;
                missileRun();
            } else if (isCheckMemoryTransition) {
                if (Vector2.Distance(Camera.main.ScreenToWorldPoint(Input.mousePosition), home.robotNeck.transform.position) < 1) {
                    home.memoryTransition(true);
                }
                isCheckMemoryTransition = false;
            }
            notTouchTime = 0;
        }
        //////////
        // ----- タッチ
        //////////
	}

    /// <summary>
    /// Returns Canceled when there is no touch, so it matches none of the Began, Moved or Ended
    /// checks and only mouse input counts.
    /// </summary>
    private TouchPhase touchPhase () {
        if (Input.touchCount > 0) {
            return Input.GetTouch(0).phase;
        }
        return TouchPhase.Canceled;
    }

    void OnTriggerEnter2D (Collider2D col) {
        // Enemies are locked only while the finger is held down, not when the point is just
        // placed.
        if(!onTouch) return;
        if (col.tag == "Enemy") {
            lockon(col.gameObject);
        }
    }

    private void lockon (GameObject target) {
        // Locks are capped per level by home.lockonLength, counted in home.isLockonLength.
        if (home.isLockonLength < home.lockonLength[home.level]) {
            int lc = int.Parse(target.name);
            childLockonList.Add(target);
            lockonSe();
            target.GetComponent<enemyScript>().lockon();
            // Retagging keeps the same enemy from being locked twice, because OnTriggerEnter2D and
            // the automatic shot only look for "Enemy".
            target.tag = "LockonEnemy";
            home.isLockonLength += 1;
            home.launcherValueDisplay(true);
        }
    }

    /// <summary>
    /// While a sound loop is running, a new lock just sets the flag, so the loop plays one more
    /// sound on its next tick.
    /// </summary>
    private void lockonSe () {
        if (isLockonSeplay) {
            isLockonSe = true;
        } else {
            StartCoroutine(lockonSePlay());
        }
    }

    /// <summary>
    /// Plays at most one lock sound every 0.05 seconds, cycling through six sources, and stops
    /// after a tick where no new lock arrived.
    /// </summary>
    private IEnumerator lockonSePlay () {
        isLockonSeplay = true;
        isLockonSe = true;
        WaitForSeconds wait = new WaitForSeconds(0.05f);
        int count = 0;
        while (isLockonSe) {
            isLockonSe = false;
            lockonAudio[count].clip = lockonClip[Random.Range(0, 3)];
            lockonAudio[count].Play();
            yield return wait;
            count ++;
            if (count == 6) count = 0;
        }
        isLockonSeplay = false;
    }


    /// <summary>
    /// Each locked target gets a random launcher, and that launcher is removed from the list so no
    /// launcher fires twice in one volley. The list is then cleared for the next drag.
    /// </summary>
    private void missileRun () {
        GameObject[] launcher = GameObject.FindGameObjectsWithTag("Launcher");
        List<GameObject> launcherList = new List<GameObject>();
        foreach (GameObject l in launcher) {
            launcherList.Add(l);
        }
        foreach (GameObject l in childLockonList) {
            int random = Random.Range(0, launcherList.Count);
            launcherScript launch = launcherList[random].GetComponent<launcherScript>();
            launch.missileRun(l);
            launcherList.RemoveAt(random);            
        }
        childLockonList.Clear();
    }
}
