// Stand-in for the Unity engine, not the engine itself: the player's frame loop, input, time,
// scene loading and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does: holds the scene, builds scene 0 with the code the host hands in
    /// and runs frames at 60 a second.
    /// </summary>
    public static class Engine
    {
        public static Action scene0;
        public static readonly List<GameObject> roots = new List<GameObject>();
        public static bool quit;
        internal static bool reload;
        internal static bool mouse;
        internal static KeyCode key;

        /// <summary>
        /// Destroys every object of the scene and builds scene 0 again.
        /// </summary>
        public static void Load()
        {
            foreach (GameObject root in roots.ToArray())
            {
                Object.Destroy(root);
            }
            scene0();
        }

        /// <summary>
        /// One frame: Start on behaviours not yet started, then Update, on active objects that were
        /// in the scene when the frame began; the input is pressed for this frame only.
        /// </summary>
        public static void Frame(bool click = false, KeyCode pressed = KeyCode.None)
        {
            mouse = click;
            key = pressed;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            mouse = false;
            key = KeyCode.None;
            if (reload)
            {
                reload = false;
                Load();
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// The active objects of the scene, each before its children.
        /// </summary>
        internal static List<GameObject> Objects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                AddActive(root, found);
            }
            return found;
        }

        static void AddActive(GameObject gameObject, List<GameObject> found)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            found.Add(gameObject);
            foreach (Transform child in gameObject.transform.children)
            {
                AddActive(child.gameObject, found);
            }
        }
    }

    public enum KeyCode { None, M, Q, R }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.mouse;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == Engine.key;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 1f / 60; }
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/path.json next to the program: the asset's serialized public fields.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            return JsonSerializer.Deserialize<T>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only scene 0 exists; it is built again once the current frame ends.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.reload = true;
        }
    }
}
