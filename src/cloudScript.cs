/*
 * Spawns a decorative cloud at x = 7 in cloudSource's local space with a random sprite, then
 * drifts it left each frame and destroys it once x passes -7. A single value from home.random(1)
 * sets height, scale, speed and final opacity together, so all four rise or fall as a group.
 */
using UnityEngine;

public class cloudScript : MonoBehaviour {
    homeScript home;
    Vector2 position;
    public float speed = 1;
    public float defaultSpeed = 1;
    float limitPosition = -7;

    // Use this for initialization
    void Start  () {
        home = GameObject.FindWithTag ("Home").GetComponent<homeScript> ();

        // 雲の画像を選んでいる
        GetComponent<SpriteRenderer>().sprite = home.cloudSprites[Random.Range(0,home.cloudSprites.Length)];
        // cloudSourceに格納する
        transform.SetParent (home.cloudSource.transform);
        // With random 0.5 the cloud starts at y -1.765, with scale 0.155 and speed 0.225, and
        // fades to an alpha of 145/255.
        float random = home.random (1);
        // 画面内からランダムで表示させる
        transform.localPosition = new Vector2 (7, -4.27f + 5.01f * random);
        // 表示サイズもランダム
        float scale = 0.04f + 0.23f * random;
        transform.localScale = new Vector2 (scale,scale);
        // スピードもランダムで
        speed = 0.05f + 0.35f * random;
        defaultSpeed = speed;
        // 徐々に透明度を上げている
        home.fadeSprite (gameObject, 0, (90 + 110 * random) / 255, 0);
    }
    
    // Update is called once per frame
    void Update () {
        position = new Vector2 (transform.localPosition.x - speed * Time.deltaTime, transform.localPosition.y);
        transform.localPosition = position;

        // 横に移動している画像が画面外に消えそうになったら削除する
        if (transform.localPosition.x < limitPosition) {
            Destroy (gameObject);
        }
    }
}
