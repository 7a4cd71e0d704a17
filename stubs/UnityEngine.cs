// A plain stand-in for the UnityEngine members that this project calls. Unity itself (editor,
// player, renderer) is not on this machine and is not rebuilt: this keeps a scene of GameObjects,
// the player's input, and bundles and resources as plain files, so that the project's code runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        A, B, D, E, F, H, N, Q, S, W,
        UpArrow, DownArrow, RightArrow, LeftArrow, PageUp, PageDown, Escape,
        Mouse0, Mouse1
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(System.Numerics.Vector3 v) : this(v.X, v.Y, v.Z) { }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({F2(x)}, {F2(y)}, {F2(z)})";
        // A value that rounds to zero prints without a sign.
        private static string F2(float v)
        {
            var s = v.ToString("F2", CultureInfo.InvariantCulture);
            return s == "-0.00" ? "0.00" : s;
        }
    }

    public struct Quaternion
    {
        internal System.Numerics.Quaternion q;
        public static Quaternion identity => new Quaternion { q = System.Numerics.Quaternion.Identity };
        // Turns about z, then x, then y, as Unity does.
        public static Quaternion Euler(float x, float y, float z) => new Quaternion {
            q = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180) };
        internal Vector3 Rotate(float x, float y, float z) =>
            new Vector3(System.Numerics.Vector3.Transform(new System.Numerics.Vector3(x, y, z), q));
    }

    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Instantiate here makes a bare GameObject with only the original's name plus "(Clone)",
        /// its tag and the given pose, unlike Unity, which copies the whole object with its
        /// components and children.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            GameObject.scene.Where(o => includeInactive || o.activeSelf).OfType<T>().ToArray();

        public static void DestroyImmediate(Object obj) => GameObject.scene.Remove(obj as GameObject);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private readonly List<Component> _components = new List<Component>();

        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        // An asset (from an AssetBundle or Resources) is not in the scene.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene) scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Any string works as a tag here, and an unknown one gives an empty array, unlike Unity,
        /// which throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            scene.Where(o => o.activeSelf && o.tag == tag).ToArray();

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 right => rotation.Rotate(1, 0, 0);
        public Vector3 up => rotation.Rotate(0, 1, 0);
        public Vector3 forward => rotation.Rotate(0, 0, 1);

        // Degrees from 0 to 360, for a rotation made about z, then x, then y.
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = forward, r = right, u = up;
                float x = MathF.Asin(Math.Clamp(-f.y, -1f, 1f));
                float y, z;
                if (MathF.Abs(f.y) < 0.99999f)
                {
                    y = MathF.Atan2(f.x, f.z);
                    z = MathF.Atan2(r.y, u.y);
                }
                else
                {
                    y = MathF.Atan2(-r.z, r.x);
                    z = 0;
                }
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        private static float Degrees(float radians) => ((radians * 180 / MathF.PI) % 360 + 360) % 360;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1980 by 1080 in this stub, unlike Unity, where it is the
        /// current window's size.
        /// </summary>
        public static int width => 1980;
        public static int height => 1080;
    }

    public static class Input
    {
        private static HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _before = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }

        // The player's part: what is held, where the pointer is and the wheel, for one frame.
        internal static void NextFrame(IEnumerable<KeyCode> held, Vector3 pointer, float scroll)
        {
            _before = _held;
            _held = new HashSet<KeyCode>(held);
            mousePosition = pointer;
            mouseScrollDelta = new Vector2(0, scroll);
        }

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) =>
            GetMouseButton(button) && !_before.Contains(KeyCode.Mouse0 + button);
    }

    public static class Application
    {
        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static event Action quitting;
        /// <summary>
        /// Quit only raises quitting here and the program keeps running, unlike Unity's player,
        /// which then closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class JsonUtility
    {
        private static JsonSerializerOptions Options(bool prettyPrint) =>
            new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
    }

    public static class Resources
    {
        // Prefabs are copied beside the program into Resources/.
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            return File.Exists(file) ? new GameObject(Path.GetFileNameWithoutExtension(file), false) : null;
        }
    }

    public class AssetBundle : Object
    {
        // The bundle file's first line, followed by the target that it was built for.
        internal const string Header = "AssetBundle for ";
        private string[] _assetPaths;

        public static AssetBundle LoadFromFile(string path)
        {
            var lines = File.ReadAllLines(path);
            // This player is a Windows player.
            if (lines.Length == 0 || lines[0] != Header + UnityEditor.BuildTarget.StandaloneWindows) return null;
            return new AssetBundle { name = Path.GetFileName(path), _assetPaths = lines.Skip(1).ToArray() };
        }

        public T[] LoadAllAssets<T>() where T : Object =>
            _assetPaths.Select(p => new GameObject(Path.GetFileNameWithoutExtension(p), false)).OfType<T>().ToArray();

        /// <summary>
        /// The argument is ignored here, unlike Unity, where true also destroys the objects already
        /// loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => _assetPaths = null;
    }
}
