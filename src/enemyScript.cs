/*
 * Runs one enemy. Start parents it under EnemySource with a unique random numeric name, adds one
 * to home.enemyLength, picks a random start and destination, and after a short random delay fades
 * the parts in and sets the Enemy tag. Each frame it may drop a bomb on a random timer, which
 * pauses while home.isMemory is set. It then updates each axis's speed from a random curve and
 * moves that axis on its own toward its destination, braking over 2 seconds before it picks a new
 * one. lockon and lockof show and hide the lock-on square, and destroy spawns smoke, awards
 * experience and removes the enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 敵生成スクリプト
/// </summary>
public class enemyScript : publicAction {
    homeScript home;
    Transform enemySource;
    /// <summary>
    /// 機体パーツ・ロックオン図・破壊煙・爆弾Prefab
    /// </summary>
    public GameObject body;
    public GameObject[] wheels;
    public GameObject square;
    public GameObject[] destroySmokes;
    public GameObject bombPrefab;

    //目的地
    float destinationX,
    destinationY;

    // 爆弾生成用
    float bombTime,
    bombDuration;

    // 速度
    float[] speed = new float[]{0,0};
    /// <summary>
    /// Index 0 is the horizontal axis and index 1 the vertical one; speedCycle scales these caps by
    /// the curve value.
    /// </summary>
    float[] maxSpeed = new float[]{2,1.5f};

    /// <summary>
    /// Becomes true after the first lock-off, so lockonSetup spins the square only on the first
    /// lock-on.
    /// </summary>
    bool isLockof;
    /// <summary>
    /// isWidth and isHeight record which side of the destination the enemy started on. move keeps
    /// going while that comparison still holds, so crossing the target starts the braking phase.
    /// </summary>
    bool isWidth = true;
    bool isHeight = true;

    // 速度緩急のデータ格納
    AnimationCurve[] curves = new AnimationCurve[2];
    float[] curveTime = new float[]{0,0};
    float[] speedCycleTime = new float[]{0,0};
    /// <summary>
    /// stopTime counts the 2-second braking phase. stopSpeed holds the speed when braking began,
    /// with 0 meaning it is not yet captured, and isStop keeps speedCycle from overwriting the
    /// braking speed.
    /// </summary>
    float[] stopTime = new float[]{0,0};
    float[] stopSpeed = new float[]{0,0};
    bool[] isStop = new bool[]{false,false};

    // ロックオン図のフェード格納
    Coroutine[] lockonFadeCoroutine = new Coroutine[2];

    // Use this for initialization
    void Start () {
        home = GameObject.FindWithTag ("Home").GetComponent<homeScript> ();
        enemySource = GameObject.FindWithTag ("EnemySource").transform;
        transform.SetParent (enemySource);
        // The count goes back down in destroy.
        home.enemyLength ++;

        // enemySourceに格納して被らない名前MinとMaxをつける
        string name = string.Empty;
        // Draws again until no direct child of EnemySource has that name.
        do {
            name = Random.Range (0, 2000000000).ToString ();
        }while (enemySource.FindChild (name) != null);
        this.name = name;

        // ホイール回す処理。違いは回す方向
        bool isFirstWheel = true;
        foreach (GameObject wheel in wheels) {
            // The first wheel spins +360 and every other wheel spins -360, each over 5 seconds.
            rotateBy (wheel, isFirstWheel == true ? 360 : -360, 5);
            isFirstWheel = false;
        }

        // サイズとポジショニング+加速調整
        transform.localScale = new Vector2 (0.14f,0.14f);
        transform.localPosition = new Vector2 (randomPositionX (), randomPositionY ());
        destinationX = randomPositionX ();
        destinationY = randomPositionY ();
        // For example, a start x of 1 and a destination of 3 give isWidth true, so x grows until
        // it reaches 3.
        isWidth = transform.localPosition.x < destinationX;
        isHeight = transform.localPosition.y < destinationY;
        curves [0] = home.curves [Random.Range (0, home.curves.Length)];
        curves [1] = home.curves [Random.Range (0, home.curves.Length)];
        speedCycleTime [0] = 5 + home.random (10);
        speedCycleTime [1] = 5 + home.random (10);
        rotateTo (body, home.random (360), 0);
        StartCoroutine (rotateCycle ());
        StartCoroutine (startEvent ());
        bombDuration = 1 + home.random (60);
    }

    /// フェードインして行動する
    IEnumerator  startEvent () {
        yield return new WaitForSeconds (home.random (1));
        // Until this delay ends, the Enemy tag is not set by this code.
        tag = "Enemy";
        foreach (GameObject child in new GameObject[]{body,wheels[0],wheels[1]}) {
            fadeSprite (child, 0, 1, 1, false, home.curve);
        }
    }
    
    // Update is called once per frame
    void Update () {
        // 爆弾生成
        if (!home.isMemory) {
            bombTime += Time.deltaTime;
            if (bombDuration < bombTime) {
                // The bomb is parented to a random wheel to take that wheel's position and a zero
                // local rotation. It is then moved under home, keeping its world position, so it
                // no longer follows the enemy.
                GameObject bomb = Instantiate(bombPrefab);
                bomb.transform.SetParent(wheels[Random.Range(0,2)].transform);
                bomb.transform.localPosition = Vector2.zero;
                bomb.transform.localScale = Vector2.one;
                rotateTo(bomb,0,0);
                bomb.transform.SetParent(home.transform);
                bombTime = 0;
                // The first drop waits 1 plus home.random(60), and later drops wait
                // home.random(120).
                bombDuration = home.random(120);
            }
        }

        // 速度変化
        speedCycle (0);
        speedCycle (1);
        move ();
    }

    // 速度緩急
    void  speedCycle ( int num ) {
        // This is skipped during braking, so move alone controls the speed until the axis is
        // reset.
        if (!isStop [num]) {
            curveTime [num] += Time.deltaTime;
            if (curveTime [num] < speedCycleTime [num]) {
                // 速度が逐次変わる
                speed [num] = maxSpeed [num] * curves [num].Evaluate (curveTime [num] / speedCycleTime [num]);
            } else {
                // カーブ、時間を破棄して新たに設定し直す
                curves [num] = home.curves [Random.Range (0, home.curves.Length)];
                curveTime [num] = 0;
                speedCycleTime [num] = 5 + home.random (10);
            }
        }
    }

    /// 移動
    void move () {
        Vector2 position = transform.localPosition;

        // 横方向：目的地に達していなければそのまま移動
        if ((position.x < destinationX) == isWidth) {
            position = new Vector2 (position.x + speed [0] * Time.deltaTime * (isWidth == true ? 1 : -1), position.y);
        } else {
            // たどり着いたら最後にゆっくり減速（2秒間
            stopTime [0] += Time.deltaTime;
            if (stopTime [0] < 2) {
                // The current speed is captured once when braking starts, and that value is the
                // starting point of the ease.
                if (stopSpeed [0] == 0) {
                    stopSpeed [0] = speed [0];
                    isStop [0] = true;
                }
                // Falls from stopSpeed to 0 along the curve. With stopSpeed 2 and a curve value of
                // 0.25, speed is 1.5.
                speed [0] = stopSpeed [0] - stopSpeed [0] * home.curve.Evaluate (stopTime [0] / 2);
                position = new Vector2 (position.x + speed [0] * Time.deltaTime * (isWidth == true ? 1 : -1), position.y);
            } else {
                // 停止して、再度目的地を変更して動かす
                destinationX = randomPositionX ();
                isWidth = position.x < destinationX;
                stopTime [0] = 0;
                isStop [0] = false;
                stopSpeed [0] = 0;
                curveTime [0] = 0;
                speed [0] = 0;
            }
        }

        // 縦方向の場合
        if ((position.y < destinationY) == isHeight) {
            position = new Vector2 (position.x, position.y + speed [1] * Time.deltaTime * (isHeight == true ? 1 : -1));
        } else {
            stopTime [1] += Time.deltaTime;
            if (stopTime [1] < 2) {
                if (stopSpeed [1] == 0) {
                    stopSpeed [1] = speed [1];
                    isStop [1] = true;
                }
                speed [1] = stopSpeed [1] - stopSpeed [1] * home.curve.Evaluate (stopTime [1] / 2);
                position = new Vector2 (position.x, position.y + speed [1] * Time.deltaTime * (isHeight == true ? 1 : -1));
            } else {
                // 停止して、再度目的地を変更して動かす
                destinationY = randomPositionY ();
                isHeight = position.y < destinationY;
                stopTime [1] = 0;
                isStop [1] = false;
                stopSpeed [1] = 0;
                curveTime [1] = 0;
                speed [1] = 0;
            }
        }

        // 移動させた後の新たなポジションを代入
        transform.localPosition = position;
    }

    // 機体回転
    IEnumerator rotateCycle () {
        WaitForSeconds wait = new WaitForSeconds (5);
        while (true) {
            // Each turn lasts 6 to 12 seconds and goes to a random angle between -360 and +360.
            // The wait adds up to 5 more seconds, so a turn ends before the next one begins.
            float duration = 6 + home.random (6);
            rotateBy (body, -360 + home.random (720), duration, false, home.curve);
            wait = new WaitForSeconds (duration + home.random (5));
            yield return wait;
        }
    }

    // ロックオン
    public void lockon () {
        StartCoroutine (lockonSetup ());
    }

    /// ロックオン
    IEnumerator  lockonSetup () {
        int plusMinus = home.random (10) < 5 ? 1 : -1;
        // 最初にロックオンした時のみ回転させる
        if (isLockof == false) {
            rotateTo (square, home.random (360), 0);
            rotateBy (square, 360, 5);
        }

        fadeSprite (square, 0, 1, 0);
        // The square quickly grows to 1.88 and then settles back to 1.56, giving a pop effect.
        yield return scaleTo (square, 1.88f, 1.88f, 0.1f, home.curve);
        scaleTo (square, 1.56f, 1.56f, 0.1f, home.curve);
    }

    // ロックオン解除
    public void lockof () {
        StartCoroutine (lockofSetup ());
    }

    // ロックオン解除
    IEnumerator  lockofSetup () {
        // ロックオン図の解除
        fadeSprite (square, 1, 0, 0.2f);
        isLockof = true;
        yield return new WaitForSeconds (0.2f);
        yield return 0;
        // The tag is restored only after the 0.2-second fade and one more frame.
        tag = "Enemy";
    }

    /// 敵生成時の初期ポジション決定
    float randomPositionX () {
        // If screenPositionX[level] is 5 and home.random(10) returns 3, x is 2.
        return home.screenPositionX [home.level] - home.random (home.screenPositionX [home.level] * 2);
    }

    /// 敵生成時の初期ポジション決定
    float randomPositionY () {
        return home.random (home.screenPositionY [home.level]);
    }

    /// 敵の破壊
    public void destroy () {
        // 爆破エフェクト
        for (int i = 3; 0 < i; i--) {
            GameObject destroySmoke = Instantiate(destroySmokes[Random.Range(0,destroySmokes.Length)]);
            destroySmoke.transform.SetParent(transform);
            float random = 1.5f + home.random (3);
            destroySmoke.transform.localScale = new Vector2 (random,random);
            destroySmoke.transform.localPosition = new Vector2 (-10 + home.random (20),-10 + home.random (20));
            rotateTo(destroySmoke,home.random(360),0);
            home.enemySmoke(destroySmoke);
            destroySmoke.transform.SetParent(enemySource);
        }
        // 経験値取得
        home.expAdd (true);
        home.enemyLength --;
        home.earthquake (0.05f, 0.1f);
        Destroy (gameObject);
    }
}
