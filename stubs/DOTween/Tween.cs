// Stand-in for DOTween's DG.Tweening.Tween / Tweener / Sequence (plain, only what the game calls).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        // Float frame times summed over a second may fall a hair short of it.
        const float Epsilon = 1e-4f;

        internal float duration;
        internal float elapsed;
        internal bool ignoreTimeScale;
        internal bool active = true;
        internal bool inSequence;
        internal object target;
        internal TweenCallback onEnd;       // the tween's own end (DelayedCall's callback)
        internal TweenCallback onComplete;

        internal Tween(float duration, object target)
        {
            this.duration = Math.Max(0f, duration);
            this.target = target;
            DOTween.Add(this);
        }

        // The target is a Transform destroyed since: the tween dies silently.
        internal bool TargetGone
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return (object)o != null && o == null;
            }
        }

        internal bool Done { get { return elapsed >= duration - Epsilon; } }

        // Moves the tween to time t (0..duration); false when it ended by an exception.
        internal virtual bool Goto(float t)
        {
            return true;
        }

        // Advances by dt; returns true when the tween is over (completed, killed or failed).
        internal bool Advance(float dt)
        {
            if (!active)
            {
                return true;
            }
            if (TargetGone)
            {
                active = false;
                return true;
            }
            elapsed = Math.Min(elapsed + dt, duration);
            if (!Goto(Done ? duration : elapsed))
            {
                active = false;
                return true;
            }
            if (!Done)
            {
                return false;
            }
            active = false;
            if (Run(onEnd))
            {
                Run(onComplete);
            }
            return true;
        }

        internal static bool Run(TweenCallback cb)
        {
            if (cb == null)
            {
                return true;
            }
            try
            {
                cb();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> _get;
        readonly Action<Vector3> _set;
        readonly Vector3 _end;
        readonly bool _angles;
        Vector3 _start;
        bool _started;

        // angles: values are euler angles, each axis takes the shorter way round.
        internal Tweener(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool angles)
            : base(duration, target)
        {
            _get = get;
            _set = set;
            _end = end;
            _angles = angles;
        }

        internal override bool Goto(float t)
        {
            if (!_started)
            {
                // As DOTween, the start value is read when the tween first runs.
                _started = true;
                _start = _get();
            }
            float k = duration > 0 ? t / duration : 1f;
            Vector3 d = _end - _start;
            if (_angles)
            {
                d = new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
            }
            // Progress here is linear in time, unlike DOTween, whose tweens default to the OutQuad
            // ease. At half its duration, a move is half-way here but three quarters of the way in
            // DOTween.
            Vector3 v = k >= 1f && !_angles ? _end : _start + d * k;
            _set(v);
            return true;
        }

        static float Wrap(float a)
        {
            a %= 360f;
            return a > 180f ? a - 360f : a < -180f ? a + 360f : a;
        }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _tweens = new List<KeyValuePair<float, Tween>>();
        readonly List<KeyValuePair<float, TweenCallback>> _callbacks = new List<KeyValuePair<float, TweenCallback>>();
        float _appendAt;
        int _nextCallback;

        internal Sequence() : base(0f, null)
        {
        }

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            _tweens.Add(new KeyValuePair<float, Tween>(_appendAt, t));
            _appendAt += t.duration;
            duration = Math.Max(duration, _appendAt);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            int i = _callbacks.FindLastIndex(c => c.Key <= atPosition) + 1;
            _callbacks.Insert(i, new KeyValuePair<float, TweenCallback>(atPosition, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override bool Goto(float t)
        {
            foreach (var p in _tweens)
            {
                Tween tw = p.Value;
                if (!tw.active || t < p.Key)
                {
                    continue;
                }
                if (tw.Advance(t - p.Key - tw.elapsed) && tw.active == false && !tw.Done)
                {
                    return false;
                }
            }
            while (_nextCallback < _callbacks.Count && _callbacks[_nextCallback].Key <= t + 1e-4f)
            {
                if (!Run(_callbacks[_nextCallback++].Value))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
