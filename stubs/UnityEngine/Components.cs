// A plain stand-in for the Unity engine: values, assets and the components the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Vector2 size { get; set; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Component
    {
        /// <summary>
        /// Collider2D here is a circle with a radius field that defaults to 0.5. Unity's Collider2D
        /// has no radius; that belongs to CircleCollider2D.
        /// </summary>
        public float radius = 0.5f;
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    /// <summary>
    /// Plays one state at a time; a state's events go to the object by name once it has played
    /// that long.
    /// </summary>
    public class Animator : Component
    {
        private readonly List<(string state, float seconds, string function)> events = new List<(string, float, string)>();
        private string state;
        private float time;

        public void AddEvent(string stateName, float seconds, string functionName)
        {
            events.Add((stateName, seconds, functionName));
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            state = stateName;
            time = 0;
        }

        internal void Advance(float deltaTime)
        {
            if (state == null) {
                return;
            }
            float from = time;
            time += deltaTime;
            foreach (var e in events.Where(e => e.state == state && e.seconds >= from && e.seconds < time).ToList()) {
                gameObject.SendMessage(e.function);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in listeners.ToList()) {
                    call();
                }
            }
        }
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
