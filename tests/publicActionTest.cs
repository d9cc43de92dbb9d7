/*
 * Runs each publicAction tween on a fresh component and checks its midpoint and its end. The
 * tweens cover fades of canvas groups, sprites, a white cover and audio, along with moves, scales,
 * rotations, colours and a music swap. The notification calls are checked as text written to the
 * console.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// エンジンの代わりの状態は共有なので、テストは一つずつ走らせる
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class publicActionTest {
    publicAction act;

    public publicActionTest() {
        // Reset comes before the component is made, so no state from an earlier test carries into
        // this one.
        Engine.Reset();
        act = new GameObject().AddComponent<publicAction>();
    }

    static GameObject sprite(Color color) {
        GameObject obj = new GameObject();
        obj.AddComponent<SpriteRenderer>().color = color;
        return obj;
    }

    [Fact]
    public void fadesCanvasGroupAndSpriteAndCoverThenDestroy() {
        GameObject panel = new GameObject();
        act.fade(panel, 1, 0, 1);
        GameObject red = sprite(new Color(1, 0, 0, 0.8f));
        // A start of -1 takes the sprite's current alpha here: 0.8 at 0.25 of 0.5 s gives 0.4
        // while red stays 1, and the final true removes the object at the end.
        act.fadeSprite(red, -1, 0, 0.5f, true);
        act.gameObject.AddComponent<RectTransform>();
        // startWhite adds a child holding an Image and a CanvasGroup; its alpha is 0.5 halfway
        // through, and the child is removed at the end.
        act.startWhite(0.5f);
        Transform cover = act.transform.FindChild("New Game Object");
        Assert.NotNull(cover.GetComponent<UnityEngine.UI.Image>());

        Engine.Run(0.25f);
        // The last argument is the decimal precision of the comparison.
        Assert.Equal(0.75f, panel.GetComponent<CanvasGroup>().alpha, 1);
        Assert.Equal(0.4f, red.GetComponent<SpriteRenderer>().color.a, 1);
        Assert.Equal(1f, red.GetComponent<SpriteRenderer>().color.r);
        Assert.Equal(0.5f, cover.GetComponent<CanvasGroup>().alpha, 1);

        Engine.Run(1);
        Assert.Equal(0f, panel.GetComponent<CanvasGroup>().alpha);
        Assert.True(panel);
        Assert.False(red);
        Assert.Null(act.transform.FindChild("New Game Object"));
    }

    [Fact]
    public void movesScalesAndRotatesTheShortWay() {
        GameObject obj = new GameObject();
        // From 350 to 10 the turn goes +20 through 360, so halfway it reads 0 rather than 180.
        obj.transform.localRotation = Quaternion.Euler(0, 0, 350);
        act.moveTo(obj, 2, 3, 1);
        act.scaleTo(obj, 2, 2, 1);
        act.rotateTo(obj, 10, 1);
        Engine.Run(0.5f);
        Assert.Equal(1f, obj.transform.localPosition.x, 1);
        Assert.Equal(1.5f, obj.transform.localScale.x, 1);
        Assert.Equal(0f, Mathf.DeltaAngle(0, obj.transform.localEulerAngles.z), 0);

        Engine.Run(0.6f);
        // moveBy adds (1, -1) to the reached (2, 3), ending at (3, 2).
        act.moveBy(obj, 1, -1, 0.5f);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(3, 2, 0), obj.transform.localPosition);
        Assert.Equal(new Vector3(2, 2, 1), obj.transform.localScale);
        Assert.Equal(10f, obj.transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void colorsToTheGivenChannels() {
        GameObject obj = sprite(Color.white);
        // Channels are on a 0 to 255 scale; green goes from 1 to 128/255, which is about 0.75
        // halfway.
        act.coloration(obj, 255, 128, 0, 255, 0.5f);
        Engine.Run(0.25f);
        Assert.Equal(0.75f, obj.GetComponent<SpriteRenderer>().color.g, 1);
        Engine.Run(0.5f);
        Assert.Equal(new Color(1, 128 / 255f, 0, 1), obj.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void fadesAudioAndSwapsTheMusic() {
        AudioSource audio = new GameObject().AddComponent<AudioSource>();
        AudioSource bgm = new GameObject().AddComponent<AudioSource>();
        bgm.clip = AudioClip.Create("first", 44100, 1, 44100, false);
        AudioClip next = AudioClip.Create("next", 44100, 1, 44100, false);
        bgm.volume = 0.8f;
        bgm.Play();
        act.fadeAudio(audio, 1, 0, 0.5f);
        // bgmFade lowers 0.8 to 0.4 by halfway, then swaps in next, plays it and brings the volume
        // back to 0.8.
        act.bgmFade(bgm, 0.5f, next);
        Engine.Run(0.25f);
        Assert.Equal(0.5f, audio.volume, 1);
        Assert.Equal(0.4f, bgm.volume, 1);

        Engine.Run(0.5f);
        Assert.Equal(0f, audio.volume);
        Assert.Equal(next, bgm.clip);
        Assert.True(bgm.isPlaying);
        Assert.Equal(0.8f, bgm.volume);
    }

    [Fact]
    public void pushesAndCancelsThroughAndroid() {
        // Console output is captured for the two calls and restored before the assertions read it.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        act.push("come back", 1800000000, 12071207);
        act.cancelPush();
        Console.SetOut(console);
        Assert.Contains("com.example.localNotification.sendNotification(come back, 1800000000, 12071207)", output.ToString());
        Assert.Contains("com.example.localNotification.cancelNotification(12071207)", output.ToString());
    }
}
