// Stand-in for the HOTween v1 tweening library (Holoville.HOTween, .Core, .Plugins; the library is not on these machines).
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}

namespace Holoville.HOTween.Plugins
{
    internal static class PluginsPlaceholder
    {
    }
}

namespace Holoville.HOTween
{
    /// <summary>
    /// Only ten ease types exist in this stub, while HOTween's enum has many more, such as Linear
    /// and the other In, Out and InOut curves.
    /// </summary>
    public enum EaseType
    {
        EaseOutQuad, EaseOutCubic, EaseOutExpo, EaseInOutSine, EaseOutCirc, EaseOutBack,
        EaseOutBounce, EaseInOutBounce, EaseInElastic, EaseOutElastic
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    /// <summary>
    /// This stub has only Update and TimeScaleIndependentUpdate, while HOTween also offers
    /// LateUpdate and FixedUpdate.
    /// </summary>
    public enum UpdateType
    {
        Update, TimeScaleIndependentUpdate
    }

    public interface IHOTweenComponent
    {
        void Kill();
    }

    public class TweenEvent
    {
        public object[] parms;
    }

    public class SequenceParms
    {
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal float delay;
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float easeParm = float.NaN;
        internal float easePeriod;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
        internal object[] onCompleteParms;
        internal TweenDelegate.TweenCallback onUpdate;

        public TweenParms Prop(string p_propName, object p_endVal) { props.Add(new KeyValuePair<string, object>(p_propName, p_endVal)); return this; }

        public TweenParms Delay(float p_delay) { delay = p_delay; return this; }

        public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }

        public TweenParms Ease(EaseType p_easeType, float p_overshoot)
        {
            ease = p_easeType;
            easeParm = p_overshoot;
            return this;
        }

        internal TweenParms Ease(EaseType p_easeType, float p_amplitude, float p_period)
        {
            ease = p_easeType;
            easeParm = p_amplitude;
            easePeriod = p_period;
            return this;
        }

        public TweenParms Loops(int p_loops, LoopType p_loopType)
        {
            loops = p_loops;
            loopType = p_loopType;
            return this;
        }

        public TweenParms UpdateType(UpdateType p_updateType) { updateType = p_updateType; return this; }

        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }

        // The first parameter after the callback is separate so that a parameter-less `delegate { }` only fits the overload above.
        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, object p_parm0, params object[] p_parms)
        {
            onCompleteWParms = p_function;
            object[] all = new object[1 + (p_parms == null ? 0 : p_parms.Length)];
            all[0] = p_parm0;
            if (p_parms != null) Array.Copy(p_parms, 0, all, 1, p_parms.Length);
            onCompleteParms = all;
            return this;
        }

        public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = p_function; return this; }
    }

    public class Tweener : IHOTweenComponent
    {
        private class PropTween
        {
            public FieldInfo field;
            public PropertyInfo property;
            public object start;
            public object end;
        }

        internal readonly object target;
        private readonly float duration;
        private readonly TweenParms p;
        private readonly bool isFrom;
        private readonly List<PropTween> props = new List<PropTween>();
        private float delayLeft;
        private float time;
        private bool started;
        internal bool done;
        internal bool killed;

        internal Tweener(object p_target, float p_duration, TweenParms p_parms, bool p_isFrom)
        {
            target = p_target;
            duration = p_duration;
            p = p_parms ?? new TweenParms();
            isFrom = p_isFrom;
            delayLeft = p.delay;
            foreach (KeyValuePair<string, object> kv in p.props)
            {
                PropTween pt = Find(p_target, kv.Key);
                if (pt == null)
                {
                    Debug.Log("HOTween: " + (p_target == null ? "null" : p_target.GetType().Name) + " has no field or property '" + kv.Key + "'");
                    continue;
                }
                pt.end = Convert(kv.Value, MemberType(pt));
                props.Add(pt);
            }
            if (isFrom)
            {
                // From: the given values become the start, the current ones the end; applied at once.
                foreach (PropTween pt in props)
                {
                    pt.start = pt.end;
                    pt.end = Get(pt);
                    Set(pt, pt.start);
                }
                started = true;
            }
        }

        private static PropTween Find(object obj, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = obj == null ? null : obj.GetType(); t != null; t = t.BaseType)
            {
                foreach (PropertyInfo pi in t.GetProperties(flags))
                {
                    if (pi.Name == name && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0)
                    {
                        return new PropTween { property = pi };
                    }
                }
                FieldInfo fi = t.GetField(name, flags);
                if (fi != null)
                {
                    return new PropTween { field = fi };
                }
            }
            return null;
        }

        private static Type MemberType(PropTween pt) { return pt.field != null ? pt.field.FieldType : pt.property.PropertyType; }

        private static object Convert(object value, Type type)
        {
            bool number = type == typeof(float) || type == typeof(int);
            return number && value is IConvertible && value.GetType() != type ? System.Convert.ChangeType(value, type) : value;
        }

        private object Get(PropTween pt) { return pt.field != null ? pt.field.GetValue(target) : pt.property.GetValue(target); }

        private void Set(PropTween pt, object value) { if (pt.field != null) pt.field.SetValue(target, value); else pt.property.SetValue(target, value); }

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object uo = target as UnityEngine.Object;
                return !ReferenceEquals(uo, null) && uo == null;
            }
        }

        internal float DeltaTime
        {
            get { return p.updateType == Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime; }
        }

        private float TotalTime
        {
            get { return p.loops < 0 ? float.PositiveInfinity : duration * Math.Max(1, p.loops); }
        }

        private void Startup()
        {
            if (started) return;
            started = true;
            foreach (PropTween pt in props) pt.start = Get(pt);
        }

        // Advances by dt seconds; returns true when the tween has ended (completed, killed or its target destroyed).
        internal bool Update(float dt)
        {
            if (killed || done) return true;
            if (TargetDestroyed)
            {
                killed = true;
                return true;
            }
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f) return false;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            Startup();
            time += dt;
            if (time >= TotalTime || duration <= 0f)
            {
                Finish();
                return true;
            }
            Apply();
            if (p.onUpdate != null) p.onUpdate();
            return false;
        }

        private void Apply()
        {
            float local = time;
            int loop = 0;
            if (duration > 0f)
            {
                loop = (int)Math.Floor(time / duration);
                local = time - loop * duration;
                if (p.loops > 0 && loop >= p.loops)
                {
                    loop = p.loops - 1;
                    local = duration;
                }
            }
            if (p.loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            float t = duration > 0f ? Ease(p.ease, local / duration, duration, p.easeParm, p.easePeriod) : 1f;
            foreach (PropTween pt in props) Set(pt, Lerp(pt.start, pt.end, t));
        }

        private void Finish()
        {
            time = p.loops < 0 ? duration : TotalTime;
            Apply();
            done = true;
            if (p.onUpdate != null) p.onUpdate();
            if (p.onComplete != null) p.onComplete();
            if (p.onCompleteWParms != null)
            {
                p.onCompleteWParms(new TweenEvent { parms = p.onCompleteParms });
            }
        }

        public void Complete()
        {
            if (killed || done || TargetDestroyed) return;
            delayLeft = 0f;
            Startup();
            Finish();
        }

        public void Kill() { killed = true; }

        private static object Lerp(object a, object b, float t)
        {
            if (a is float) return (float)a + ((float)b - (float)a) * t;
            if (a is int) return (int)Math.Round((int)a + ((int)b - (int)a) * (double)t);
            if (a is Vector2)
            {
                Vector2 u = (Vector2)a, v = (Vector2)b;
                return new Vector2(u.x + (v.x - u.x) * t, u.y + (v.y - u.y) * t);
            }
            if (a is Vector3)
            {
                Vector3 u = (Vector3)a, v = (Vector3)b;
                return new Vector3(u.x + (v.x - u.x) * t, u.y + (v.y - u.y) * t, u.z + (v.z - u.z) * t);
            }
            if (a is Color)
            {
                Color u = (Color)a, v = (Color)b;
                return new Color(u.r + (v.r - u.r) * t, u.g + (v.g - u.g) * t, u.b + (v.b - u.b) * t, u.a + (v.a - u.a) * t);
            }
            if (a is Quaternion)
            {
                Quaternion u = (Quaternion)a, v = (Quaternion)b;
                float sign = u.x * v.x + u.y * v.y + u.z * v.z + u.w * v.w < 0f ? -1f : 1f;
                float x = u.x + (sign * v.x - u.x) * t, y = u.y + (sign * v.y - u.y) * t;
                float z = u.z + (sign * v.z - u.z) * t, w = u.w + (sign * v.w - u.w) * t;
                float len = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
                return len > 0f ? new Quaternion(x / len, y / len, z / len, w / len) : v;
            }
            // In this stub, any other type snaps from its start value to its end value at the
            // finish, whereas HOTween's plugins also tween types such as Rect and string.
            return t >= 1f ? b : a;
        }

        // Robert Penner's easing equations over t in 0..1 (change 1); period is in seconds like HOTween's.
        private static float Ease(EaseType ease, float t, float d, float parm, float period)
        {
            const double TwoPi = Math.PI * 2;
            switch (ease)
            {
                case EaseType.EaseOutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case EaseType.EaseOutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case EaseType.EaseInOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case EaseType.EaseOutCirc:
                    t -= 1f;
                    return (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case EaseType.EaseOutBack:
                    float s = float.IsNaN(parm) ? 1.70158f : parm;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case EaseType.EaseOutBounce:
                    return Bounce(t);
                case EaseType.EaseInOutBounce:
                    return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
                case EaseType.EaseInElastic:
                case EaseType.EaseOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    float p = period > 0f && d > 0f ? period / d : 0.3f;
                    float a = float.IsNaN(parm) ? 0f : parm;
                    double off;
                    if (a < 1f)
                    {
                        a = 1f;
                        off = p / 4f;
                    }
                    else off = p / TwoPi * Math.Asin(1f / a);
                    if (ease == EaseType.EaseOutElastic) return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - off) * TwoPi / p) + 1);
                    t -= 1f;
                    return (float)(-(a * Math.Pow(2, 10 * t) * Math.Sin((t - off) * TwoPi / p)));
                default:
                    return -t * (t - 2f);
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public class Sequence : IHOTweenComponent
    {
        private readonly List<Tweener> items = new List<Tweener>();
        private int index;
        private bool playing;
        internal bool killed;

        /// <summary>
        /// The parameters are ignored here because SequenceParms is empty, while HOTween's
        /// SequenceParms carries settings such as loops and completion callbacks for the sequence.
        /// </summary>
        public Sequence(SequenceParms p_parms) { }

        public void Append(IHOTweenComponent p_twMember)
        {
            // Only Tweeners are kept here and an appended Sequence is dropped, whereas HOTween can
            // nest one Sequence inside another.
            Tweener tw = p_twMember as Tweener;
            if (tw != null)
            {
                HOTween.Remove(tw);
                items.Add(tw);
            }
        }

        public void Play()
        {
            if (!playing && !killed)
            {
                playing = true;
                HOTween.Add(this);
            }
        }

        public void Kill() { killed = true; foreach (Tweener tw in items) tw.Kill(); }

        internal void KillTarget(object p_target) { foreach (Tweener tw in items) if (ReferenceEquals(tw.target, p_target)) tw.Kill(); }

        // Runs the appended tweens one after another; returns true when all have ended.
        internal bool Update()
        {
            if (killed) return true;
            while (index < items.Count)
            {
                Tweener tw = items[index];
                if (!tw.Update(tw.DeltaTime)) return false;
                index++;
                if (!tw.killed) return index >= items.Count;
            }
            return true;
        }
    }

    public static class HOTween
    {
        private static readonly List<object> tweens = new List<object>();
        private static HOTweenDriver driver;

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms) { return Add(new Tweener(p_target, p_duration, p_parms, false)); }

        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal) { return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal)); }

        public static Tweener From(object p_target, float p_duration, TweenParms p_parms) { return Add(new Tweener(p_target, p_duration, p_parms, true)); }

        // As HOTween v1: a From tween with an elastic ease, so the props swing from the given values and settle on their current ones.
        public static Tweener Shake(object p_target, float p_duration, TweenParms p_parms, float p_amplitude, float p_period) { return From(p_target, p_duration, (p_parms ?? new TweenParms()).Ease(EaseType.EaseOutElastic, p_amplitude, p_period)); }

        public static void Kill(object p_target)
        {
            foreach (object o in tweens)
            {
                Tweener tw = o as Tweener;
                if (tw != null && ReferenceEquals(tw.target, p_target)) tw.Kill();
                else if (o is Sequence) ((Sequence)o).KillTarget(p_target);
            }
        }

        public static List<IHOTweenComponent> GetAllTweens()
        {
            List<IHOTweenComponent> list = new List<IHOTweenComponent>();
            foreach (object o in tweens)
            {
                Tweener tw = o as Tweener;
                Sequence seq = o as Sequence;
                if ((tw != null && !tw.killed && !tw.done) || (seq != null && !seq.killed)) list.Add((IHOTweenComponent)o);
            }
            return list;
        }

        internal static Tweener Add(Tweener tw) { Add((object)tw); return tw; }

        internal static void Add(object tween)
        {
            if (driver == null)
            {
                // First use, or the driver went with an engine reset: start afresh.
                tweens.Clear();
                GameObject go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<HOTweenDriver>();
            }
            tweens.Add(tween);
        }

        internal static void Remove(Tweener tw) { tweens.Remove(tw); }

        internal static void Step(HOTweenDriver from)
        {
            if (from != driver) return;
            foreach (object o in tweens.ToArray())
            {
                Tweener tw = o as Tweener;
                bool ended = tw != null ? tw.Update(tw.DeltaTime) : ((Sequence)o).Update();
                if (ended) tweens.Remove(o);
            }
        }
    }

    internal class HOTweenDriver : MonoBehaviour
    {
        private void Update() { HOTween.Step(this); }
    }
}
