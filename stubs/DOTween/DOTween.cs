// Stand-in for the DOTween tweening library: DOTween.To(setter, from, to, seconds), SetEase, OnComplete, SetLink, run on engine frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void DOSetter<T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { Linear }

    public static class DOTween
    {
        static readonly List<Tweener> running = new List<Tweener>();

        static DOTween() { Host.Tick += Update; }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            var t = new Tweener(setter, startValue, endValue, duration);
            running.Add(t);
            return t;
        }

        // Once a frame: each tween moves on by Time.deltaTime; one whose target is destroyed is dropped.
        static void Update()
        {
            foreach (var t in running.ToArray())
            {
                if (t.TargetDestroyed()) { running.Remove(t); continue; }
                if (t.Step(Time.deltaTime)) { running.Remove(t); t.Complete(); }
            }
        }
    }

    public class Tweener
    {
        readonly DOSetter<float> setter;
        readonly float from, to, duration;
        readonly List<UnityEngine.Object> targets = new List<UnityEngine.Object>();
        float elapsed;
        Ease ease = Ease.Linear;
        TweenCallback onComplete;

        internal Tweener(DOSetter<float> setter, float from, float to, float duration)
        {
            this.setter = setter;
            this.from = from;
            this.to = to;
            this.duration = duration;
            // The target is whatever engine object the setter works on (its captured variables), as the tween
            // of a destroyed object stops in Unity.
            object closure = setter.Target;
            if (closure is UnityEngine.Object o) targets.Add(o);
            else if (closure != null)
                foreach (var f in closure.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(closure) is UnityEngine.Object u) targets.Add(u);
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        // The tween is killed once that object is destroyed.
        public Tweener SetLink(GameObject gameObject) { targets.Add(gameObject); return this; }

        internal bool TargetDestroyed()
        {
            foreach (var t in targets) if (!t) return true;
            return false;
        }

        // Returns true when the tween has reached its end.
        internal bool Step(float dt)
        {
            elapsed += dt;
            float p = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            setter(from + (to - from) * EaseCurve.Evaluate(ease, p));
            return p >= 1;
        }

        internal void Complete() { if (onComplete != null) onComplete(); }
    }
}

namespace DG.Tweening.Plugins
{
    internal static class EaseCurve
    {
        // Ease.Linear is the only curve the game names.
        public static float Evaluate(Ease ease, float p) { return p; }
    }
}
