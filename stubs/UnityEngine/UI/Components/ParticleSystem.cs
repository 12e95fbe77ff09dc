// Stand-in for Unity's UnityEngine.ParticleSystem: plain headless replacement; particles are plain records, nothing is drawn.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool loop
            {
                get { return _system._loop; }
                set { _system._loop = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return _system._startLifetime; }
                set { _system._startLifetime = value; }
            }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }
        }

        private bool _loop = true;
        private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
        private float _duration = 5f;
        private bool _playing;
        private float _startTime;
        private Particle[] _particles = new Particle[0];

        [Obsolete]
        public bool enableEmission { get; set; } = true;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public float duration
        {
            get { return _duration; }
        }

        public bool isPlaying
        {
            get { return _playing && (_loop || Time.time < _startTime + _duration + _startLifetime.constant); }
        }

        public int particleCount
        {
            get { return _particles.Length; }
        }

        public void Play()
        {
            // Play only records the start time here; it emits nothing, whereas Unity spawns
            // particles at the module's rate.
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Emit(int count)
        {
            // Particles here never move or expire, so the count only grows until SetParticles;
            // Unity ages and removes them.
            int old = _particles.Length;
            Array.Resize(ref _particles, old + count);
            for (int i = old; i < _particles.Length; i++)
            {
                _particles[i].position = transform.position;
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, _particles.Length);
            Array.Copy(_particles, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles = new Particle[size];
            Array.Copy(particles, _particles, size);
        }
    }
}
