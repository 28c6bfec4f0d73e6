// A plain stand-in for Unity's UnityEngine, not Unity: only the members that src/ calls, so that the
// game's scripts build and run outside the editor, and Engine.Frame, which does the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) { }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        //turns about the axis (a unit vector) in the transform's own space: rotation * AngleAxis
        public void Rotate(Vector3 axis, float angle)
        {
            float s = MathF.Sin(angle * MathF.PI / 360), w = MathF.Cos(angle * MathF.PI / 360);
            float x = axis.x * s, y = axis.y * s, z = axis.z * s;
            Quaternion r = rotation;
            rotation = new Quaternion(r.w * x + r.x * w + r.y * z - r.z * y,
                                      r.w * y - r.x * z + r.y * w + r.z * x,
                                      r.w * z + r.x * y - r.y * x + r.z * w,
                                      r.w * w - r.x * x - r.y * y - r.z * z);
        }
    }

    public class GameObject
    {
        /// <summary>
        /// Any string is accepted and the default is null here; in Unity a new GameObject is tagged
        /// "Untagged" and setting a tag the project has not defined throws.
        /// </summary>
        public string tag;
        public readonly Transform transform = new Transform();
        private readonly List<Component> _components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is ever sent here, while Unity sends them during AddComponent;
            // Start waits for the next Frame, as in Unity.
            T component = new T { gameObject = this };
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.behaviours.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)_components.Find(c => c is T);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        //runs the routine to its first yield now, then one step each frame
        public void StartCoroutine(IEnumerator routine)
        {
            // The yielded value is ignored: each later step resumes on the next Frame after
            // Update, whereas Unity waits per yield instruction, such as WaitForEndOfFrame until
            // the frame's end.
            if (routine.MoveNext())
                coroutines.Add(routine);
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }
    }

    public class Animator : Component
    {
        public string state; //the state last played

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class Sprite { } //a blank placeholder for the art

    public class WaitForEndOfFrame { }

    public static class Random
    {
        private static readonly System.Random rand = new System.Random();

        public static float Range(float min, float max) //max included
        {
            return min + (max - min) * (float)(rand.Next(int.MaxValue) / (double)(int.MaxValue - 1));
        }

        public static int Range(int min, int max) //max left out
        {
            return rand.Next(min, max);
        }
    }

    //the engine's loop: each call is one frame
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        public static void Frame()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours.ToArray())
                Call(b, "Update");
            foreach (MonoBehaviour b in behaviours.ToArray())
                foreach (IEnumerator routine in b.coroutines.ToArray())
                    if (b.coroutines.Contains(routine) && !routine.MoveNext())
                        b.coroutines.Remove(routine);
        }

        private static void Call(MonoBehaviour b, string message)
        {
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, null);
        }
    }
}
