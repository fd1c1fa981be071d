// Plain stand-in of the Unity player, not part of Unity's API: the host's own calls to build prefabs
// and scenes, to give input and to run frames, and the bookkeeping behind Object and MonoBehaviour
// (Awake, Start, Update, Invoke, coroutines, Destroy, scene loads). Nothing is rendered or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Scheduled
        {
            public MonoBehaviour owner;
            public string methodName;
            public IEnumerator routine;
            public double due;
            public int afterFrame;
            public float repeatRate;
        }

        private static readonly List<GameObject> live = new List<GameObject>();
        private static readonly List<Action> scenes = new List<Action>();
        private static readonly List<Component> awakeQueue = new List<Component>();
        private static readonly List<Scheduled> schedule = new List<Scheduled>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static bool _buildingPrefab;
        private static bool _buildingScene;
        private static bool _mouseClick;
        private static int _sceneToLoad = -1;
        private static int _frameCount;
        internal static double time;

        /// <summary>One line a play: clip name and pitch.</summary>
        public static readonly List<string> Sounds = new List<string>();

        public static int ActiveScene { get; private set; } = -1;

        /// <summary>
        /// Destroys every object and forgets scenes, resources, saved prefs, time and input.
        /// </summary>
        public static void Reset()
        {
            DestroyRoots(true);
            live.Clear();
            scenes.Clear();
            awakeQueue.Clear();
            schedule.Clear();
            resources.Clear();
            Sounds.Clear();
            PlayerPrefs.ints.Clear();
            Input.Clear();
            _mouseClick = false;
            _sceneToLoad = -1;
            _frameCount = 0;
            time = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            ActiveScene = -1;
        }

        /// <summary>Adds a scene to the build order; the action builds its objects.</summary>
        public static void AddScene(Action build)
        {
            scenes.Add(build);
        }

        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        /// <summary>
        /// Every object made in build is an asset: never woken, updated, hit or shown. Only its
        /// clones live.
        /// </summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            _buildingPrefab = true;
            try
            {
                return build();
            }
            finally
            {
                _buildingPrefab = false;
            }
        }

        public static void LoadFirstScene()
        {
            LoadNow(0);
        }

        /// <summary>A mouse button press at a screen point, for the next frame.</summary>
        public static void Click(int button, Vector3 screenPoint)
        {
            Input.buttonDown[button] = true;
            Input.mousePosition = screenPoint;
            _mouseClick = button == 0;
        }

        /// <summary>A touch that begins at a screen point: it reads as a left press too.</summary>
        public static void Tap(Vector2 screenPoint)
        {
            Input.touchList = new[] { new Touch { position = screenPoint, phase = TouchPhase.Began } };
            Input.buttonDown[0] = true;
        }

        public static void Hold(KeyCode key)
        {
            Input.held = key;
        }

        public static void Jolt(Vector3 acceleration)
        {
            Input.acceleration = acceleration;
        }

        /// <summary>
        /// One frame: time, OnMouseDown, Starts, Updates, due Invokes and coroutines, a scene load
        /// asked during the frame; then the frame's input is cleared.
        /// </summary>
        public static void Frame()
        {
            _frameCount++;
            // Every frame lasts exactly a sixtieth of a second scaled by timeScale in this stub,
            // unlike Unity, where deltaTime is the measured time of the last frame.
            Time.deltaTime = 1f / 60f * Time.timeScale;
            time += Time.deltaTime;

            if (_mouseClick && Camera.main != null)
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null)
                {
                    hit.collider.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
                }
            }

            MonoBehaviour[] behaviours = FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (IsRunning(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (IsRunning(behaviour) && behaviour.started)
                {
                    Call(behaviour, "Update", null);
                }
            }

            RunDue();

            if (_sceneToLoad >= 0)
            {
                DestroyRoots(false);
                LoadNow(_sceneToLoad);
            }

            Input.Clear();
            _mouseClick = false;
        }

        private static void DestroyRoots(bool alsoKept)
        {
            foreach (GameObject gameObject in live.Where(g => (alsoKept || !g.kept) && g.transform.parent == null).ToArray())
            {
                Destroy(gameObject);
            }
        }

        internal static void RequestScene(int buildIndex)
        {
            _sceneToLoad = buildIndex;
        }

        private static void LoadNow(int buildIndex)
        {
            _sceneToLoad = -1;
            ActiveScene = buildIndex;
            _buildingScene = true;
            scenes[buildIndex]();
            _buildingScene = false;

            // As a scene load: every object gets its fields first, then all are woken.
            Component[] queue = awakeQueue.ToArray();
            awakeQueue.Clear();
            foreach (Component component in queue)
            {
                Wake(component);
            }
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Register(GameObject gameObject)
        {
            gameObject.asset = _buildingPrefab;
            if (!gameObject.asset)
            {
                live.Add(gameObject);
            }
        }

        internal static Component AddComponent(GameObject gameObject, Type type)
        {
            Component component = Attach(gameObject, type);
            WakeOrQueue(component);
            return component;
        }

        private static Component Attach(GameObject gameObject, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = gameObject;
            component.name = gameObject.name;
            gameObject.components.Add(component);
            return component;
        }

        /// <summary>
        /// Components are woken whether or not their GameObject is active, unlike Unity, which
        /// holds back Awake until the object first becomes active.
        /// </summary>
        private static void WakeOrQueue(Component component)
        {
            if (component.gameObject.asset)
            {
                return;
            }
            if (_buildingScene)
            {
                awakeQueue.Add(component);
            }
            else
            {
                Wake(component);
            }
        }

        private static void Wake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.awoken && !behaviour.destroyed)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", null);
            }
        }

        /// <summary>
        /// Clones the hierarchy with every component's field values; a field that points inside it
        /// points at the clone's own object. The clone is live, and woken once all is cloned.
        /// </summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component component ? component.gameObject : original as GameObject;
            var clones = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, null, clones);
            clone.name = source.name + "(Clone)";

            foreach (KeyValuePair<Object, Object> pair in clones)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, clones);
                }
            }
            foreach (Object made in clones.Values.ToArray())
            {
                if (made is Component madeComponent)
                {
                    WakeOrQueue(madeComponent);
                }
            }
            return (T)clones[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> clones)
        {
            var clone = new GameObject(source.name);

            clone.tag = source.tag;
            clone.SetActive(source.activeSelf);
            clone.transform.position = source.transform.position;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.eulerAngles = source.transform.eulerAngles;
            clone.transform.SetParent(parent);
            clones[source] = clone;
            clones[source.transform] = clone.transform;

            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                clones[component] = Attach(clone, component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CloneHierarchy(child.gameObject, clone.transform, clones);
            }
            return clone;
        }

        /// <summary>
        /// All instance fields are copied, including private ones without SerializeField, and a
        /// list or array field ends up shared by the original and the clone; Unity copies only
        /// serialized fields and gives the clone its own copies of serialized lists and arrays.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> clones)
        {
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    if (value is Object reference && clones.TryGetValue(reference, out Object inside))
                    {
                        value = inside;
                    }
                    field.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// OnDestroy runs, then the object gets no Update, Invoke or coroutine and equals null.
        /// Destroying twice is harmless.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            // Destruction happens at once in this stub: OnDestroy runs and the object equals null
            // before Destroy returns, unlike Unity, which destroys objects after the current
            // Update loop.
            obj.destroyed = true;

            if (obj is GameObject gameObject)
            {
                live.Remove(gameObject);
                foreach (Component component in gameObject.components.ToArray())
                {
                    Destroy(component);
                }
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                gameObject.transform.SetParent(null);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                schedule.RemoveAll(s => ReferenceEquals(s.owner, component));
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    Call(behaviour, "OnDestroy", null);
                }
            }
        }

        internal static GameObject FindWithTag(string tag)
        {
            return live.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject gameObject in live.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    found.AddRange(gameObject.components.OfType<T>());
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the named method, whatever its access level, when the component's class has it.
        /// </summary>
        internal static void Call(Component component, string methodName, object value)
        {
            Type type = component.GetType();
            string key = type.FullName + "." + methodName;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type declaring = type; method == null && declaring != null; declaring = declaring.BaseType)
                {
                    method = declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            if (method != null)
            {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
                // DoNotWrapExceptions lets an exception from the method escape and end the frame,
                // unlike Unity, which logs it and goes on with the other scripts.
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        /// <summary>
        /// Due once that much game time has passed, in this frame's turn for Invokes and coroutines
        /// at the earliest, or from the next frame on when nextFrame is set.
        /// </summary>
        internal static void Schedule(MonoBehaviour owner, string methodName, IEnumerator routine, double delay, float repeatRate, bool nextFrame = false)
        {
            schedule.Add(new Scheduled
            {
                owner = owner, methodName = methodName, routine = routine, due = time + delay,
                afterFrame = nextFrame ? _frameCount : _frameCount - 1, repeatRate = repeatRate
            });
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            schedule.RemoveAll(s => ReferenceEquals(s.owner, owner) && s.methodName == methodName);
        }

        /// <summary>
        /// Runs a coroutine to its next yield: WaitForSeconds resumes it after that much game time,
        /// anything else on the next frame.
        /// </summary>
        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext())
            {
                return;
            }
            // Any yielded value other than WaitForSeconds, such as a nested coroutine or
            // WaitForEndOfFrame, resumes on the next frame in this stub, unlike Unity, which waits
            // for the nested coroutine to finish or for the frame's end.
            var wait = routine.Current as WaitForSeconds;
            Schedule(owner, null, routine, wait == null ? 0 : wait.seconds, -1f, wait == null);
        }

        private static void RunDue()
        {
            foreach (Scheduled item in schedule.ToArray())
            {
                if (!schedule.Contains(item) || item.afterFrame >= _frameCount || item.due > time + 1e-6)
                {
                    continue;
                }
                // Coroutines and Invokes run in this stub even when their GameObject is inactive,
                // unlike Unity, where deactivating the object stops its coroutines.
                if (item.routine != null)
                {
                    schedule.Remove(item);
                    Step(item.owner, item.routine);
                    continue;
                }
                if (item.repeatRate < 0)
                {
                    schedule.Remove(item);
                }
                else
                {
                    item.due = time + item.repeatRate;
                }
                Call(item.owner, item.methodName, null);
            }
        }
    }
}
