using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the scene in code with blank placeholder art, then runs frames from
/// commands on standard input (wait S, down X Y, move X Y, up X Y, next) and prints the state after
/// each.
/// </summary>
public class exampleScene {
    public homeScript home;
    public GameObject enemySource;
    /// <summary>
    /// Ten slots, one per battle track; state reads every slot, so the constructor has to fill all
    /// ten.
    /// </summary>
    public mainBgmScript[] battleMusic = new mainBgmScript[10];
    public AudioSource memoryMusic;

    public exampleScene() {
        // Clears objects, coroutines, pending destroys, contacts and input left by an earlier
        // scene, and sets the frame count and Time.time back to zero.
        Engine.Reset();
        // A fixed seed makes the Random.Range draws repeat from run to run.
        UnityEngine.Random.InitState(1);
        // The tag lets Camera.main find this camera; screenPosition converts through it.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        // The root of the game: enemy source, cloud source, launchers and robot neck are its
        // children, so when earthquake moves this transform they all shift with it.
        home = new GameObject("Home") { tag = "Home" }.AddComponent<homeScript>();
        // The same object is handed to touchPoint; state lists enemies only among its direct
        // children.
        enemySource = child("EnemySource", home.gameObject, 0, 0);
        enemySource.tag = "EnemySource";
        home.cloudSource = child("cloudSource", home.gameObject, 0, 0);
        // The neck sits 3.5 units below home's origin and the alert 0.5 above the neck; with alpha
        // 0 the alert stays unseen until expAdd fades it in on a level-up.
        home.robotNeck = child("robotNeck", home.gameObject, 0, -3.5f);
        home.alert = sprite(child("alert", home.robotNeck, 0, 0.5f), 0);
        home.cloudSprites = new Sprite[] { new Sprite { name = "cloud1" }, new Sprite { name = "cloud2" }, new Sprite { name = "cloud3" } };

        // 敵のPrefab
        GameObject enemy = prefab("Enemy");
        // The script's references to the template's own children (body, wheels, square) are
        // remapped by Instantiate to the copy's children. The smoke and bomb templates lie outside
        // the copied tree, so every copy shares the same ones.
        enemyScript enemyScr = enemy.AddComponent<enemyScript>();
        // Radius in world units. Two live colliders start touching when their centres come closer
        // than the sum of their radii, e.g. 0.5 + 0.2 = 0.7 between an enemy and a missile.
        enemy.AddComponent<Collider2D>().radius = 0.5f;
        enemyScr.body = sprite(child("body", enemy, 0, 0), 0);
        // Wheel offsets are local to the enemy, at x -6 and 6, both 5 below its centre.
        enemyScr.wheels = new GameObject[] { sprite(child("wheel1", enemy, -6, -5), 0), sprite(child("wheel2", enemy, 6, -5), 0) };
        enemyScr.square = sprite(child("square", enemy, 0, 0), 0);
        // The smokes and bomb are drawn at alpha 1 but are inactive templates, so none shows until
        // a copy is made.
        enemyScr.destroySmokes = new GameObject[] { sprite(prefab("smoke1"), 1), sprite(prefab("smoke2"), 1) };
        enemyScr.bombPrefab = sprite(prefab("bomb"), 1);
        home.enemyPrefab = enemy;

        // ミサイルのPrefab
        GameObject missile = sprite(prefab("Missile"), 1);
        // The template is turned 90 degrees about z, and Instantiate carries this rotation to
        // every missile.
        missile.transform.localRotation = Quaternion.Euler(0, 0, 90);
        missileScript missileScr = missile.AddComponent<missileScript>();
        missile.AddComponent<Collider2D>().radius = 0.2f;
        missileScr.smokeParticle = child("smokeParticle", missile, 0, 0).AddComponent<ParticleSystem>();
        missileScr.smoke = new Sprite { name = "smoke" };
        missileScr.smokeObject = sprite(prefab("smoke"), 1);
        for (int i = 0; i < 6; i++) {
            // x = -5 + 2i puts the six launchers at -5, -3, -1, 1, 3 and 5, all at y -4.5 under
            // home.
            GameObject launcher = child("launcher" + i, home.gameObject, -5 + 2 * i, -4.5f);
            launcher.tag = "Launcher";
            // All six launchers share the one missile template.
            launcher.AddComponent<launcherScript>().missilePrefab = missile;
        }

        // 雲のPrefab
        GameObject cloud = sprite(prefab("cloud"), 1);
        cloud.AddComponent<cloudScript>();
        home.cloudPrefab = cloud;

        // Created at the world origin outside home, so an earthquake does not move it.
        touchPointScript touchPoint = new GameObject("touchPoint").AddComponent<touchPointScript>();
        touchPoint.gameObject.AddComponent<Collider2D>().radius = 0.3f;
        touchPoint.enemySource = enemySource;
        touchPoint.lockonAudio = new AudioSource[6];
        for (int i = 0; i < 6; i++) touchPoint.lockonAudio[i] = touchPoint.gameObject.AddComponent<AudioSource>();
        // Each 0.3 s clip is 13230 samples at 44100 Hz.
        touchPoint.lockonClip = new AudioClip[] { clip("lockon1", 0.3f), clip("lockon2", 0.3f), clip("lockon3", 0.3f) };

        // バトルBGM：レベル0が1つ、レベル1から3が3つずつ
        for (int i = 0; i < 10; i++) {
            GameObject track = new GameObject("battle" + i);
            // With a 4 s clip, a playing track reports isPlaying false about 240 frames of 1/60 s
            // after Play, unless it is stopped or paused.
            track.AddComponent<AudioSource>().clip = clip("battle" + i, 4);
            battleMusic[i] = track.AddComponent<mainBgmScript>();
            // Integer division maps the index to a level: i = 0 gives (0+2)/3 = 0, i = 1..3 give
            // 1, 4..6 give 2 and 7..9 give 3.
            battleMusic[i].level = (i + 2) / 3;
            battleMusic[i].randomTime = 10;
        }
        memoryMusic = new GameObject("memoryMusic").AddComponent<AudioSource>();
        memoryMusic.volume = 0.8f;
        memoryMusic.gameObject.AddComponent<textBgmScript>();

        // ストーリー
        home.scenario = new GameObject("scenario").AddComponent<scenarioScript>();
        home.scenario.MainText = child("MainText", home.scenario.gameObject, 0, 0).AddComponent<Text>();
        home.scenario.textSeClip = new AudioClip[10];
        for (int i = 0; i < 10; i++) home.scenario.textSeClip[i] = clip("textSe" + i, 0.1f);
        home.scenario.sePlayerArray = new AudioSource[5];
        for (int i = 0; i < 5; i++) home.scenario.sePlayerArray[i] = home.scenario.gameObject.AddComponent<AudioSource>();
        // Zero scale keeps the scenario collapsed until memoryTransition(true) scales it to 1.
        home.scenario.transform.localScale = Vector3.zero;
        // A free-standing Text that launcherValueDisplay writes and state prints as free locks.
        home.launcherValue = new GameObject("launcherValue").AddComponent<Text>();
    }

    /// <summary>
    /// Makes a named object under parent at local (x, y). SetParent runs while the object is still
    /// at the world origin and keeps that world point. The localPosition set afterwards then places
    /// it relative to the parent: alert at (0, 0.5) under robotNeck lands at world (0, -3) while
    /// home is at the origin.
    /// </summary>
    static GameObject child(string name, GameObject parent, float x, float y) {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent.transform);
        obj.transform.localPosition = new Vector2(x, y);
        return obj;
    }

    // 絵は名前だけの代わり
    static GameObject sprite(GameObject obj, float alpha) {
        SpriteRenderer spr = obj.AddComponent<SpriteRenderer>();
        spr.sprite = new Sprite { name = obj.name };
        spr.color = new Color(1, 1, 1, alpha);
        return obj;
    }

    static GameObject prefab(string name) {
        GameObject obj = new GameObject(name);
        obj.SetActive(false);
        return obj;
    }

    /// <summary>
    /// Mono at 44100 Hz. The sample count is truncated, so the clip's length is the given seconds
    /// rounded down to whole samples.
    /// </summary>
    static AudioClip clip(string name, float seconds) {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// With the camera at the origin and orthographicSize 5.4, one world unit is 100 pixels on the
    /// 1920×1080 screen, so world (1, -2) maps to (1060, 340).
    /// </summary>
    public Vector3 screenPosition(GameObject obj) {
        return Camera.main.WorldToScreenPoint(obj.transform.position);
    }

    /// <summary>
    /// Looks at direct children only, in sibling order; a null tag takes them all.
    /// </summary>
    public List<GameObject> children(GameObject parent, string withTag = null) {
        List<GameObject> list = new List<GameObject>();
        foreach (Transform t in parent.transform) {
            if (withTag == null || t.tag == withTag) list.Add(t.gameObject);
        }
        return list;
    }

    /// <summary>
    /// Builds the printed report: a header line, then a line per enemy with its screen position
    /// rounded to whole pixels. Next come counts of running missiles, sleeping launchers, clouds
    /// and playing tracks, and last the memory text and music.
    /// </summary>
    public string state() {
        string text = string.Format("t {0:0.00}  level {1}  exp {2}  free locks {3}\n", Time.time, home.level, home.exp, home.launcherValue.text);
        foreach (GameObject enemy in children(enemySource)) {
            // Children of enemySource without an enemyScript are left out.
            if (enemy.GetComponent<enemyScript>() == null) continue;
            Vector3 p = screenPosition(enemy);
            text += string.Format("  enemy {0} {1} at ({2:0}, {3:0})\n", enemy.name, enemy.tag, p.x, p.y);
        }
        int missiles = 0, playing = 0;
        // Only direct children of home are looked at, so a missile counts only while it is
        // parented under home and its run flag is set.
        foreach (GameObject obj in children(home.gameObject)) {
            missileScript m = obj.GetComponent<missileScript>();
            if (m != null && m.run) missiles++;
        }
        foreach (mainBgmScript track in battleMusic) {
            if (track.GetComponent<AudioSource>().isPlaying) playing++;
        }
        // Sleeping launchers are counted by tag among active objects anywhere in the scene; clouds
        // are counted as direct children of cloudSource.
        text += string.Format("  missiles {0}  launchers asleep {1}  clouds {2}  battle tracks playing {3}\n", missiles, GameObject.FindGameObjectsWithTag("SleepLauncher").Length, children(home.cloudSource).Count, playing);
        text += string.Format("  memory {0}: \"{1}\"  memory music {2} {3}", home.isMemory ? "open" : "closed", home.scenario.MainText.text, memoryMusic.clip.name, memoryMusic.isPlaying ? "playing" : "stopped");
        return text;
    }

    /// <summary>
    /// Handles one input line. X and Y go unchanged into Input.mousePosition, in the same screen
    /// pixels as the enemy positions state prints. wait runs its own frames and returns. down,
    /// move, up and next are each followed by exactly one frame, in which GetMouseButtonDown or
    /// GetMouseButtonUp report the press or release before endFrame clears them.
    /// </summary>
    public void command(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Fewer than three words leave the point at (0, 0): a bare up releases at the screen's
        // lower left corner.
        Vector3 at = words.Length < 3 ? Vector3.zero : new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
        switch (words[0]) {
            // wait 0.5 runs Math.Round(0.5 * 60) = 30 frames, and no extra frame follows.
            case "wait": Engine.Run(float.Parse(words[1])); return;
            case "down": Input.Press(at); break;
            case "move": Input.Move(at); break;
            case "up": Input.Release(at); break;
            case "next": home.scenario.mainButton(); break;
            // An unknown command prints a notice and advances no frame.
            default: Console.WriteLine("unknown command: " + line); return;
        }
        Engine.Step(1 / 60f);
    }

    static void Main() {
        exampleScene scene = new exampleScene();
        string line;
        // Reads until the input ends. Each line is echoed with a leading > ahead of its state, so
        // the transcript pairs every command with the state that follows it.
        while ((line = Console.ReadLine()) != null) {
            Console.WriteLine("> " + line);
            scene.command(line);
            Console.WriteLine(scene.state());
        }
    }
}
