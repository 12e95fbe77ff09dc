// Stand-in for DOTween's DG.Tweening.Tween: plain headless replacement, runs on the simulated clock.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float _delay;
        internal int _loops = 1;
        internal LoopType _loopType;
        internal Ease _ease = Ease.OutQuad;
        internal bool _independentUpdate;
        internal bool _isSequenced;
        internal bool _autoKill = true;
        internal bool _playing = true;
        internal bool _started;
        internal bool _complete;
        internal float _position;

        public object target;
        public TweenCallback onStart;
        public TweenCallback onUpdate;
        public TweenCallback onComplete;
        public TweenCallback onKill;

        public bool active { get; internal set; } = true;

        internal abstract float IterationDuration { get; }

        internal float FullDuration
        {
            get { return _loops < 0 ? float.PositiveInfinity : _delay + IterationDuration * _loops; }
        }

        protected virtual void Startup()
        {
        }

        protected abstract void Evaluate(float time, int iteration);

        internal void Goto(float position)
        {
            if (!active || (_complete && position >= FullDuration))
            {
                return;
            }
            if (target is UnityEngine.Object o && !o)
            {
                Kill();
                return;
            }
            _position = Math.Min(Math.Max(position, 0f), FullDuration);
            if (_position < _delay && !_started)
            {
                return;
            }
            if (!_started)
            {
                _started = true;
                Startup();
                onStart?.Invoke();
            }
            float time = Math.Max(_position - _delay, 0f);
            float length = IterationDuration;
            int iteration = length > 0f ? (int)(time / length) : 0;
            if (_loops >= 0 && (length <= 0f || iteration >= _loops))
            {
                iteration = Math.Max(_loops - 1, 0);
                time = length;
            }
            else
            {
                time -= iteration * length;
            }
            if (_loopType == LoopType.Yoyo && iteration % 2 == 1)
            {
                time = length - time;
            }
            Evaluate(time, iteration);
            onUpdate?.Invoke();
            if (_loops >= 0 && _position >= FullDuration)
            {
                _complete = true;
                onComplete?.Invoke();
                if (_autoKill && !_isSequenced)
                {
                    Kill();
                }
            }
        }

        internal void Rewind()
        {
            _position = 0f;
            _complete = false;
        }

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete && _loops >= 0)
            {
                Goto(FullDuration);
            }
            active = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }

        internal static float EaseValue(Ease ease, float t)
        {
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InBack: return t * t * ((back + 1f) * t - back);
                case Ease.OutBack: return 1f + (t - 1f) * (t - 1f) * ((back + 1f) * (t - 1f) + back);
                case Ease.InOutBack: return t < 0.5f ? EaseValue(Ease.InBack, 2f * t) / 2f : 0.5f + EaseValue(Ease.OutBack, 2f * t - 1f) / 2f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
