/*
 * Implements a homing missile that flies along its own z rotation and accelerates each frame,
 * while a coroutine turns it toward the target and another leaves smoke puffs. Within 2.5 units of
 * the target it explodes and calls destroy on the target's enemyScript. It also explodes,
 * releasing the lock, if the distance stops shrinking for over a second, if it touches an
 * enemy-tagged collider, or after six seconds. Exploding clears run, which stops Update and both
 * loops and is the flag launcherScript waits on.
 */
using UnityEngine;
using System.Collections;

public class missileScript : publicAction {
    [System.NonSerialized]
    public float homingTime = 1;//この時間が過ぎると、追尾し始める
    public Sprite smoke;
    public GameObject smokeObject;

    public GameObject target;//目的地
    float speed = 1f;//移動速度
    float maxSpeed = 15.5f;//最大値
    float addSpeed = 0.2f;//時間で加算する移動速度
    bool once = true;//スタートコルーチンを一度だけ
    bool smokeUpdate = true;
    float leaveTime;//着弾まで∞ループをしないように
    /// <summary>
    /// These two fields delay the moving-away check until the first second of flight has passed,
    /// which gives the missile time to turn before its distance is judged.
    /// </summary>
    float leaveCheckSetupTime;
    bool leaveCheckBool;
    float nearDis = 10000;
    //スモークのエフェクト
    public ParticleSystem smokeParticle;

    [System.NonSerialized]
    public bool run = true;
    homeScript home;

	// Use this for initialization
	void Start () {
        //初期化
        home = GameObject.FindWithTag("Home").GetComponent<homeScript>();
        //出現位置
        transform.SetParent(home.transform);
        //サイズ
        transform.localScale = new Vector2(-0.3f, 0.3f);
        StartCoroutine(homing(homingTime));
        StartCoroutine(smokeLine());
        StartCoroutine(suicide());

	}//start end

	
	// Update is called once per frame
	void Update () {
        if (run == false) {
            return;
        }

        if (target == null) {
            return;
        }
        float dis = Vector2.Distance(transform.localPosition, target.transform.localPosition);
        // This counts as a hit. explosion clears run before its first yield, and StartCoroutine
        // runs it at once, so from the next frame Update returns early.
        if (dis < 2.5f) {
            //hitの際に爆発 自分を破壊
            StartCoroutine(explosion());
            target.GetComponent<enemyScript>().destroy();
        }
        else {

            if (leaveCheckBool == false) {
                leaveCheckSetupTime += Time.deltaTime;
                if (1f < leaveCheckSetupTime) {
                    leaveCheckBool = true;
                }
            }
            else {
                //離れっていたら破壊
                if (dis < nearDis) {
                    nearDis = dis;
                    leaveTime = 0;
                }
                else {
                    leaveTime += Time.deltaTime;
                    if (1f < leaveTime) {
                        if (target != null) {
                            target.GetComponent<enemyScript>().lockof();
                        }
                        StartCoroutine(explosion());
                        return;
                    }
                }
            }

            //進行スピード
            speed += addSpeed + Time.deltaTime;
            if (maxSpeed < speed) speed = maxSpeed;

            //移動方向 コサインで横の距離を求めサインで高さを求める
            float moveX = speed * Mathf.Cos(transform.localEulerAngles.z * Mathf.Deg2Rad);
            float moveY = speed * Mathf.Sin(transform.localEulerAngles.z * Mathf.Deg2Rad);
            //移動
            transform.localPosition = new Vector2(transform.localPosition.x + moveX * Time.deltaTime, transform.localPosition.y + moveY * Time.deltaTime);
        }
    }//update end

    /// <summary>
    /// Turns toward the target at curveValue degrees per second. The rate starts at 110 plus
    /// home.random(20f) and grows by 60 each second, so the longer the flight, the tighter the
    /// turns.
    /// </summary>
    IEnumerator homing(float homingTime) {
        //スティック状態での時間
        float straightTime = 0;
        float curveValue = 110 + home.random(20f);
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        while (run == true) {
            //旋回値が蓄積してコントロール不能になるため　回転スピードを少しずつあげていく
            curveValue += 60 * Time.deltaTime;
            //オブジェクトが消えた時に回避
            if (target == null) {
                while (true) {
                    yield return 0;
                }
            }
            //ターゲットへの角度を測る　target.positionから自信のpositionをひいて、rt2d使用して角度を求める
            float rad = Mathf.Atan2(target.transform.position.y - transform.position.y, target.transform.position.x - transform.position.x);
            //ラジアンから変換
            float angle = rad * 180 / Mathf.PI;
            //現在自分の角度を取得
            float now = gameObject.transform.eulerAngles.z;
            //角度同士の差を取って、ターゲットが右側、左側いるかを判定する Mathf.DeltaAngle同士の角度の正負から割り出し回転方向を決定する
            float deltaAngle = Mathf.DeltaAngle(now, angle);
            //現在の角度取得
            float next = gameObject.transform.eulerAngles.z;
            // A gap of 2 degrees or less counts as aligned. For example, now = 350 and angle = 10
            // gives a DeltaAngle of +20, so z increases.
            if (2 < Mathf.Abs(deltaAngle)) {
                if (0 < deltaAngle) {
                    next += curveValue * Time.deltaTime;
                }
                else {
                    next -= curveValue * Time.deltaTime;
                }

                //回転させる
                gameObject.transform.rotation = Quaternion.Euler(0, 0, next);

                //角度を合わせるときにはスティック状態を解除、スティック状態の時間をリセットする
                straightTime = 0;
            }
            //角度があっている場合はスティック状態判定
            else {
                //0.1秒より長く直線だったら角度を少しずらす
                if (0.1f < straightTime) {
                    float randomAngle = gameObject.transform.eulerAngles.z - 10 + home.random(20f);
                    rotateTo(gameObject, randomAngle, 0.3f);
                    straightTime = 0;
                    yield return wait;
                }

                straightTime += Time.deltaTime;

            }
            yield return 0;
        }//while end


    }


    /// <summary>
    /// Touching an enemy-tagged collider explodes a running missile and releases its lock; enemy
    /// destroy is only called from the distance check in Update.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        Debug.Log("trigger!");
        if (run == true && (col.tag == "LockonEnemy" || col.tag == "Enemy")) {
            if (target != null) {
                target.GetComponent<enemyScript>().lockof();
            }
            StartCoroutine(explosion());
        }
    }

    IEnumerator smokeLine() {
        WaitForSeconds wait = new WaitForSeconds(0.05f);
        while (run == true) {
            smokeCreate();
            yield return wait;
        }
    }//smokeLine end

    /// <summary>
    /// The puff is placed at local (4.55, 0) in the missile's frame, so it lines up with the
    /// current heading. It is then reparented to home so it stays put, and it fades out over 0.3 s
    /// before being destroyed.
    /// </summary>
    void smokeCreate() {
        GameObject smoke = Instantiate(smokeObject);
        smoke.transform.SetParent(transform);
        smoke.transform.localPosition = new Vector2(4.55f, 0f);
        smoke.transform.localRotation = Quaternion.Euler(0, 0, 0);
        float smokeScale = 0.1f + 0.2f * Random.Range(0, 1001) / 1000f;
        smokeScale = 0.4f;
        smoke.transform.localScale = new Vector2(smokeScale, smokeScale);
        smoke.transform.parent = home.transform;
        fadeSprite(smoke, 1, 0, 0.3f, true);
    }

    /// <summary>
    /// After a short random delay, the sprite swaps to the smoke image and fades out over 0.5 s,
    /// and then the missile GameObject itself is destroyed.
    /// </summary>
    IEnumerator explosion() {
        smokeParticle.Stop();
        run = false;
        yield return new WaitForSeconds(home.random(0.05f));
        GetComponent<SpriteRenderer>().sprite = smoke;
        fadeSprite(gameObject, 1f, 0f, .5f, true);
    }

    IEnumerator suicide() {
        float time = 0f;
        while (time < 6f) {
            time += Time.deltaTime;
            yield return 0;
        }
        if (target != null) {
            target.GetComponent<enemyScript>().lockof();
        }
        StartCoroutine(explosion());
    }

}//class end
