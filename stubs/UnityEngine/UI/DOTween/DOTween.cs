// Stand-in for DOTween's DG.Tweening.DOTween: plain headless replacement; tweens advance on EngineHost.OnFrame.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _hooked;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new ValueTweener<Vector2>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new ValueTweener<Color>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (Equals(tween.target, targetOrId))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = _tweens.Count;
            foreach (Tween tween in _tweens.ToArray())
            {
                tween.Kill(complete);
            }
            return count;
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        private static T Add<T>(T tween) where T : Tween
        {
            if (!_hooked)
            {
                _hooked = true;
                EngineHost.OnFrame += Update;
            }
            _tweens.Add(tween);
            return tween;
        }

        private static void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.active && tween._playing && !tween._isSequenced)
                {
                    tween.Goto(tween._position + (tween._independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime));
                }
            }
        }
    }
}
