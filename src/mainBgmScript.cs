using UnityEngine;
using System.Collections;

/// <summary>
/// A track only runs once home.level reaches this track's level. Level 0 plays without the shared
/// limit; other tracks start only while home.mainBgmLength is below 6.
/// </summary>
public class mainBgmScript : MonoBehaviour {
    AudioSource audio;
    homeScript home;

    public float randomTime;
    //再生数を抑えるために使うかの判定
    public float level;
    float nextDuration; //次再生するまでの時間
    float volume;//もともとの音量の大きさ
    float mainTime;//この時間で次再生するかどうかを判断する

    //アプリ起動時の再生とクリアからゲームに戻るときで違う
    bool isMemory;
    bool isPlay;
  

    void Start () {
        //初期化
        audio = GetComponent<AudioSource>();
        home = GameObject.FindWithTag("Home").GetComponent<homeScript>();
        //最初の再生時間をセット
        nextDuration = home.random(randomTime);
        volume = audio.volume;
    }
	
	// Update is called once per frame
	void Update () {
        if (level <= home.level) {
            if (audio.isPlaying == true) {
                if (home.isMemory == true) {

                    // The isMemory flag makes the fade-out start once per memory phase instead of
                    // every frame.
                    if (isMemory == false) {
                        isMemory = true;
                        //フェードアウトで消し(コルーチン)
                        StartCoroutine(pauseAudio());
                    }
                }
            }
            else if (home.isMemory == false) {
                // isPlay records that this track added itself to the shared count. When it ends,
                // not paused for a memory, the count is decremented once and the flag is cleared.
                if(isPlay == true && !isMemory) {
                    //ここであてかう
                    home.mainBgmLength--;
                    isPlay = false;
                }
                // A track paused by the fade-out is not playing, so it lands here and resumes
                // before the timer is consulted again.
                if (isMemory) {

                        isMemory = false;
                        //音声の再開(コルーチン)
                        StartCoroutine(unPauseAudio());
                }
                else {
                    //ここで判定してBGMを流す
                    if (nextDuration <= mainTime) {
                    //タイマーのリセット
                        mainTime = 0;
                    //再生時間の設定
                        nextDuration = home.random(randomTime);
                        //最初の再生は数を無視して再生する
                        if (level == 0) {
                            audio.Play();
                        }
                        //カウントが6未満なら、許可する
                        else if (home.mainBgmLength < 6) {
                            audio.Play();
                            home.mainBgmLength++;
                            isPlay = true;
                        }
                    }//if can play bgm end
                    else {
                    //ここでタイム更新
                        mainTime += Time.deltaTime;
                    }
                }//else end
            }//else if end
            
        }//if end

    }//update end

    /// <summary>
    /// Fades to silence over 0.3 s, then pauses so the playback position is kept for unPauseAudio.
    /// </summary>
    IEnumerator pauseAudio() {
        yield return home.fadeAudio(audio, volume, 0f, 0.3f);
        audio.Pause();
    }

    /// <summary>
    /// Unpauses first so the ramp from 0 back to the original volume is heard.
    /// </summary>
    IEnumerator unPauseAudio() {
        audio.UnPause();
        yield return home.fadeAudio(audio, 0f, volume, 0.3f);
        audio.volume = volume;
    }
}
