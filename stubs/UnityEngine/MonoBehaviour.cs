// A plain stand-in for the Unity engine, not the engine: scripts, coroutines and the frame loop
// that a host or a test runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class MonoBehaviour : Component {
        internal bool started;

        // 最初のyieldまではその場で進める
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) {
            if (coroutine != null) coroutine.done = true;
        }
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// yield null or a number waits a frame, WaitForSeconds until that much time has passed, a
    /// Coroutine until it has ended.
    /// </summary>
    public class Coroutine {
        internal MonoBehaviour owner;
        IEnumerator routine;
        internal bool done;
        object wait;
        int frame;
        float since;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool due {
            get {
                if (Engine.frameCount <= frame) return false;
                if (wait is WaitForSeconds w) return since + w.seconds <= Time.time;
                return !(wait is Coroutine c) || c.done;
            }
        }

        internal void step() {
            try {
                if (routine.MoveNext()) {
                    wait = routine.Current;
                    frame = Engine.frameCount;
                    since = Time.time;
                } else {
                    done = true;
                }
            } catch (Exception e) {
                done = true;
                Engine.report(e, owner, "coroutine");
            }
        }
    }

    /// <summary>
    /// The stand-in's own frame loop. Step runs one frame: time advances, triggers, Start for new
    /// scripts, Update, due coroutines, audio time, destroys, then the input's Down and Up clear.
    /// </summary>
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static int frameCount;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void Step(float deltaTime) {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            triggers();
            List<MonoBehaviour> scripts = live<MonoBehaviour>();
            foreach (MonoBehaviour s in scripts) {
                if (!s.started && s) {
                    s.started = true;
                    // Start, Update and OnTriggerEnter2D are the only messages this stub sends;
                    // Unity also sends Awake, OnEnable, LateUpdate, OnDestroy and others.
                    send(s, "Start");
                }
            }
            foreach (MonoBehaviour s in scripts) {
                if (s) send(s, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray()) {
                if (!c.owner) c.done = true;
                else if (!c.done && c.due) c.step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (AudioSource a in live<AudioSource>()) a.advance(deltaTime);
            foreach (Object o in destroyQueue.ToArray()) {
                if (o is GameObject g) {
                    g.transform.attach(null);
                    kill(g);
                } else if (o is Component c) {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            destroyQueue.Clear();
            Input.endFrame();
        }

        public static void Run(float seconds) {
            for (int i = (int)Math.Round(seconds * 60); 0 < i; i--) Step(1 / 60f);
        }

        public static void Reset() {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            touching.Clear();
            frameCount = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Input.reset();
        }

        static void kill(GameObject g) {
            g.destroyed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children) kill(child.gameObject);
        }

        static List<T> live<T>() where T : Component {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        // 重なり始めた2つのコライダーにOnTriggerEnter2Dを送る
        static void triggers() {
            List<Collider2D> colliders = live<Collider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any two overlapping live colliders count here, whereas Unity sends
                    // OnTriggerEnter2D only when at least one is a trigger and a Rigidbody2D is
                    // involved.
                    if (Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius) {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) {
                            enter(a, b);
                            enter(b, a);
                        }
                    }
                }
            }
            touching = now;
        }

        static void enter(Collider2D self, Collider2D other) {
            foreach (MonoBehaviour s in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                if (s) send(s, "OnTriggerEnter2D", other);
            }
        }

        static void send(MonoBehaviour s, string message, params object[] args) {
            MethodInfo m = s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try {
                m.Invoke(s, args);
            } catch (TargetInvocationException e) {
                report(e.InnerException, s, message);
            }
        }

        internal static void report(Exception e, MonoBehaviour s, string where) {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " (" + s.GetType().Name + "." + where + ")");
        }
    }
}
