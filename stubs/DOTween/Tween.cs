// Stand-in for DOTween (not the real plug-in): tweens advanced each frame by a hidden updater object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public bool active { get; internal set; } = true;
        internal float duration, elapsed;
        internal AnimationCurve ease;

        internal Tween(float duration)
        {
            this.duration = duration;
            DOTweenUpdater.Add(this);
        }

        internal abstract bool TargetAlive { get; }

        // Advances by dt; returns the time left over once complete, or -1 while running.
        internal virtual float Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < duration)
            {
                float t = elapsed / duration;
                Apply(ease != null ? ease.Evaluate(t) : 1 - (1 - t) * (1 - t));
                return -1;
            }
            Apply(ease != null ? ease.Evaluate(1) : 1);
            return Complete(elapsed - duration);
        }

        internal float Complete(float left)
        {
            active = false;
            onComplete?.Invoke();
            return left;
        }

        internal virtual void Apply(float t) { }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(duration) { }
    }

    sealed class TweenerCore : Tweener
    {
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> begin;
        Action<float> apply;

        internal TweenerCore(UnityEngine.Object target, float duration, Func<Action<float>> begin) : base(duration)
        {
            this.target = target;
            this.begin = begin;
        }

        internal override bool TargetAlive => target != null;

        internal override void Apply(float t) => (apply ??= begin())(t);
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        int index;

        internal Sequence() : base(0) { }

        internal override bool TargetAlive => items.TrueForAll(t => t.TargetAlive);

        /// <summary>
        /// The sequence's own ease is ignored, unlike DOTween, which can ease a whole sequence.
        /// Each appended tween still keeps its own ease.
        /// </summary>
        internal override float Advance(float dt)
        {
            for (; index < items.Count; index++)
                if ((dt = items[index].Advance(dt)) < 0)
                    return -1;
            return Complete(dt);
        }
    }

    sealed class DOTweenUpdater : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenUpdater instance;

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenUpdater>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active)
                    continue;
                if (!t.TargetAlive)
                    t.active = false;
                else
                    t.Advance(Time.deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
