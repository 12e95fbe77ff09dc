// Stand-in for DOTween's DG.Tweening.Sequence: runs its tweens and callbacks on one timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _duration;
        private float _lastAppendAt;
        private float _lastTime = -1f;
        private int _lastIteration;

        internal Sequence()
        {
            _ease = Ease.Linear;
        }

        internal override float IterationDuration
        {
            get { return _duration; }
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween._isSequenced = true;
                DOTween.Remove(tween);
                _duration = Math.Max(_duration, at + tween.FullDuration);
            }
            _duration = Math.Max(_duration, at);
            _items.Add(new Item { At = at, Tween = tween, Callback = callback });
        }

        internal void Append(Tween tween, TweenCallback callback)
        {
            _lastAppendAt = _duration;
            Add(_duration, tween, callback);
        }

        internal void Join(Tween tween)
        {
            Add(_lastAppendAt, tween, null);
        }

        internal void AppendInterval(float interval)
        {
            _lastAppendAt = _duration;
            _duration += interval;
        }

        protected override void Evaluate(float time, int iteration)
        {
            if (iteration != _lastIteration)
            {
                _lastIteration = iteration;
                _lastTime = -1f;
                foreach (Item item in _items)
                {
                    item.Tween?.Rewind();
                }
            }
            foreach (Item item in _items)
            {
                if (item.Callback != null && item.At > _lastTime && item.At <= time)
                {
                    item.Callback();
                }
                else if (item.Tween != null && time >= item.At)
                {
                    item.Tween.Goto(time - item.At);
                }
            }
            _lastTime = time;
        }
    }
}
