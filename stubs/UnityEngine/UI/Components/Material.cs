// Stand-in for Unity's UnityEngine.Material: plain headless replacement, keeps its property values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats;

        public Material(Shader shader)
        {
            this.shader = shader;
            _floats = new Dictionary<string, float>();
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInt(string name, int value)
        {
            _floats[name] = value;
        }
    }
}
