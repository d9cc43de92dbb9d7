/*
 * Runs the battle on two endless coroutines started in Start. One copies the enemy template every
 * enemyWaitTime seconds and the other copies the cloud template every cloudWaitTime seconds; only
 * the enemy loop holds off while isMemory is set. expAdd raises exp and moves level past each
 * levelUpExp threshold, and level then indexes the per-level arrays such as lockonLength. The
 * lock-on remainder text and the story opened by memoryTransition both read this shared level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// ゲーム全体の管理：敵と雲の生成、経験値とレベル、ロックオン数の表示、メモリーへの切り替え
/// </summary>
public class homeScript : publicAction {
    // シーンの参照
    public GameObject enemyPrefab, cloudPrefab;
    public Sprite[] cloudSprites;
    public GameObject cloudSource;
    public GameObject robotNeck;
    // 新しいメモリーがあることを知らせる
    public GameObject alert;
    public scenarioScript scenario;
    public Text launcherValue;

    // 設定（配列はレベルごと）
    public AnimationCurve curve = AnimationCurve.EaseInOut (0, 0, 1, 1);
    // 敵の速度緩急：0から始まり1まで上がって0に戻る
    public AnimationCurve[] curves = new AnimationCurve[]{
        new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.5f, 1), new Keyframe (1, 0)),
        new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.2f, 1), new Keyframe (1, 0)),
        new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.3f, 1), new Keyframe (0.7f, 1), new Keyframe (1, 0))
    };
    public float enemyWaitTime = 5;
    public float cloudWaitTime = 3;
    public float[] screenPositionX = new float[]{4.5f, 5.5f, 6.5f, 7.5f};
    public float[] screenPositionY = new float[]{3, 3.5f, 4, 4.5f};
    public int[] lockonLength = new int[]{3, 4, 5, 6};
    // レベル0,1,2を終える経験値
    public int[] levelUpExp = new int[]{3, 8, 15};

    // 状態
    public int level, exp, enemyLength, isLockonLength, mainBgmLength;
    public bool isMemory, isReward, isMovieReward, isMovieRewardTouch;

    Vector3 homePosition;

    void Start () {
        homePosition = transform.localPosition;
        launcherValueDisplay (false);
        StartCoroutine (createCycle (enemyPrefab, enemyWaitTime, true));
        StartCoroutine (createCycle (cloudPrefab, cloudWaitTime, false));
    }

    // 一定時間ごとに生成する。位置は生成されたものが自分のStartで決める
    IEnumerator createCycle (GameObject prefab, float waitTime, bool stopInMemory) {
        // One WaitForSeconds is reused for every pause of this loop. The first copy comes at once,
        // because StartCoroutine runs up to the first yield.
        WaitForSeconds wait = new WaitForSeconds (waitTime);
        while (true) {
            // A memory skips only the copy, not the wait, so spawning resumes at the next tick
            // after a memory closes, up to 5 s later with enemyWaitTime 5.
            if (!(stopInMemory && isMemory)) {
                Instantiate (prefab);
            }
            yield return wait;
        }
    }

    // 0からmaxまで（1000分の1刻み）
    public float random (float max) {
        // Range(0, 1001) draws an integer from 0 to 1000, so the result steps by max/1000 and can
        // reach max itself: random(2) is one of 0, 0.002, ..., 2.
        return max * Random.Range (0, 1001) / 1000f;
    }

    // 破壊煙をフェードアウトして消す。敵が消えても残るようにhomeで動かす
    public void enemySmoke (GameObject smoke) {
        fadeSprite (smoke, 1, 0, 1, true);
    }

    // 経験値加算とレベルアップ
    public void expAdd (bool isAdd) {
        if (isAdd) {
            exp ++;
        }
        // Raises at most one level per call, and none once level equals levelUpExp.Length (3).
        // With levelUpExp {3, 8, 15}, exp 7 at level 1 plus one makes 8 ≥ 8, so level becomes 2.
        // Calling with false only re-checks the threshold.
        if (level < levelUpExp.Length && levelUpExp [level] <= exp) {
            level ++;
            fadeSprite (alert, 0, 1, 0.5f);
            // Runs after the level rises, so the remainder shown is taken from the new level's
            // lockonLength.
            launcherValueDisplay (false);
        }
    }

    // 画面揺れ：終わったら元の位置に戻す
    public void earthquake (float power, float duration) {
        StartCoroutine (earthquakeSetup (power, duration));
    }

    IEnumerator earthquakeSetup (float power, float duration) {
        float startTime = Time.time;
        while (Time.time - startTime < duration) {
            // Each frame draws a fresh offset per axis between -power and +power around
            // homePosition, so power 0.2 keeps x within homePosition.x ± 0.2.
            transform.localPosition = new Vector2 (homePosition.x - power + random (power * 2), homePosition.y - power + random (power * 2));
            yield return 0;
        }
        // Restores the position saved in Start, not the one the shake began from.
        transform.localPosition = homePosition;
    }

    // 残りのロックオン数を表示（変更後の数）
    public void launcherValueDisplay (bool isLockon) {
        // At level 1 lockonLength gives 4, so with isLockonLength 1 the text reads 3.
        launcherValue.text = (lockonLength [level] - isLockonLength).ToString ();
    }

    // メモリーの開始と終了
    public void memoryTransition (bool isOpen) {
        isMemory = isOpen;
        if (isOpen) {
            scaleTo (scenario.gameObject, 1, 1, 0);
            // The story is chosen by the current level: level 2 loads Resources Memory/2.
            scenario.start (Resources.Load<TextAsset> ("Memory/" + level).text);
        }
    }

    // ストーリーを最後まで読んだらバトルに戻る
    public void updateAlert () {
        fadeSprite (alert, -1, 0, 0.5f);
        memoryTransition (false);
    }
}
