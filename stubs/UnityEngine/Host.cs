/*
 * Stand-in for the Unity engine (not the engine itself): the host's side. It registers and loads
 * scenes, steps frames at a fixed 60 a second, runs coroutines, destroys objects at the end of a
 * frame and hands in clicks, touches, keys and button presses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public int frame;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Routine> routines = new List<Routine>();
        static List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene = "", pendingScene;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector2? click;
        static int building, frame;
        static double time;
        static string prefsPath;
        public static TextWriter Log = Console.Out;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        // A template outside the scene: never updated, found or hit.
        public static GameObject Prefab(string name, params Type[] types) => new GameObject(name, types) { prefab = true };

        public static void LoadShader(string name) => Shader.loaded[name] = new Shader { name = name };

        public static IEnumerable<GameObject> Objects()
        {
            foreach (var go in objects.ToArray())
                if (go.live && go.activeInHierarchy) yield return go;
        }

        // Loads a scene now, as the start does for its first scene.
        public static void LoadScene(string name)
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.keep) Kill(go);
            Purge();
            activeScene = name;
            building++;
            scenes[name]();
            building--;
            Wake();
        }

        public static void Frame()
        {
            frame++;
            // Every frame lasts exactly 1/60 s times timeScale, whereas Unity measures the real
            // frame time.
            Time.deltaTime = Time.timeScale / 60f;
            time += Time.deltaTime;
            // Only a BoxCollider2D hit gets OnMouseDown in this stub; Unity also sends it for 3D
            // colliders.
            if (click != null && Camera.main is Camera camera)
                Hit<BoxCollider2D>(camera.ScreenToWorldPoint(click.Value), c => new Vector3(c.size.x, c.size.y, 0))?.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            click = null;
            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    mb.Call("Start");
                }
            }
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) mb.Call("Update");
            // A routine ends here only when its owner is destroyed. In Unity, deactivating the
            // owner's GameObject also stops its coroutines.
            foreach (var r in routines.ToArray())
                if (r.owner.destroyed) routines.Remove(r);
                else if (r.frame != frame && Ready(r)) Step(r);
            foreach (var d in doomed.ToArray())
                if (d.at <= time + 1e-6)
                {
                    doomed.Remove(d);
                    Kill(d.obj);
                }
            Purge();
            Input.touches = new Touch[0];
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds * 60 - 1e-3));

        public static void Click(float x, float y)
        {
            click = new Vector2(x, y);
            Frame();
        }

        public static void Touch(TouchPhase phase, float x, float y)
        {
            Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
            Frame();
        }

        public static void Key(KeyCode key, bool down)
        {
            if (down) keys.Add(key);
            else keys.Remove(key);
        }

        // Presses the active, interactable button of that name; false when there is none.
        public static bool Press(string name)
        {
            foreach (var go in Objects())
            {
                var button = go.GetComponent<Button>();
                if (go.name == name && button != null && button.interactable && button.enabled)
                {
                    try { button.onClick.Invoke(); }
                    catch (Exception e) { Debug.LogError(e); }
                    Frame();
                    return true;
                }
            }
            return false;
        }

        public static void LoadPrefs(string path)
        {
            prefsPath = path;
            PlayerPrefs.values.Clear();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts[1] == "int") PlayerPrefs.values[parts[0]] = int.Parse(parts[2]);
                else PlayerPrefs.values[parts[0]] = parts[2];
            }
        }

        public static void SavePrefs()
        {
            if (prefsPath != null) File.WriteAllText(prefsPath, PrefsText());
        }

        public static string PrefsText()
        {
            var keys = new List<string>(PlayerPrefs.values.Keys);
            keys.Sort(StringComparer.Ordinal);
            var text = "";
            foreach (var k in keys)
                text += k + "\t" + (PlayerPrefs.values[k] is int ? "int" : "string") + "\t" + PlayerPrefs.values[k] + "\n";
            return text;
        }

        // Forgets every object, routine, input and pref: a fresh engine for the next test.
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            doomed.Clear();
            keys.Clear();
            PlayerPrefs.values.Clear();
            pendingScene = null;
            click = null;
            activeScene = "";
            Input.touches = new Touch[0];
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        internal static void Wake()
        {
            if (building > 0) return;
            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (!mb.awoken && Alive(mb))
                {
                    mb.awoken = true;
                    // Only Awake is sent. Unity also calls OnEnable on each enabled behaviour of
                    // an active object right after Awake.
                    mb.Call("Awake");
                }
            }
        }

        static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.gameObject.live && mb.gameObject.activeInHierarchy;

        static bool Runs(MonoBehaviour mb) => mb.awoken && mb.enabled && Alive(mb);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) routines.Remove(r);
            else if (r.body.Current is WaitForSeconds w) r.until = time + w.seconds;
        }

        static bool Ready(Routine r)
        {
            var wait = r.body.Current;
            if (wait is WaitForSeconds) return time >= r.until - 1e-6;
            if (wait is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) doomed.Add((obj, time + t));
        }

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
                // No OnDestroy message is sent; Unity calls OnDestroy on each behaviour of a
                // destroyed object.
                foreach (var c in go.components) c.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
                c.gameObject.components.Remove(c);
        }

        static void Purge()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // The nearest live, active collider of type T whose box holds the point's x and y; on a tie
        // the newest, drawn on top.
        internal static GameObject Hit<T>(Vector3 point, Func<T, Vector3> size) where T : Component
        {
            GameObject best = null;
            float bestZ = float.MaxValue;
            foreach (var go in Objects())
            {
                var collider = go.GetComponent<T>();
                if (collider == null) continue;
                var p = go.transform.position;
                var s = size(collider);
                float front = p.z - s.z / 2;
                if (Math.Abs(point.x - p.x) <= s.x / 2 && Math.Abs(point.y - p.y) <= s.y / 2 && front <= bestZ)
                {
                    best = go;
                    bestZ = front;
                }
            }
            return best;
        }

        // Copies a hierarchy with every component's fields; references into it point at the copy.
        internal static Object Clone(Object original, Vector3? position)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var all = new List<GameObject>();
            Collect(source.transform, all);
            foreach (var go in all)
            {
                map[go] = go.Copy();
                foreach (var c in go.components) map[c] = c.Copy();
            }
            foreach (var copy in map.Values) Remap(copy, map);
            var root = (GameObject)map[source];
            root.transform.m_Parent = null;
            root.transform.localPosition = position ?? source.transform.position;
            root.prefab = root.keep = false;
            root.name = source.name + "(Clone)";
            foreach (var go in all)
            {
                var copy = (GameObject)map[go];
                objects.Add(copy);
                foreach (var c in copy.components)
                    if (c is MonoBehaviour mb)
                    {
                        mb.awoken = mb.started = false;
                        behaviours.Add(mb);
                    }
            }
            Wake();
            return (Object)map[original];
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (var child in t.children) Collect(child, all);
        }

        static void Remap(object copy, Dictionary<object, object> map)
        {
            for (var type = copy.GetType(); type != null; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(copy);
                    if (value == null || value is string) continue;
                    if (map.TryGetValue(value, out var mapped)) f.SetValue(copy, mapped);
                    else if (value is Array array)
                    {
                        var items = (Array)array.Clone();
                        for (int i = 0; i < items.Length; i++)
                            if (items.GetValue(i) is object item && map.TryGetValue(item, out var m)) items.SetValue(m, i);
                        f.SetValue(copy, items);
                    }
                    else if (value is IList list && value.GetType().IsGenericType)
                    {
                        var items = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) items.Add(item != null && map.TryGetValue(item, out var m) ? m : item);
                        f.SetValue(copy, items);
                    }
                }
        }
    }
}
