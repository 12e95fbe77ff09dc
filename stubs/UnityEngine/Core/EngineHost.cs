// Stand-in for the Unity engine's player loop: the control surface the host, tests and other stand-ins drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;
        private const double Epsilon = 1e-5;

        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double At;
        }

        private class SceneLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Action> _posted = new List<Action>();
        private static readonly List<SceneLoad> _loads = new List<SceneLoad>();
        private static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static string _dataPath;
        private static SystemLanguage? _language;
        private static int _defer;

        public static event Action OnFrame;

        public static string DataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    DataPath = string.IsNullOrEmpty(env)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "CardGame")
                        : env;
                }
                return _dataPath;
            }
            set
            {
                _dataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Reload();
            }
        }

        public static SystemLanguage Language
        {
            get
            {
                if (_language == null)
                {
                    _language = LanguageFrom(Environment.GetEnvironmentVariable("LANG"));
                }
                return _language.Value;
            }
            set { _language = value; }
        }

        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<GameObject> AllObjects
        {
            get { return _objects.Where(g => !g._destroyed && !g._asset).ToArray(); }
        }

        private const string LanguageCodes = "af:Afrikaans ar:Arabic eu:Basque be:Belarusian bg:Bulgarian ca:Catalan zh:Chinese "
            + "cs:Czech da:Danish nl:Dutch en:English et:Estonian fo:Faroese fi:Finnish fr:French de:German el:Greek he:Hebrew "
            + "hu:Hungarian is:Icelandic id:Indonesian it:Italian ja:Japanese ko:Korean lv:Latvian lt:Lithuanian nb:Norwegian "
            + "nn:Norwegian no:Norwegian pl:Polish pt:Portuguese ro:Romanian ru:Russian sr:SerboCroatian hr:SerboCroatian "
            + "sk:Slovak sl:Slovenian es:Spanish sv:Swedish th:Thai tr:Turkish uk:Ukrainian vi:Vietnamese";

        private static SystemLanguage LanguageFrom(string lang)
        {
            string code = (lang ?? "").Split('.', '_', '-', '@')[0].ToLowerInvariant();
            foreach (string pair in LanguageCodes.Split(' '))
            {
                string[] parts = pair.Split(':');
                if (parts[0] == code)
                {
                    return Enum.Parse<SystemLanguage>(parts[1]);
                }
            }
            return SystemLanguage.English;
        }

        public static void Reset()
        {
            foreach (GameObject go in _objects.Where(g => !g._asset))
            {
                go._destroyed = true;
                foreach (Component c in go.Components)
                {
                    c._destroyed = true;
                }
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _posted.Clear();
            _loads.Clear();
            _defer = 0;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            QuitRequested = false;
        }

        public static void RegisterScene(string name, Action build)
        {
            _scenes.RemoveAll(s => s.Key == name);
            _scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void RegisterResource(string path, Object asset)
        {
            _resources[path] = asset;
            if (asset is GameObject go)
            {
                go.transform.DetachFromParent();
                MarkAsset(go);
            }
        }

        public static void Post(Action action)
        {
            _posted.Add(action);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Time.RealTime + maxSeconds - 1e-3;
            while (!done())
            {
                if (Time.RealTime >= end)
                {
                    return false;
                }
                Step();
            }
            return true;
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.Delta = FrameTime * Time.timeScale;
            Time.GameTime += Time.Delta;
            Time.RealTime += FrameTime;
            _objects.RemoveAll(g => g._destroyed || g._asset);
            _behaviours.RemoveAll(b => b._destroyed);

            Action[] posted = _posted.ToArray();
            _posted.Clear();
            foreach (Action action in posted)
            {
                Guard(action);
            }

            for (int pass = 0; pass < 10; pass++)
            {
                MonoBehaviour[] fresh = _behaviours.Where(b => !b._started && Runs(b)).ToArray();
                if (fresh.Length == 0)
                {
                    break;
                }
                foreach (MonoBehaviour b in fresh)
                {
                    if (!b._started && Runs(b))
                    {
                        b._started = true;
                        if (Call(b, "Start") is IEnumerator routine)
                        {
                            b.StartCoroutine(routine);
                        }
                    }
                }
            }

            ForEachStarted("Update");
            RunInvokes();
            RunCoroutines();
            Guard(() => OnFrame?.Invoke());
            ForEachStarted("LateUpdate");
            _coroutines.RemoveAll(c => c.Done);

            foreach (var entry in _destroys.ToArray())
            {
                if (entry.Value <= Time.GameTime + Epsilon)
                {
                    _destroys.Remove(entry);
                    if (entry.Key)
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }

            foreach (SceneLoad load in _loads.ToArray())
            {
                if (load.Operation == null || load.Operation.RequestFrame < Time.frameCount)
                {
                    _loads.Remove(load);
                    LoadNow(load);
                }
            }
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b._destroyed && !b.gameObject._asset && b.isActiveAndEnabled;
        }

        private static void ForEachStarted(string method)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (b._started && FindMethod(b.GetType(), method, 0) != null && Runs(b))
                {
                    Call(b, method);
                }
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void Track(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
        }

        internal static void MarkAsset(GameObject go)
        {
            go._asset = true;
            foreach (Transform child in go.transform)
            {
                MarkAsset(child.gameObject);
            }
        }

        internal static void Awaken(Behaviour b)
        {
            if (_defer > 0 || b._destroyed || b.gameObject._asset)
            {
                return;
            }
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b._destroyed && b.gameObject.activeInHierarchy)
            {
                Call(b, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || go._asset || (now && _defer > 0))
            {
                return;
            }
            Propagate(go, now);
        }

        private static void Propagate(GameObject go, bool active)
        {
            foreach (Behaviour b in go.Live.OfType<Behaviour>().ToArray())
            {
                if (active)
                {
                    Awaken(b);
                }
                else
                {
                    if (b._awoken && b.enabled)
                    {
                        Call(b, "OnDisable");
                    }
                    if (b is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, c => true);
                    }
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Propagate(child.gameObject, active);
                }
            }
        }

        private static void AwakePending()
        {
            foreach (GameObject go in AllObjects)
            {
                if (!go._destroyed && go.activeInHierarchy)
                {
                    foreach (Behaviour b in go.Live.OfType<Behaviour>().ToArray())
                    {
                        if (!b._awoken)
                        {
                            Awaken(b);
                        }
                    }
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (!_methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition);
                }
                _methods[key] = found;
            }
            return found;
        }

        private static object InvokeSafely(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static object Call(Behaviour b, string method)
        {
            MethodInfo m = FindMethod(b.GetType(), method, 0);
            return m == null ? null : InvokeSafely(b, m, null);
        }

        private static void InvokeMethod(MonoBehaviour mb, string method)
        {
            if (FindMethod(mb.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            Call(mb, method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner._destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Routine = routine };
            c.Stack.Push(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c.Owner == (object)owner && !c.Done && match(c))
                {
                    Finish(c);
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.Done = true;
            c.Stack.Clear();
        }

        private static bool Alive(Coroutine c)
        {
            if (c.Owner._destroyed || !c.Owner.gameObject.activeInHierarchy)
            {
                Finish(c);
                return false;
            }
            return true;
        }

        private static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                c.ResumeAt = 0;
                c.WaitCoroutine = null;
                c.WaitOperation = null;
                c.ReadyFrame = Time.frameCount + 1;
                switch (current)
                {
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other.Done)
                        {
                            continue;
                        }
                        c.WaitCoroutine = other;
                        return;
                    case AsyncOperation operation:
                        if (operation.isDone)
                        {
                            continue;
                        }
                        c.WaitOperation = operation;
                        return;
                    case WaitForSeconds wait:
                        c.ResumeAt = Time.GameTime + wait.Seconds;
                        return;
                    default:
                        return;
                }
            }
        }

        private static bool Ready(Coroutine c)
        {
            if (c.WaitCoroutine != null)
            {
                return c.WaitCoroutine.Done;
            }
            if (c.WaitOperation != null)
            {
                return c.WaitOperation.isDone;
            }
            return Time.frameCount >= c.ReadyFrame && Time.GameTime + Epsilon >= c.ResumeAt;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!c.Done && Alive(c) && Ready(c))
                {
                    Advance(c);
                }
            }
            bool again = true;
            while (again)
            {
                again = false;
                foreach (Coroutine c in _coroutines.ToArray())
                {
                    if (!c.Done && c.WaitCoroutine != null && c.WaitCoroutine.Done && Alive(c))
                    {
                        again = true;
                        Advance(c);
                    }
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.GameTime + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.Owner == owner && i.Method == method);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in _invokes.OrderBy(i => i.At).ToArray())
            {
                if (entry.At > Time.GameTime + Epsilon)
                {
                    continue;
                }
                _invokes.Remove(entry);
                if (entry.Owner._destroyed)
                {
                    continue;
                }
                InvokeMethod(entry.Owner, entry.Method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, double>(obj, Time.GameTime + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is Behaviour b && b._awoken)
                    {
                        if (b.enabled && c.gameObject.activeInHierarchy)
                        {
                            Call(b, "OnDisable");
                        }
                        Call(b, "OnDestroy");
                    }
                    c._destroyed = true;
                    c.gameObject.Components.Remove(c);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, into);
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go._destroyed)
            {
                return;
            }
            if (go.activeInHierarchy && !go._asset)
            {
                Propagate(go, false);
            }
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
            {
                foreach (Behaviour b in g.Live.OfType<Behaviour>().ToArray())
                {
                    if (b._awoken)
                    {
                        Call(b, "OnDestroy");
                    }
                }
            }
            go.transform.DetachFromParent();
            foreach (GameObject g in all)
            {
                g._destroyed = true;
                foreach (Component c in g.Components)
                {
                    c._destroyed = true;
                }
            }
        }

        internal static Object LoadResource(string path)
        {
            return _resources.TryGetValue(path, out Object asset) && asset ? asset : null;
        }

        internal static int SceneIndex(string name)
        {
            return _scenes.FindIndex(s => s.Key == name);
        }

        internal static bool RequestScene(string name, LoadSceneMode mode, AsyncOperation operation)
        {
            if (SceneIndex(name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            if (operation != null)
            {
                operation.RequestFrame = Time.frameCount;
            }
            _loads.Add(new SceneLoad { Name = name, Mode = mode, Operation = operation });
            return true;
        }

        private static void LoadNow(SceneLoad load)
        {
            if (load.Mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in AllObjects)
                {
                    if (!go._destroyed && !go._kept && go.transform.parent == null)
                    {
                        DestroyGameObject(go);
                    }
                }
                _objects.RemoveAll(g => g._destroyed);
                Time.LevelLoadTime = Time.GameTime;
            }
            var scene = new Scene(load.Name, SceneIndex(load.Name));
            Scene previous = SceneManager.GetActiveScene();
            if (load.Mode == LoadSceneMode.Single)
            {
                SceneManager.SetActive(scene);
            }
            _defer++;
            try
            {
                Guard(_scenes[scene.buildIndex].Value);
            }
            finally
            {
                _defer--;
            }
            AwakePending();
            SceneManager.RaiseLoaded(scene, load.Mode, previous);
            load.Operation?.Finish();
        }
    }
}
