/*
 * Spawns a missile under the Home object aimed at the given target, then a coroutine holds this
 * launcher under the "SleepLauncher" tag until the missile's run flag clears. After that it
 * restores the "Launcher" tag, decrements the Home lock-on count and refreshes the Home launcher
 * display.
 */
using UnityEngine;
using System.Collections;

public class launcherScript : MonoBehaviour {
    public GameObject missilePrefab;

    homeScript home;
	void Start () {
        //初期化
        home = GameObject.FindWithTag("Home").GetComponent<homeScript>();
	}

    public void missileRun(GameObject target) {
        //ロケットを生成してコルーチンをスタート
        GameObject missile = Instantiate(missilePrefab);
        missile.transform.SetParent(home.transform);
        missileScript missileScr = missile.GetComponent<missileScript>();
        //ターゲットを指定
        missileScr.target = target;

        //発射の位置を調整
        missile.transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + 1f);

        //待機
        StartCoroutine(missileCheck(missile));
        
    }

    //ミサイルが消滅したら発射可能にする
    IEnumerator missileCheck(GameObject missile) {
        missileScript missileScr = missile.GetComponent<missileScript>();
        //この間はステータス変更不可
        tag = "SleepLauncher";
        //ミサイルが消滅するまで待機
        if (!home.isReward) {
            // When Home reports isReward, this wait is skipped and the launcher is released on the
            // same frame.
            while (missileScr.run == true) {
                yield return 0;
            }
        }
        //ステータスの変更が可能になる
        tag = "Launcher";
        home.isLockonLength--;
        //ロックオンのフレームを減らす
        home.launcherValueDisplay(false);
    }

}
