// Stand-in for DOTween's DG.Tweening.DOTween, DOVirtual and extension methods (plain, only what the game calls).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> _live = new List<Tween>();
        static DOTweenComponent _driver;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween t)
        {
            if (_driver == null)
            {
                // A destroyed driver means the world was torn down: its tweens go with it.
                _live.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _driver = go.AddComponent<DOTweenComponent>();
            }
            _live.Add(t);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            // Tweens made during this pass start next frame; those inside a Sequence are run by it.
            foreach (Tween t in _live.ToArray())
            {
                if (t.active && !t.inSequence)
                {
                    t.Advance(t.ignoreTimeScale ? unscaledDeltaTime : deltaTime);
                }
            }
            _live.RemoveAll(t => !t.active || t.inSequence);
        }
    }

    // The hidden object's behaviour that advances every tween once a frame.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new Tween(delay, null) { ignoreTimeScale = ignoreTimeScale, onEnd = callback };
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                t.active = false;
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration, false);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, false);
        }

        // As RotateMode.Fast: each axis takes the shorter way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration, true);
        }
    }
}
