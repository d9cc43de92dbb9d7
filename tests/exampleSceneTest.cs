/*
 * Plays an example scene as a player would and checks clouds, enemies and bombs, lock-on and
 * missiles, auto-fire, the memory scenario, music and rewards. xUnit builds a new instance per
 * test, so each test gets its own exampleScene. Engine.Step moves one frame and Engine.Run a
 * longer span. Touches go in as scene.command strings such as "down x y", "up x y" and "next", or
 * through Input.Move.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// 例のシーンを通して、プレイヤーがするようにゲームの仕事を確かめる
public class exampleSceneTest {
    exampleScene scene = new exampleScene();

    homeScript home { get { return scene.home; } }

    /// <summary>
    /// Counts the objects that carry a tag right now: LockonEnemy for locked enemies, SleepLauncher
    /// for launchers that have fired.
    /// </summary>
    int count(string tag) {
        return GameObject.FindGameObjectsWithTag(tag).Length;
    }

    // 敵のいないところで押して、敵の上をなぞる
    void drag(List<GameObject> enemies) {
        // The press is never released here, so callers send "up" themselves to fire; two frames
        // pass with the pointer over each enemy in turn.
        scene.command("down 100 540");
        foreach (GameObject enemy in enemies) {
            Input.Move(scene.screenPosition(enemy));
            Engine.Step(1 / 60f);
            Engine.Step(1 / 60f);
        }
    }

    void readMemoryToTheEnd() {
        // The cap of twenty commands keeps a memory that never closes from hanging the test.
        for (int i = 0; i < 20 && home.isMemory; i++) scene.command("next");
    }

    [Fact]
    public void cloudsAppearDriftLeftAndGoPastTheEdge() {
        Engine.Run(7);
        Assert.Equal(3, scene.children(home.cloudSource).Count);
        GameObject cloud = scene.children(home.cloudSource)[0];
        float lastX = 7;
        // Follows the first of three clouds for up to 300 s and stops once the destroyed object
        // tests false; every frame must move it further left.
        for (int i = 0; i < 300 * 60 && cloud; i++) {
            Assert.True(cloud.transform.localPosition.x < lastX);
            lastX = cloud.transform.localPosition.x;
            Engine.Step(1 / 60f);
        }
        Assert.False(cloud);
        // The last x seen is just inside -7, so the cloud is removed as it reaches the left edge.
        Assert.InRange(lastX, -7f, -6.99f);
    }

    [Fact]
    public void enemiesAppearInTheLevelsAreaAndDropBombsUnderHome() {
        // The second enemy arrives between 4.9 and 5.1 s; over the next nine seconds every enemy
        // stays within x -6.5 to 6.5 and y -1.5 to 4.5.
        Engine.Run(4.9f);
        Assert.Equal(1, home.enemyLength);
        Engine.Run(0.2f);
        Assert.Equal(2, home.enemyLength);
        for (int i = 0; i < 9 * 60; i++) {
            Engine.Step(1 / 60f);
            foreach (GameObject enemy in scene.children(scene.enemySource)) {
                if (enemy.GetComponent<enemyScript>() == null) continue;
                // 目的地に着いてから減速する分（最高速度×1秒）だけはみ出す
                Assert.InRange(enemy.transform.localPosition.x, -4.5f - 2, 4.5f + 2);
                Assert.InRange(enemy.transform.localPosition.y, -1.5f, 3 + 1.5f);
            }
        }
        Assert.Equal(3, home.enemyLength);
        Assert.Equal(3, scene.children(scene.enemySource).FindAll(e => e.GetComponent<enemyScript>() != null).Count);

        Engine.Run(50);
        Assert.NotEmpty(scene.children(home.gameObject).FindAll(o => o.name == "bomb"));
    }

    [Fact]
    public void enemySlowsFromItsArrivalSpeedToAStopInTwoSeconds() {
        Engine.Run(1);
        enemyScript enemy = scene.children(scene.enemySource)[0].GetComponent<enemyScript>();
        // Element 0 of the private speed and isStop arrays is read after each step, so the test
        // depends on the enemy writing into these arrays rather than replacing them.
        float[] speed = (float[])typeof(enemyScript).GetField("speed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy);
        bool[] isStop = (bool[])typeof(enemyScript).GetField("isStop", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy);
        float arrival = 0;
        // A stop reached from under 0.3 is overwritten by the next one, for up to 120 s of frames.
        for (int i = 0; i < 120 * 60 && arrival < 0.3f; i++) {
            // 自動発射で撃たれないように時々タッチする
            if (i % 600 == 0) {
                scene.command("down 100 540");
                scene.command("up 100 540");
            }
            bool wasStopping = isStop[0];
            float last = speed[0];
            Engine.Step(1 / 60f);
            if (!wasStopping && isStop[0]) arrival = last;
        }
        // The first stopping frame may already shed up to 5 percent; 118 more non-rising frames
        // bring the speed to 0.01 or less, about two seconds in all.
        Assert.InRange(speed[0], arrival * 0.95f, arrival);
        for (int i = 0; i < 118; i++) {
            float last = speed[0];
            Engine.Step(1 / 60f);
            Assert.True(speed[0] <= last);
        }
        Assert.InRange(speed[0], 0, 0.01f);
    }

    [Fact]
    public void dragLocksReleaseFiresAndTheHitGivesExp() {
        Engine.Run(1.5f);
        GameObject enemy = scene.children(scene.enemySource, "Enemy")[0];
        drag(new List<GameObject> { enemy });
        Assert.Equal("LockonEnemy", enemy.tag);
        Assert.Equal("2", home.launcherValue.text);

        // After release the launcher sleeps for longer than 0.1 s; within 7 s the hit removes the
        // enemy, gives one exp and puts the counter back at 3.
        scene.command("up 100 540");
        Assert.Equal(1, count("SleepLauncher"));
        Engine.Run(0.1f);
        Assert.Equal(1, count("SleepLauncher"));
        Engine.Run(7);
        Assert.False(enemy);
        Assert.Equal(1, home.exp);
        Assert.Equal("3", home.launcherValue.text);
        Assert.Equal(0, count("SleepLauncher"));

        // 上限より多くの敵をなぞってもlockonLength分しかロックしない
        Engine.Run(5);
        // Restarts the no-touch clock: the last touch was about twelve seconds ago, and the 12 s
        // wait would otherwise let a missile fire by itself.
        scene.command("down 100 540");
        scene.command("up 100 540");
        Engine.Run(12);
        List<GameObject> enemies = scene.children(scene.enemySource, "Enemy");
        Assert.True(3 < enemies.Count);
        drag(enemies);
        Assert.Equal(3, count("LockonEnemy"));
        Assert.Equal("0", home.launcherValue.text);
    }

    [Fact]
    public void missileLeavesSmokeBehindKeepsToItsTopSpeedAndGivesUpAfterSixSeconds() {
        Engine.Run(1.5f);
        GameObject enemy = scene.children(scene.enemySource, "Enemy")[0];
        drag(new List<GameObject> { enemy });
        scene.command("up 100 540");
        GameObject missile = scene.children(home.gameObject).Find(o => o.GetComponent<missileScript>() != null);
        GameObject smoke = null;
        // 追いつけない敵：ミサイルの前を、近づかれながら逃げ続ける
        for (int i = 0; i < 6.1f * 60 && missile.GetComponent<missileScript>().run; i++) {
            Vector3 heading = new Vector3(Mathf.Cos(missile.transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(missile.transform.eulerAngles.z * Mathf.Deg2Rad), 0);
            // The gap is 12 units at launch and still 3 at six seconds, so the missile closes in
            // but never catches its target.
            enemy.transform.position = missile.transform.position + heading * (12 - 1.5f * i / 60);
            Vector3 before = missile.transform.position;
            Engine.Step(1 / 60f);
            // 最大速度15.5を超えない
            Assert.True(Vector2.Distance(before, missile.transform.position) < 15.51f / 60);
            // At frame 12 the smoke's offset has a negative dot product with the heading, so it
            // lies behind the missile; by frame 42 it is gone.
            if (i == 12) {
                smoke = scene.children(home.gameObject).Find(o => o.name == "smoke");
                Vector3 behind = smoke.transform.position - missile.transform.position;
                Assert.True(behind.x * heading.x + behind.y * heading.y < 0);
                Assert.True(smoke.GetComponent<SpriteRenderer>().color.a < 1);
            }
            if (i == 42) Assert.False(smoke);
        }
        // Within the 6.1 s allowed, the missile stops; 0.3 s later its target is unlocked again.
        Assert.False(missile.GetComponent<missileScript>().run);
        Engine.Run(0.3f);
        Assert.Equal("Enemy", enemy.tag);
        Assert.Equal(0, count("SleepLauncher"));
    }

    [Fact]
    public void missileThatTouchesAnotherEnemyExplodesAndFreesItsTarget() {
        Engine.Run(6);
        List<GameObject> enemies = scene.children(scene.enemySource, "Enemy");
        drag(new List<GameObject> { enemies[0] });
        scene.command("up 100 540");
        GameObject missile = scene.children(home.gameObject).Find(o => o.GetComponent<missileScript>() != null);
        // Placing the second enemy on the missile stops it within one frame; the first enemy is
        // unlocked and the second survives.
        enemies[1].transform.position = missile.transform.position;
        Engine.Step(1 / 60f);
        Assert.False(missile.GetComponent<missileScript>().run);
        Engine.Run(0.3f);
        Assert.Equal("Enemy", enemies[0].tag);
        Assert.True(enemies[1]);
    }

    [Fact]
    public void missileFiresByItselfAfterFifteenSecondsWithoutTouch() {
        Engine.Run(14.9f);
        Assert.Equal(0, count("SleepLauncher"));
        Engine.Run(0.3f);
        Assert.Equal(1, count("SleepLauncher"));
        Assert.Equal(1, count("LockonEnemy"));
    }

    [Fact]
    public void tapOnTheNeckOpensTheLevelsMemoryUntilItsLastPage() {
        Engine.Run(1);
        scene.command("down 960 400");
        scene.command("up 960 400");
        Assert.False(home.isMemory);
        // Of the two taps, only the one at y 190 opens the memory.
        scene.command("down 960 190");
        scene.command("up 960 190");
        Assert.True(home.isMemory);
        Assert.Equal(Vector3.one, home.scenario.transform.localScale);

        Engine.Run(0.3f);
        Assert.StartsWith("I was", home.scenario.MainText.text);
        Assert.NotEqual("I was built to watch the sky.", home.scenario.MainText.text);
        // The first "next" completes the partly shown line instead of turning the page.
        scene.command("next");
        Assert.Equal("I was built to watch the sky.", home.scenario.MainText.text);
        scene.command("next");
        Engine.Run(4);
        Assert.Equal("On the first morning a girl waved at me from the hill.", home.scenario.MainText.text);
        scene.command("next");
        Engine.Run(4);
        scene.command("next");
        Engine.Run(4);
        Assert.Equal("I have counted sheep ever since.", home.scenario.MainText.text);
        Assert.True(home.isMemory);

        // One more "next" after the last page closes the memory, empties the text and sets the
        // scenario's x scale to 0.
        scene.command("next");
        Assert.False(home.isMemory);
        Assert.Equal(string.Empty, home.scenario.MainText.text);
        Assert.Equal(0f, home.scenario.transform.localScale.x);
    }

    [Fact]
    public void battleMusicAboveTheLevelStaysSilentAndPausesForAMemory() {
        AudioSource first = scene.battleMusic[0].GetComponent<AudioSource>();
        // Tracks 1 to 9 must stay silent on every frame until track 0 starts, which must happen
        // within 20 s.
        for (int i = 0; i < 20 * 60 && !first.isPlaying; i++) {
            Engine.Step(1 / 60f);
            for (int track = 1; track < 10; track++) Assert.False(scene.battleMusic[track].GetComponent<AudioSource>().isPlaying);
        }
        Assert.True(first.isPlaying);

        home.memoryTransition(true);
        Engine.Run(0.5f);
        // Half a second into the memory, track 0 is stopped at volume 0; after the memory ends, it
        // is back at volume 1.
        Assert.False(first.isPlaying);
        Assert.Equal(0f, first.volume);
        readMemoryToTheEnd();
        Engine.Run(0.5f);
        Assert.True(first.isPlaying);
        Assert.Equal(1f, first.volume);
    }

    [Fact]
    public void battleMusicCountsItsCountedTracksAndPlaysSixAtMost() {
        for (int i = 0; i < 15; i++) home.expAdd(true);
        int most = 0;
        float memoryTime = 0;
        for (int i = 0; i < 120 * 60; i++) {
            // 曲の終わりは次のUpdateで数から引かれるので、時間の進まないフレームを挟んで比べる
            Engine.Step(1 / 60f);
            Engine.Step(0);
            int counted = System.Array.FindAll(scene.battleMusic, t => 0 < t.level && t.GetComponent<AudioSource>().isPlaying).Length;
            // The memory opens only once, at the first frame after 30 s with a counted track
            // playing, and is read to the end a second later.
            if (memoryTime == 0 && 30 < Time.time && 0 < counted) {
                memoryTime = Time.time;
                home.memoryTransition(true);
            } else if (home.isMemory && memoryTime + 1 < Time.time) {
                readMemoryToTheEnd();
            } else if (!home.isMemory) {
                // Only frames outside a memory are compared; the most counted tracks playing at
                // once must be exactly six.
                Assert.Equal(counted, home.mainBgmLength);
                most = System.Math.Max(most, counted);
            }
        }
        Assert.Equal(6, most);
    }

    [Fact]
    public void memoryMusicPlaysInTheMemoryAndFadesOutAfterIt() {
        Engine.Run(1);
        home.memoryTransition(true);
        Engine.Run(0.9f);
        // Memory music starts between 0.9 and 1.1 s after the memory opens, and 0.35 s after it
        // closes the music is stopped at volume 0.8.
        Assert.False(scene.memoryMusic.isPlaying);
        Engine.Run(0.2f);
        Assert.True(scene.memoryMusic.isPlaying);
        readMemoryToTheEnd();
        Engine.Run(0.35f);
        Assert.False(scene.memoryMusic.isPlaying);
        Assert.Equal(0.8f, scene.memoryMusic.volume);
    }

    [Fact]
    public void rewardFreesTheLauncherAtOnce() {
        // Set before any frame runs; releasing after locking every enemy then leaves no launcher
        // asleep and the counter at 3.
        home.isReward = true;
        Engine.Run(1.5f);
        drag(scene.children(scene.enemySource, "Enemy"));
        scene.command("up 100 540");
        Assert.Equal(0, count("SleepLauncher"));
        Assert.Equal("3", home.launcherValue.text);
    }
}
