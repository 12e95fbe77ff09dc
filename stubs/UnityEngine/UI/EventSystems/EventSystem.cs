// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: plain headless replacement, not the real engine.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        public int pixelDragThreshold = 10;

        public static EventSystem current
        {
            get
            {
                _systems.RemoveAll(s => s == null);
                return _systems.Count > 0 ? _systems[0] : null;
            }
        }

        protected virtual void OnEnable()
        {
            _systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            _systems.Remove(this);
        }
    }
}
