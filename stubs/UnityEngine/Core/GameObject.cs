// Stand-in for Unity's engine API (UnityEngine.GameObject): plain headless replacement, not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool _kept;
        internal bool _asset;
        private bool _activeSelf = true;
        private readonly RectTransform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas in Unity a new GameObject gets a
            // plain Transform unless a RectTransform is added.
            _transform = new RectTransform();
            _transform.Attach(this);
            Components.Add(_transform);
            EngineHost.Register(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _destroyed)
                {
                    return false;
                }
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            EngineHost.ActivationChanged(this, was);
        }

        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        internal void SetKept(bool kept)
        {
            _kept = kept;
            foreach (Transform child in _transform)
            {
                child.gameObject.SetKept(kept);
            }
        }

        internal void AddExisting(Component c)
        {
            c.Attach(this);
            Components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return _transform;
            }
            // Unlike Unity, this adds no components named by [RequireComponent] and does not check
            // [DisallowMultipleComponent]; it builds the component with its parameterless
            // constructor, even a non-public one.
            var c = (Component)Activator.CreateInstance(type, true);
            AddExisting(c);
            if (c is MonoBehaviour mb)
            {
                EngineHost.Track(mb);
            }
            if (c is Behaviour b && activeInHierarchy)
            {
                EngineHost.Awaken(b);
            }
            return c;
        }

        internal IEnumerable<Component> Live
        {
            get { return Components.Where(c => !c._destroyed); }
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return Live.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return Live.OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return Live.Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        private IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (Transform child in _transform)
            {
                foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
                {
                    yield return go;
                }
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.Live.OfType<T>()).ToArray();
        }
    }
}
