// Stand-in for the Unity engine's player loop, scenes and Instantiate. Engine is not Unity's API but
// the host's handle on the stand-in: scene builders, key presses, one frame a call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        // The scene files: one builder per build index.
        public static readonly List<Action> Scenes = new();

        internal static readonly List<GameObject> Objects = new();
        internal static readonly List<Object> ToDestroy = new();
        // While a scene is built, new GameObjects join it; otherwise they are assets.
        internal static bool Building;
        internal static int ActiveScene = -1;

        private static readonly List<Routine> _routines = new();
        private static int _frame;
        private static bool _inFrame;
        private static int _sceneToLoad = -1;

        internal record Routine(MonoBehaviour Owner, IEnumerator Body)
        {
            public float WakeTime;
        }

        public static void Press(KeyCode key) => Input.Down = key;

        public static void Frame()
        {
            _inFrame = true;
            _frame++;
            Time.time = _frame * FrameTime;
            // Start goes to every unstarted behaviour, inactive objects included; Unity sends it
            // only once the object is active.
            foreach (var behaviour in Behaviours().Where(b => !b.Started).ToList())
            {
                behaviour.Started = true;
                if (behaviour.Send("Start") is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            foreach (var behaviour in Behaviours().Where(b => b.Started).ToList())
            {
                if (!behaviour.Destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send("Update");
                }
            }
            // Coroutines run on while their object is inactive; Unity stops a GameObject's
            // coroutines when it is deactivated.
            foreach (var routine in _routines.ToList())
            {
                if (routine.Owner.Destroyed)
                {
                    _routines.Remove(routine);
                }
                else if (Time.time >= routine.WakeTime)
                {
                    Resume(routine);
                }
            }
            Tweener.Step(FrameTime);
            var doomed = ToDestroy.ToList();
            ToDestroy.Clear();
            doomed.ForEach(Remove);
            Input.Down = KeyCode.None;
            _inFrame = false;
            if (_sceneToLoad >= 0)
            {
                Load(_sceneToLoad);
            }
        }

        // Runs to the next yield: null waits for the next frame, WaitForSeconds for its time.
        internal static void Resume(Routine routine)
        {
            _routines.Remove(routine);
            if (routine.Body.MoveNext())
            {
                routine.WakeTime = Time.time + Math.Max(1e-3f, ((routine.Body.Current as WaitForSeconds)?.Seconds ?? 0) - 1e-4f);
                _routines.Add(routine);
            }
        }

        internal static void Load(int index)
        {
            _sceneToLoad = _inFrame ? index : -1;
            if (_inFrame)
            {
                return;
            }
            Objects.ToList().ForEach(Remove);
            ActiveScene = index;
            Building = true;
            Scenes[index]();
            Building = false;
            // Awake goes to every behaviour in the scene, inactive ones included, while Unity
            // wakes only active objects.
            foreach (var behaviour in Behaviours().ToList())
            {
                behaviour.Send("Awake");
            }
        }

        // Copies the hierarchy with its components' public and [SerializeField] fields; references into
        // the original point at the copies. The copy joins the scene and wakes.
        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position = null)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy(original, parent, map);
            clone.name = original.name + "(Clone)";
            foreach (var (from, to) in map.Where(pair => pair.Key is Component))
            {
                for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            var value = field.GetValue(from);
                            field.SetValue(to, value is Object obj && map.TryGetValue(obj, out var copy) ? copy : value);
                        }
                    }
                }
            }
            clone.transform.position = position ?? clone.transform.position;
            // Copies are woken the same way, whether or not they are active.
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>())
            {
                behaviour.Send("Awake");
            }
            return clone;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            Objects.Add(copy);
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.Components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.Children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject go && !go.Destroyed)
            {
                go.transform.Children.ToList().ForEach(child => Remove(child.gameObject));
                go.transform.parent = null;
                go.Components.ToList().ForEach(Remove);
                Objects.Remove(go);
            }
            else if (obj is Component component && !component.Destroyed)
            {
                (component as MonoBehaviour)?.Send("OnDestroy");
                component.gameObject.Components.Remove(component);
            }
            obj.Destroyed = true;
        }

        private static IEnumerable<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
    }
}
