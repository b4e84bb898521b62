// Stand-in for Unity 4's animation state holders (Animation, AnimationState, AnimationClip, Animator): keep states and parameters, move nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    // Time runs from Time.time while the state is enabled; a clip that doesn't loop stops once its length has passed.
    public class AnimationState
    {
        float baseTime, startedAt;
        bool on;

        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }
        public bool enabled
        {
            get { return on && (Loops || time < length); }
            set { if (value && !enabled) time = 0f; on = value; }
        }
        public float time
        {
            get { return on ? baseTime + (Time.time - startedAt) * speed : baseTime; }
            set { baseTime = value; startedAt = Time.time; }
        }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        WrapMode wrap;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode
        {
            get { return wrap; }
            set { wrap = value; foreach (AnimationState s in states) s.wrapMode = value; }
        }
        public bool isPlaying { get { return states.Exists(s => s.enabled); } }

        // The stand-in has no clip files: a name the game asks for gets an empty state of its own.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = states.Find(x => x.name == name);
                if (s == null)
                {
                    s = new AnimationState { name = name, clip = new AnimationClip { name = name }, wrapMode = wrap };
                    states.Add(s);
                }
                return s;
            }
        }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = this[animation];
            foreach (AnimationState s in states)
                if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer)) s.enabled = false;
            target.enabled = true;
            target.weight = 1f;
            return true;
        }
        /// <summary>
        /// Both overloads ignore fadeLength and switch at once with weight 1; Unity fades the other
        /// states out and this one in over the fade length, 0.3 seconds when none is given.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        /// <summary>
        /// The weight is set to targetWeight at once; Unity moves it there over fadeLength.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = this[animation];
            s.enabled = true;
            s.weight = targetWeight;
        }
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s = this[name]; s.enabled = false; s.time = 0f; }
        public bool IsPlaying(string name) { AnimationState s = states.Find(x => x.name == name); return s != null && s.enabled; }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; set; }
        public float normalizedTime { get; set; }
    }

    // Keeps the parameters the game sets; it has no state machine, so its current state is an empty one.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        /// <summary>
        /// The trigger stays true until SetBool clears it, as nothing consumes it here; in Unity a
        /// transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name) { bools[name] = true; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}
