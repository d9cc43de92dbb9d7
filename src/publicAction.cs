/*
 * Provides a base MonoBehaviour with coroutine tweens for alpha, sprite colour, audio volume,
 * local position, scale and z rotation, plus Android local-notification calls. Each public method
 * starts a coroutine on the calling component, and those returning Coroutine let callers yield
 * until it ends. Most tweens share one pattern: record Time.time, evaluate a curve at
 * elapsed/duration each frame, then write the exact end value after the loop. A duration of 0
 * skips straight to that end value.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class publicAction : MonoBehaviour {
    //アニメーションカーブの受け皿
    protected AnimationCurve normalAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);

    /// <summary>
    /// Covers this RectTransform with a new 1920x1080 Image child, placed last among its siblings
    /// so it draws on top. It starts at full alpha, then fades to 0 over duration and is destroyed,
    /// giving a flash.
    /// </summary>
    public void startWhite(float duration = 1) {
        RectTransform obj = new GameObject().AddComponent<RectTransform>();
        obj.gameObject.AddComponent<CanvasGroup>().alpha = 1;

        obj.SetParent(GetComponent<RectTransform>());
        obj.localScale = Vector2.one;
        obj.sizeDelta = new Vector2(1920f, 1080f);
        obj.localPosition = Vector2.zero;

        obj.gameObject.AddComponent<Image>();

        obj.SetAsLastSibling();
        fade(obj.gameObject, 1, 0, duration, true);
    }

    /// <summary>
    /// Builds the same 1920x1080 Image as startWhite but leaves it unparented and at the default
    /// CanvasGroup alpha, returning it for the caller to place.
    /// </summary>
    public RectTransform newImage() {
        RectTransform obj = new GameObject().AddComponent<RectTransform>();
        obj.gameObject.AddComponent<CanvasGroup>();

        obj.localScale = Vector2.one;
        obj.sizeDelta = new Vector2(1920f, 1080f);
        obj.localPosition = Vector2.zero;

        obj.gameObject.AddComponent<Image>();

        return obj;
    }

    public Coroutine fade(GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy = false, AnimationCurve curve = null) {
        return StartCoroutine(fadeSetup(obj, startAlpha, resultAlpha, duration, destroy, curve));
    }//fade end

    /// <summary>
    /// Tweens the CanvasGroup alpha and adds a CanvasGroup if the object has none. A startAlpha of
    /// -1 means start from the current alpha. Example: 1 to 0 over 2 s with the linear curve gives
    /// 0.5 at 1 s, then exactly 0 after the loop.
    /// </summary>
    IEnumerator fadeSetup(GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy, AnimationCurve curve) {
        AnimationCurve Curve = curve == null ? normalAnimationCurve : curve;

        if (obj.GetComponent<CanvasGroup>() == null) {
            obj.AddComponent<CanvasGroup>();
        }

        float fadeStartTime = Time.time;
        startAlpha = startAlpha == -1f ? obj.GetComponent<CanvasGroup>().alpha : startAlpha;
        float moveAlpha = resultAlpha - startAlpha;

        // Dividing elapsed time by a zero duration is avoided by skipping the loop entirely.
        if (duration != 0) {
            while (Time.time - fadeStartTime <= duration) {
                obj.GetComponent<CanvasGroup>().alpha = startAlpha + moveAlpha * (Curve.Evaluate((Time.time - fadeStartTime) / duration));
                yield return 0;
            }//while end
        }//if end
        obj.GetComponent<CanvasGroup>().alpha = resultAlpha;
        if (destroy) {
            Destroy(obj);
        }

    }//fadeSetup end
    public Coroutine fadeSprite(GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy = false, AnimationCurve curve = null) {
        return StartCoroutine(fadeSpriteSetup(obj, startAlpha, resultAlpha, duration, destroy, curve));
    }//fadeSprite end

    /// <summary>
    /// Same alpha tween, applied to a SpriteRenderer. It checks obj for null every frame and before
    /// the final write, so the object may be destroyed mid-fade. With destroy set, the renderer's
    /// GameObject is removed.
    /// </summary>
    IEnumerator fadeSpriteSetup(GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy, AnimationCurve curve) {
        AnimationCurve Curve = curve == null ? normalAnimationCurve : curve;

        SpriteRenderer spr = obj.GetComponent<SpriteRenderer>();

        float fadeStartTime = Time.time;
        startAlpha = startAlpha == -1f ? spr.color.a : startAlpha;
        float moveAlpha = resultAlpha - startAlpha;
        // The colour is read once, so any RGB change made elsewhere during the fade is overwritten
        // every frame.
        Color initColor = spr.color;
        if (duration != 0) {
            while (Time.time - fadeStartTime <= duration) {
                if (obj == null) {
                    break;

                } else {

                    initColor.a = startAlpha + moveAlpha * (Curve.Evaluate((Time.time - fadeStartTime) / duration));
                    spr.color = initColor;

                    yield return 0;
                }
            }//while end
        }//if end
        if (obj != null) {
            initColor.a = resultAlpha;
            spr.color = initColor;
            if (destroy) {
                Destroy(spr.gameObject);
            }
        }
    }//fadeSpriteSetup end

    /// <summary>
    /// r, g, b and a are on a 0-255 scale and are divided by 255, so 255 becomes 1.0 and 128 about
    /// 0.502.
    /// </summary>
    public void coloration(GameObject obj, int r, int g, int b, int a, float duration) {
        StartCoroutine(colorationSetup(obj, r, g, b, a, duration));
    }//coloration end
    /// <summary>
    /// All four channels move from the current colour using the default linear curve only. Example:
    /// red (1,0,0,1) toward (0,0,255,255) gives per-channel deltas (-1,0,1,0).
    /// </summary>
    IEnumerator colorationSetup(GameObject obj, int r, int g, int b, int a, float duration) {
        SpriteRenderer spr = obj.GetComponent<SpriteRenderer>();
        float colorationStartTime = Time.time;
        Color initColor = spr.color;
        float[] initArray = {initColor.r, initColor.g, initColor.b, initColor.a };
        float[] resultArray = { r / 255f,  g / 255f, b / 255f, a / 255f };

        float[] moveArray = new float[4];
        int count = 0;
        while (count < 4) {
            moveArray[count] = resultArray[count] - initArray[count];
            count++;
        }

        if (duration != 0) {
            while (Time.time - colorationStartTime <= duration) {
                if (obj == null) {
                    break;
                }
                count = 0;
                float[] arrayResult = new float[4];
                while (count < 4) {
                    arrayResult[count] = initArray[count] + moveArray[count] * normalAnimationCurve.Evaluate((Time.time - colorationStartTime) / duration);
                    count++;
                }
                spr.color = new Color(arrayResult[0], arrayResult[1], arrayResult[2], arrayResult[3]);

                yield return 0;
            }
        }
        if (obj != null) {
            spr.color = new Color(resultArray[0], resultArray[1], resultArray[2], resultArray[3]);
        }


    }//colorationSetup end

    /// <summary>
    /// This overload of fadeSetup, for an AudioSource, changes only the volume and ends at exactly
    /// resultVolume. It never plays, pauses or stops the source, which is why callers pause after
    /// yielding on it.
    /// </summary>
    public Coroutine fadeAudio(AudioSource aud, float startVolume, float resultVolume, float duration, AudioClip next = null) {
        return StartCoroutine(fadeSetup(aud, startVolume, resultVolume, duration, next));
    }//fadeAudio end

    IEnumerator fadeSetup(AudioSource aud, float startAlpha, float resultAlpha, float duration, AudioClip next) {
        float fadeStartTime = Time.time;
        float moveAlpha = resultAlpha - startAlpha;

        if (duration != 0) {
            while (Time.time - fadeStartTime <= duration) {
                aud.volume = startAlpha + moveAlpha * (normalAnimationCurve.Evaluate((Time.time - fadeStartTime) / duration));
                yield return 0;
            }
        }
        aud.volume = resultAlpha;
    }

    /// <summary>
    /// Fades from the current volume to 0 and stops the source. It then restores the starting
    /// volume (or leaves 0 when reVolume is false), and if nextClip is given, switches to it and
    /// plays it.
    /// </summary>
    public void bgmFade(AudioSource aud, float duration, AudioClip nextClip = null, bool reVolume = true) {
        StartCoroutine(bgmFadeSetup(aud, duration, nextClip, reVolume));
    }

    IEnumerator bgmFadeSetup(AudioSource aud, float duration, AudioClip nextClip, bool reVolume) {
        float startVolume = aud.volume;

        float fadeStartTime = Time.time;
        while (Time.time - fadeStartTime <= duration) {
            // Example: at a start volume of 0.8, halfway through the fade the volume is 0.8 - 0.8
            // * 0.5 = 0.4.
            aud.volume = startVolume - startVolume * normalAnimationCurve.Evaluate((Time.time - fadeStartTime) / duration);
            yield return 0;
        }

        aud.Stop();
        aud.volume = reVolume ? startVolume : 0;

        if (nextClip) {
            aud.clip = nextClip;
            aud.Play();
        }
    }

    public Coroutine moveTo(GameObject obj, float resultPositionX, float resultPositionY, float duration, bool destroy = false, AnimationCurve curve = null) {
        return StartCoroutine(moveToSetup(obj, resultPositionX, resultPositionY, duration, destroy, curve));
    }//moveTo end

    /// <summary>
    /// Moves in local space from wherever obj is when the coroutine starts. position is a Vector2,
    /// so assigning it sets local z to 0.
    /// </summary>
    IEnumerator moveToSetup(GameObject obj, float resultPositionX, float resultPositionY, float duration, bool destroy, AnimationCurve curve) {
        AnimationCurve Curve = curve == null ? normalAnimationCurve : curve;

        float moveToStartTime = Time.time;
        float initPositionX = obj.transform.localPosition.x;
        float initPositionY = obj.transform.localPosition.y;
        float movePositionX = resultPositionX - initPositionX;
        float movePositionY = resultPositionY - initPositionY;
        Vector2 position = obj.transform.localPosition;
        if (duration != 0) {
            while (Time.time - moveToStartTime <= duration) {
                position.x = initPositionX + movePositionX * Curve.Evaluate((Time.time - moveToStartTime) / duration);
                position.y = initPositionY + movePositionY * Curve.Evaluate((Time.time - moveToStartTime) / duration);
                obj.transform.localPosition = position;
                yield return 0;
            }//while end
        }//if end
        //タイマーに関わらず最終値に代入する
        position.x = resultPositionX;
        position.y = resultPositionY;
        obj.transform.localPosition = position;

        if (destroy) {
            Destroy(obj);
        }
    }//moveToSetup end
    public Coroutine moveBy(GameObject obj, float movePositionX, float movePositionY, float duration, AnimationCurve curve = null) {
        return StartCoroutine(moveBySetup(obj, movePositionX, movePositionY, duration, curve));
    }//moveBy

    /// <summary>
    /// The offset is added to the position read when this coroutine starts. Two overlapping calls
    /// on one object each write their own absolute positions, so they do not add together. A null
    /// obj does nothing.
    /// </summary>
    IEnumerator moveBySetup(GameObject obj, float movePositionX, float movePositionY, float duration, AnimationCurve curve) {
        if (obj) {
            AnimationCurve Curve = curve == null ? normalAnimationCurve : curve;

            float moveByStartTime = Time.time;
            float initPositionX = obj.transform.localPosition.x;
            float initPositionY = obj.transform.localPosition.y;
            Vector2 position = obj.transform.localPosition;
            if (duration != 0) {

                while (Time.time - moveByStartTime <= duration) {
                    position.x = initPositionX + movePositionX * Curve.Evaluate((Time.time - moveByStartTime) / duration);
                    position.y = initPositionY + movePositionY * Curve.Evaluate((Time.time - moveByStartTime) / duration);
                    obj.transform.localPosition = position;
                    yield return 0;
                }//while end
            }//if end

            // The move ends exactly at start plus offset, whatever the curve; for example, (2,3)
            // moved by (1,-1) ends at (3,2).
            position.x = initPositionX + movePositionX;
            position.y = initPositionY + movePositionY;
            obj.transform.localPosition = position;
        }
    }//moveBySetup

    public Coroutine scaleTo(GameObject obj, float resultScaleX, float resultScaleY, float duration, AnimationCurve curve = null) {
        return StartCoroutine(scaleToSetup(obj, resultScaleX, resultScaleY, duration, curve));
    }//scaleTo end

    /// <summary>
    /// The end scale always has z = 1. The null checks allow obj to be destroyed while the scale is
    /// changing.
    /// </summary>
    IEnumerator scaleToSetup(GameObject obj, float resultScaleX, float resultScaleY, float duration, AnimationCurve curve) {
        AnimationCurve Curve = curve == null ? normalAnimationCurve : curve;

        float scaleToStartTime = Time.time;
        Vector3 initScale = obj.transform.localScale;
        Vector3 resultScale = new Vector3(resultScaleX, resultScaleY, 1);
        Vector3 moveScale = resultScale - initScale;
        if (duration != 0) {
            while (Time.time - scaleToStartTime <= duration) {
                if (obj == null) {
                    break;
                }
                obj.transform.localScale = initScale + moveScale * Curve.Evaluate((Time.time - scaleToStartTime) / duration);
                yield return 0;
            }//while end
        }//if end
        if (obj != null) {
            obj.transform.localScale = resultScale;
        }
    }//scaleToSetup end

    public Coroutine rotateTo(GameObject obj, float resultRotate, float duration, AnimationCurve curve = null) {
        return StartCoroutine(rotateToSetup(obj, resultRotate, duration, curve));
    }//rotateTo end

    /// <summary>
    /// Turns along the shortest arc: from 350 to 10, DeltaAngle gives +20, so the angle passes
    /// through 360 instead of sweeping back 340 degrees. The loop then finishes by setting exactly
    /// resultRotate.
    /// </summary>
    IEnumerator rotateToSetup(GameObject obj, float resultRotate, float duration, AnimationCurve curve) {
        AnimationCurve Curve = curve == null ? normalAnimationCurve : curve;

        float rotateToStartTime = Time.time;
        float initRotate = obj.transform.localEulerAngles.z;
        float moveRotate = Mathf.DeltaAngle(initRotate, resultRotate);

        if (duration != 0) {
            while (Time.time - rotateToStartTime <= duration) {
                float rotate = initRotate + moveRotate * Curve.Evaluate((Time.time - rotateToStartTime) / duration);
                obj.transform.localRotation = Quaternion.Euler(0, 0, rotate);
                yield return 0;
            }//while end
        }//if end
        obj.transform.localRotation = Quaternion.Euler(0, 0, resultRotate);

    }//rotateToSetup end

    public Coroutine rotateBy(GameObject obj, float moveRotate, float duration, bool loop = false, AnimationCurve curve = null) {
        return StartCoroutine(rotateBySetup(obj, moveRotate, duration, loop, curve));
    }//rotateBy end

    /// <summary>
    /// The full moveRotate is applied without wrapping, so a value of 360 makes one whole turn.
    /// </summary>
    IEnumerator rotateBySetup(GameObject obj, float moveRotate, float duration, bool loop, AnimationCurve curve) {
        if (obj) {
            AnimationCurve Curve = curve == null ? normalAnimationCurve : curve;

            float rotateByStartTime = Time.time;
            float initRotate = obj.transform.localEulerAngles.z;
            if (duration != 0) {
                while (Time.time - rotateByStartTime <= duration) {
                    float rotate = initRotate + moveRotate * Curve.Evaluate((Time.time - rotateByStartTime) / duration);
                    obj.transform.localRotation = Quaternion.Euler(0, 0, rotate);
                    yield return 0;
                }//while end
            }//if end
            float resultRotate = initRotate + moveRotate;
            obj.transform.localRotation = Quaternion.Euler(0, 0, resultRotate);
            // With loop, a fresh rotateBy starts from the new angle after each pass. It keeps
            // spinning until obj is destroyed or this component's coroutines stop.
            if (loop) {
                rotateBy(obj, moveRotate, duration, loop);
            }
        }//if end
    }//rotateBySetup end

    /// <summary>
    /// Creates the Java class by name through Unity's Android bridge and calls sendNotification
    /// with the text, time and id. It then disposes the proxy to release its Java reference.
    /// </summary>
    public void push(string text, int unixtime, int unique_id) {
        AndroidJavaObject obj = new AndroidJavaObject("com.example.localNotification");
        if (obj != null) {
            obj.Call("sendNotification", text, unixtime, unique_id);
            obj.Dispose();
        }
    }//push end

    /// <summary>
    /// Cancels by one fixed id, so it only affects a notification that push scheduled with that
    /// same unique_id.
    /// </summary>
    public void cancelPush() {
        AndroidJavaObject obj = new AndroidJavaObject("com.example.localNotification");
        obj.Call("cancelNotification", 12071207);
        obj.Dispose();
    }//cancelPush end
}//class end
