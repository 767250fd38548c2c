// A plain stand-in for the Unity engine: the frame loop, physics, scene loading and the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        private static Action scene;
        private static bool loadPending;
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Registers the scene 0 builder and builds the scene with it.
        /// </summary>
        public static void Load(Action build)
        {
            scene = build;
            loadPending = false;
            Build();
        }

        internal static void LoadScene()
        {
            loadPending = true;
        }

        private static void Build()
        {
            objects.Clear();
            touching.Clear();
            building = true;
            try {
                scene();
            }
            finally {
                building = false;
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) {
                Frame(1f / 60);
            }
        }

        /// <summary>
        /// Awake is never sent, and OnEnable and Start wait for the next Frame. Unity sends Awake
        /// and OnEnable as soon as a component is added to an active object.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            if (loadPending) {
                loadPending = false;
                Build();
            }
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
                if (!behaviour.enabledSent && behaviour.gameObject.activeInHierarchy) {
                    behaviour.enabledSent = true;
                    behaviour.Call("OnEnable");
                }
            }
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy) {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            Physics(deltaTime);
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
                if (behaviour.gameObject.activeInHierarchy) {
                    behaviour.Call("Update");
                }
            }
            foreach (Animator animator in Active<Animator>()) {
                animator.Advance(deltaTime);
            }
            // Routines resume on every object, inactive ones included, and whatever they yield
            // counts as one frame. Unity stops coroutines when their object is deactivated and
            // honours the yielded instruction.
            foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) {
                behaviour.ResumeCoroutines();
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Bodies move by their velocity; colliders that begin to overlap get OnTriggerEnter2D,
        /// both of them, once all overlaps are found.
        /// </summary>
        private static void Physics(float deltaTime)
        {
            foreach (Rigidbody2D body in Active<Rigidbody2D>()) {
                Vector3 p = body.transform.localPosition;
                body.transform.localPosition = new Vector3(p.x + body.velocity.x * deltaTime, p.y + body.velocity.y * deltaTime, p.z);
            }
            List<Collider2D> colliders = Active<Collider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    if ((colliders[i].transform.position - colliders[j].transform.position).magnitude < colliders[i].radius + colliders[j].radius) {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            // Any two overlapping circles raise OnTriggerEnter2D here. Unity needs one collider
            // marked as a trigger and a Rigidbody2D on one side.
            List<(Collider2D, Collider2D)> began = now.Except(touching).ToList();
            touching = now;
            foreach ((Collider2D a, Collider2D b) in began) {
                a.gameObject.SendMessage("OnTriggerEnter2D", b);
                b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
        }

        private static List<T> Active<T>()
        {
            return Object.FindObjectsOfType<T>().ToList();
        }

        /// <summary>
        /// Stands in for the screen: a line for each active object that shows something; a
        /// sprite with its world position, its turn and its size where they are set.
        /// </summary>
        public static List<string> Screen()
        {
            List<string> lines = new List<string>();
            foreach (Component c in Active<Component>()) {
                if (c is TMP_Text text && !string.IsNullOrEmpty(text.text)) {
                    lines.Add(c.name + ": " + text.text);
                }
                else if (c is Image image && image.sprite != null) {
                    lines.Add(c.name + ": " + image.sprite.name);
                }
                else if (c is SpriteRenderer renderer && renderer.sprite != null) {
                    Vector3 p = c.transform.position;
                    Vector3 r = c.transform.localEulerAngles;
                    string turned = r.magnitude > 0 ? $" turned ({r.x:0.#}, {r.y:0.#}, {r.z:0.#})" : "";
                    string size = renderer.size.x > 0 ? $" size ({renderer.size.x:0.##}, {renderer.size.y:0.##})" : "";
                    lines.Add($"{c.name}: {renderer.sprite.name} at ({p.x:0.##}, {p.y:0.##}){turned}{size}");
                }
                else if (c is Button) {
                    lines.Add("[" + c.name + "]");
                }
            }
            return lines;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        A, D, S, W, LeftArrow, RightArrow
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        public static void Press(KeyCode key)
        {
            held.Add(key);
            pressed.Add(key);
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// max is exclusive; min when max is not above it.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max > min ? random.Next(min, max) : min;
        }

        /// <summary>
        /// Both ends inclusive.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)(random.Next() / (double)(int.MaxValue - 1)) * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("log: " + message);
        }
    }

    public static class Application
    {
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            // Only sets the flag the host loop reads; in Unity the running player closes.
            quitRequested = true;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the next frame every object goes and the scene builder runs again.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The index is ignored, and the builder that Engine.Load registered runs again.
            Engine.LoadScene();
        }
    }
}
