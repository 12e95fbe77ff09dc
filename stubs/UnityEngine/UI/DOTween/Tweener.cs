// Stand-in for DOTween's DG.Tweening.Tweener: a tween from the getter's value to an end value.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _end;
        private readonly float _duration;
        private readonly Func<T, T, float, T> _lerp;
        private T _start;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            _duration = duration;
            _lerp = lerp;
        }

        internal override float IterationDuration
        {
            get { return _duration; }
        }

        protected override void Startup()
        {
            _start = _getter();
        }

        protected override void Evaluate(float time, int iteration)
        {
            float t = _duration > 0f ? EaseValue(_ease, time / _duration) : 1f;
            if (_loopType == LoopType.Incremental)
            {
                t += iteration;
            }
            _setter(_lerp(_start, _end, t));
        }
    }
}
