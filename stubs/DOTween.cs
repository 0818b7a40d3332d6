// Stands in for DOTween: tweens step on the engine's frame loop, from the value read when they start to the end value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only six eases are defined in this stub, while DOTween's Ease also has others such as
    /// InQuad, OutBounce and InOutElastic, so code built against it cannot name those.
    /// </summary>
    public enum Ease { OutQuad, Linear, InBack, OutBack, InOutCubic, OutExpo }
    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, paused, killed, started, done;
        internal TweenCallback onComplete, onStepComplete;
        internal Action startup;
        internal Action<float> apply;

        static float Eval(Ease e, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10f * t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        void Finish()
        {
            done = true;
            onStepComplete?.Invoke();
            if (!killed) onComplete?.Invoke();
            killed = true;
        }

        internal void Step(float dt)
        {
            if (!started) { started = true; startup(); }
            elapsed += dt;
            while (elapsed >= duration)
            {
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    apply(loopType == LoopType.Yoyo && loopsDone % 2 == 0 ? Eval(ease, 0f) : Eval(ease, 1f));
                    Finish();
                    return;
                }
                elapsed -= duration;
                onStepComplete?.Invoke();
                if (killed) return;
            }
            float p = elapsed / duration;
            apply(Eval(ease, loopType == LoopType.Yoyo && loopsDone % 2 == 1 ? 1f - p : p));
        }

        internal void Complete()
        {
            if (done) return;
            if (!started) { started = true; startup(); }
            int last = loops < 0 ? loopsDone : loops - 1;
            apply(loopType == LoopType.Yoyo && last % 2 == 1 ? Eval(ease, 0f) : Eval(ease, 1f));
            Finish();
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }

    static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner()
        {
            EngineHost.FrameTick += Tick;
            EngineHost.OnReset += () => tweens.Clear();
        }

        static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) { t.killed = true; continue; }
                if (t.paused) continue;
                if (t.duration <= 0f) t.Complete();
                else t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }

        // start() reads the start value; lerp(t) applies the value at eased progress t. A zero duration applies the end at once.
        internal static Tweener Add(UnityEngine.Object target, float duration, Action start, Action<float> lerp)
        {
            var t = new Tweener { target = target, duration = duration, startup = start, apply = lerp };
            tweens.Add(t);
            if (duration <= 0f) { t.started = true; start(); lerp(1f); }
            return t;
        }

        internal static int ForTarget(UnityEngine.Object target, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && ReferenceEquals(t.target, target)) { action(t); n++; }
            return n;
        }

        // Value tweens of a vector or colour: from the start read when the tween starts to the end.
        internal static Tweener To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero;
            return Add(target, duration, () => from = get(), p => set(Vector3.LerpUnclamped(from, end, p)));
        }

        internal static Tweener To(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float from = 0f;
            return Add(target, duration, () => from = get(), p => set(from + (end - from) * p));
        }

        internal static Tweener ToColor(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color end, float duration, bool alphaOnly)
        {
            Color from = Color.clear;
            return Add(target, duration, () => from = get(), p =>
            {
                if (alphaOnly) { var c = get(); c.a = from.a + (end.a - from.a) * p; set(c); }
                else set(Color.LerpUnclamped(from, end, p));
            });
        }

        // Punch: swings vibrato times around the start, shrinking, and comes back to it.
        internal static Tweener Punch(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 from = Vector3.zero;
            return Add(target, duration, () => from = get(), p =>
            {
                float s = (float)Math.Sin(Math.PI * Math.Max(1, vibrato) * p) * (1f - p);
                set(from + punch * (s < 0 ? s * elasticity : s));
            });
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Shortest(Vector3 from, Vector3 to)
        {
            float D(float a, float b) { float d = (b - a) % 360f; if (d > 180f) d -= 360f; if (d < -180f) d += 360f; return a + d; }
            return new Vector3(D(from.x, to.x), D(from.y, to.y), D(from.z, to.z));
        }

        public static Tweener DOScale(this Transform t, float end, float duration) => DOScale(t, new Vector3(end, end, end), duration);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) => TweenRunner.To(t, () => t.localScale, v => t.localScale = v, end, duration);
        public static Tweener DOScaleX(this Transform t, float end, float duration) => TweenRunner.To(t, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, end, duration);
        public static Tweener DOMove(this Transform t, Vector3 end, float duration) => TweenRunner.To(t, () => t.position, v => t.position = v, end, duration);
        public static Tweener DOMoveX(this Transform t, float end, float duration) => TweenRunner.To(t, () => t.position.x, x => { var v = t.position; v.x = x; t.position = v; }, end, duration);
        public static Tweener DOMoveY(this Transform t, float end, float duration) => TweenRunner.To(t, () => t.position.y, y => { var v = t.position; v.y = y; t.position = v; }, end, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) => TweenRunner.To(t, () => t.localPosition, v => t.localPosition = v, end, duration);
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) => TweenRunner.To(t, () => t.localPosition.x, x => { var v = t.localPosition; v.x = x; t.localPosition = v; }, end, duration);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) => TweenRunner.To(t, () => t.localPosition.y, y => { var v = t.localPosition; v.y = y; t.localPosition = v; }, end, duration);

        // Turns the shorter way to the end angles, which are set exactly at the end.
        public static Tweener DORotate(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero, to = end;
            return TweenRunner.Add(t, duration, () => { from = t.eulerAngles; to = Shortest(from, end); },
                p => t.eulerAngles = p == 1f ? end : Vector3.LerpUnclamped(from, to, p));
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => TweenRunner.Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => TweenRunner.Punch(t, () => t.localPosition, v => t.localPosition = v, punch, duration, vibrato, elasticity);
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => TweenRunner.Punch(t, () => t.eulerAngles, v => t.eulerAngles = v, punch, duration, vibrato, elasticity);

        // Shake: the position jumps around the start vibrato times, fading out, and comes back to it.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return TweenRunner.Add(t, duration, () => from = t.localPosition, p =>
            {
                // The randomness argument is never read: each shake follows this fixed sine and
                // cosine path in x and y, while DOTween varies the shake direction by randomness.
                double a = 2 * Math.PI * vibrato * p;
                var v = p >= 1f ? from : from + new Vector3((float)Math.Sin(a * 1.3), (float)Math.Cos(a), 0f) * strength * (1f - p);
                t.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), v.z) : v;
            });
        }

        public static Tweener DOFade(this Image g, float end, float duration) => TweenRunner.ToColor(g, () => g.color, c => g.color = c, new Color(0, 0, 0, end), duration, true);
        public static Tweener DOFade(this Text g, float end, float duration) => TweenRunner.ToColor(g, () => g.color, c => g.color = c, new Color(0, 0, 0, end), duration, true);
        public static Tweener DOFade(this SpriteRenderer g, float end, float duration) => TweenRunner.ToColor(g, () => g.color, c => g.color = c, new Color(0, 0, 0, end), duration, true);
        public static Tweener DOColor(this Image g, Color end, float duration) => TweenRunner.ToColor(g, () => g.color, c => g.color = c, end, duration, false);
        public static Tweener DOColor(this Text g, Color end, float duration) => TweenRunner.ToColor(g, () => g.color, c => g.color = c, end, duration, false);
        public static Tweener DOFillAmount(this Image g, float end, float duration) => TweenRunner.To(g, () => g.fillAmount, f => g.fillAmount = f, end, duration);
        public static Tweener DOOrthoSize(this Camera c, float end, float duration) => TweenRunner.To(c, () => c.orthographicSize, f => c.orthographicSize = f, end, duration);

        public static int DOKill(this Component target, bool complete = false)
            => TweenRunner.ForTarget(target, t => { if (complete) t.Complete(); t.killed = true; });
        public static int DOPause(this Component target) => TweenRunner.ForTarget(target, t => t.paused = true);
    }
}
