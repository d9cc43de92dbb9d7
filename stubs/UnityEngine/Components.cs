// A plain stand-in for the Unity engine, not the engine: sprites, sound, resources, input, the
// camera, colliders, particles, the log and the Android bridge, as the game's scripts use them.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
    // 絵の代わり：名前だけを持つ
    public class Sprite : Object {
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class CanvasGroup : Component {
        public float alpha = 1;
    }

    public class AudioClip : Object {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// A playing source stops by itself once its clip's length has passed; paused time doesn't
    /// count.
    /// </summary>
    public class AudioSource : Component {
        public AudioClip clip;
        public float volume = 1;
        float playedTime;
        bool paused;

        public bool isPlaying { get; private set; }

        public void Play() {
            if (clip == null) return;
            playedTime = 0;
            paused = false;
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
            paused = false;
        }

        public void Pause() {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause() {
            isPlaying = isPlaying || paused;
            paused = false;
        }

        internal void advance(float deltaTime) {
            if (isPlaying && clip.length <= (playedTime += deltaTime)) isPlaying = false;
        }
    }

    public class TextAsset : Object {
        public string text { get; internal set; }
    }

    /// <summary>
    /// Loads Resources/path with the extension of its type from the program's folder: .txt as a
    /// TextAsset, .wav as an AudioClip whose length is read from its header. Null where none is.
    /// </summary>
    public static class Resources {
        public static T Load<T>(string path) where T : Object {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt")) {
                return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") } as T;
            }
            if (typeof(T) == typeof(AudioClip) && File.Exists(file + ".wav")) {
                byte[] wav = File.ReadAllBytes(file + ".wav");
                int channels = 1, frequency = 1, bits = 8;
                for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4)) {
                    string chunk = Encoding.ASCII.GetString(wav, at, 4);
                    if (chunk == "fmt ") {
                        channels = BitConverter.ToInt16(wav, at + 10);
                        frequency = BitConverter.ToInt32(wav, at + 12);
                        bits = BitConverter.ToInt16(wav, at + 22);
                    } else if (chunk == "data") {
                        return AudioClip.Create(name, BitConverter.ToInt32(wav, at + 4) / (channels * bits / 8), channels, frequency, false) as T;
                    }
                }
            }
            return null;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public TouchPhase phase;
    }

    /// <summary>
    /// The mouse stands for the touch screen. A host sets it with Press, Move and Release; Down and
    /// Up hold for the one frame that follows.
    /// </summary>
    public static class Input {
        static bool held, down, up;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Always 0 in this stub, unlike Unity, which reports how many touches are currently on the
        /// screen.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) {
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        /// <summary>
        /// Only button 0 ever reports here; Unity also reports the right and middle buttons for 1
        /// and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static void Press(Vector3 position) {
            mousePosition = position;
            held = down = true;
        }

        public static void Move(Vector3 position) {
            mousePosition = position;
        }

        public static void Release(Vector3 position) {
            mousePosition = position;
            held = false;
            up = true;
        }

        internal static void endFrame() {
            down = up = false;
        }

        internal static void reset() {
            held = down = up = false;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Orthographic on a 1920×1080 screen whose centre is the camera's position.
    /// </summary>
    public class Camera : Component {
        public float orthographicSize = 5.4f;

        public static Camera main {
            get {
                GameObject o = GameObject.FindWithTag("MainCamera");
                return o == null ? null : o.GetComponent<Camera>();
            }
        }

        float unitsPerPixel { get { return 2 * orthographicSize / 1080; } }

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            return new Vector3(transform.position.x + (p.x - 960) * unitsPerPixel, transform.position.y + (p.y - 540) * unitsPerPixel, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) {
            return new Vector3(960 + (p.x - transform.position.x) / unitsPerPixel, 540 + (p.y - transform.position.y) / unitsPerPixel, p.z);
        }
    }

    // 自分の位置を中心とした半径radius（ワールド単位）の円
    public class Collider2D : Component {
        /// <summary>
        /// Unity's Collider2D has no radius; there a circle's radius belongs to CircleCollider2D.
        /// </summary>
        public float radius;
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only a flag here, whereas Unity's Play starts emitting particles.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    // Javaはないので、端末に届く呼び出しを表示する
    public class AndroidJavaObject {
        string className;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) {
            Console.WriteLine("AndroidJavaObject " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        /// <summary>
        /// An empty body in this stub; Unity's Dispose releases the Java object it refers to.
        /// </summary>
        public void Dispose() {
        }
    }
}
