// Stand-in for Unity's engine API (UnityEngine.SceneManagement.Scene): plain headless replacement, not the real engine.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;
        private readonly int _buildIndex;

        internal Scene(string name, int buildIndex)
        {
            _name = name;
            _buildIndex = buildIndex;
        }

        public string name => _name;
        public int buildIndex => _buildIndex;
        /// <summary>
        /// Equal by name and build index here; Unity compares scene handles.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a._name == b._name && a._buildIndex == b._buildIndex;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object other) => other is Scene s && this == s;
        public override int GetHashCode() => (_name ?? "").GetHashCode();
    }
}
