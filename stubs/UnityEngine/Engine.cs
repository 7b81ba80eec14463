// Stand-in for the Unity engine: objects, the frame loop, coroutines, input, time and resources,
// run for real but drawn and played by printing one line per change. Engine is the stand-in's own
// hook, not the engine's: the host (example/) steps frames and sends triggers through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<string> pressed = new HashSet<string>();
        internal static HashSet<string> down = new HashSet<string>();
        public static bool quit;

        public static void Reset()
        {
            scene.Clear();
            coroutines.Clear();
            pressed.Clear();
            quit = false;
            Time.time = 0;
        }

        /// <summary>Presses a key, or mouse button B as "mouse B", for the next frame.</summary>
        public static void Press(string key)
        {
            pressed.Add(key);
        }

        public static void Trigger(GameObject target, Collider other)
        {
            // Only the target's scripts get OnTriggerEnter here, even if it has no collider. Unity
            // also sends the event to the other collider's object and needs colliders on both.
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(behaviour, "OnTriggerEnter", other);
            }
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            down = pressed;
            pressed = new HashSet<string>();
            MonoBehaviour[] behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && b.started))
            {
                Send(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.Where(c => c.resumeAt <= Time.time).ToArray())
            {
                coroutine.Advance();
            }
            foreach (GameObject gameObject in scene.Where(o => o.destroyAt <= Time.time).ToArray())
            {
                scene.Remove(gameObject);
                Console.WriteLine(gameObject.name + ": destroyed");
            }
            coroutines.RemoveAll(c => c.stack.Count == 0 || !scene.Contains(c.owner.gameObject));
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            behaviour.GetType().GetMethod(message, flags)?.Invoke(behaviour, args);
        }
    }

    public class Object
    {
        public string name { get; set; }

        public static void Destroy(Object obj, float t = 0.0f)
        {
            // Only GameObjects are destroyed here, and passing a component does nothing. Unity
            // removes that component.
            if (obj is GameObject gameObject)
            {
                gameObject.destroyAt = Math.Min(gameObject.destroyAt, Time.time + t);
            }
        }
    }

    public class GameObject : Object
    {
        public string tag;
        internal List<Component> components = new List<Component>();
        internal float destroyAt = float.PositiveInfinity;

        public GameObject(string name)
        {
            this.name = name;
            Engine.scene.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Engine.scene.FirstOrDefault(o => o.name == name);
        }

        /// <summary>
        /// No Awake or OnEnable is sent here. Unity calls Awake during AddComponent, while in this
        /// stub a script's first call is Start on the next Step.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal void Show(string change)
        {
            Console.WriteLine(gameObject.name + ": " + change);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;

        /// <summary>Runs to the next yield; a yielded IEnumerator runs to its end first.</summary>
        internal void Advance()
        {
            while (stack.Count > 0)
            {
                if (!stack.Peek().MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object current = stack.Peek().Current;
                if (current is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                resumeAt = Time.time + (current is WaitForSeconds wait ? wait.seconds : 0);
                return;
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static bool GetKeyDown(string name)
        {
            return Engine.down.Contains(name);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Engine.down.Contains("mouse " + button);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("Application: quit");
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>Assets are the files under Resources beside the running program, named without extension.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            return LoadAll<T>(Path.GetDirectoryName(path)).FirstOrDefault(a => a.name == Path.GetFileName(path));
        }

        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }
}
