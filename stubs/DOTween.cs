// Small replacement for DOTween (DG.Tweening) with the tweens the scripts start, really run: each goes
// from the value at its start to its end value and lands on it exactly. Engine.Frame advances them.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType
    {
        Yoyo,
    }

    public enum Ease
    {
        OutQuad,
        Linear,
    }

    public class Tweener
    {
        private static readonly List<Tweener> _running = new();

        private readonly Component _target;
        private readonly float _duration;
        private readonly Action<float> _apply;
        private float _elapsed;
        // Every second loop goes back; one loop is a plain tween.
        private int _loops = 1;
        private Ease _ease;
        private Action _onComplete;

        internal Tweener(Component target, float duration, Action<float> apply)
        {
            _target = target;
            _duration = duration;
            _apply = apply;
            _running.Add(this);
        }

        /// <summary>
        /// A count of -1, which DOTween treats as endless looping, ends on the first step here,
        /// landing on the end value and completing.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            _loops = loops;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        public bool IsActive() => _running.Contains(this);

        public void Kill() => _running.Remove(this);

        internal static int Kill(Component target) => _running.RemoveAll(tween => tween._target == target);

        internal static void Step(float deltaTime)
        {
            _running.RemoveAll(tween => tween._target.Destroyed);
            foreach (var tween in _running.ToArray())
            {
                if (tween.IsActive())
                {
                    tween.Advance(deltaTime);
                }
            }
        }

        private void Advance(float deltaTime)
        {
            _elapsed += deltaTime;
            if (_elapsed >= _duration * _loops - 1e-4f)
            {
                _apply(_loops % 2 == 0 ? 0 : 1);
                Kill();
                _onComplete?.Invoke();
                return;
            }
            int loop = (int)(_elapsed / _duration);
            float progress = loop % 2 == 1 ? 1 + loop - _elapsed / _duration : _elapsed / _duration - loop;
            _apply(_ease == Ease.Linear ? progress : progress * (2 - progress));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) => To(target, target.position, endValue, duration, v => target.position = v);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            To(target, target.position, new Vector3(0, endValue, 0), duration, v => target.position = new Vector3(target.position.x, v.y, target.position.z));

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) => To(target, target.eulerAngles, endValue, duration, v => target.eulerAngles = v);

        public static Tweener DOFade(this TextMeshPro target, float endValue, float duration) => To(target, target.color, endValue, duration, c => target.color = c);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) => To(target, target.color, endValue, duration, c => target.color = c);

        public static Tweener DOColor(this Image target, Color endValue, float duration) => To(target, target.color, endValue, duration, c => target.color = c);

        public static int DOKill(this Transform target) => Tweener.Kill(target);

        private static float Lerp(float from, float to, float k) => k >= 1 ? to : from + (to - from) * k;

        private static Tweener To(Component target, Vector3 from, Vector3 to, float duration, Action<Vector3> set) =>
            new Tweener(target, duration, k => set(new Vector3(Lerp(from.x, to.x, k), Lerp(from.y, to.y, k), Lerp(from.z, to.z, k))));

        private static Tweener To(Component target, Color from, Color to, float duration, Action<Color> set) =>
            new Tweener(target, duration, k => set(new Color(Lerp(from.r, to.r, k), Lerp(from.g, to.g, k), Lerp(from.b, to.b, k), Lerp(from.a, to.a, k))));

        private static Tweener To(Component target, Color from, float alpha, float duration, Action<Color> set) =>
            To(target, from, new Color(from.r, from.g, from.b, alpha), duration, set);
    }
}
