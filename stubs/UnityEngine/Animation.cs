// Stand-in for Unity's Animator. Clips are placeholders declared in the prefab (name, length, loop, events, and
// "next": the state a finished clip goes on to, as a controller's exit transition would); a playing clip fires its
// events (SendMessage(function, string)) when its time passes them. Integer parameters are kept.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool isLooping;
        public string next;
        List<AnimationEvent> mEvents = new List<AnimationEvent>();
        public AnimationEvent[] events
        {
            get { return mEvents.ToArray(); }
            set { mEvents = value == null ? new List<AnimationEvent>() : value.ToList(); }
        }
        public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
    }

    public class RuntimeAnimatorController : Object
    {
        internal List<AnimationClip> mClips = new List<AnimationClip>();
        public AnimationClip[] animationClips { get { return mClips.ToArray(); } }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        RuntimeAnimatorController mController;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return mController; }
            set { mController = value; mClips = value == null ? new List<AnimationClip>() : value.mClips; }
        }
        public AnimationClip this[string name] { get { return mClips.FirstOrDefault(c => c.name == name); } }
    }

    public struct AnimatorStateInfo
    {
        internal string mName;
        public float length;
        public float normalizedTime;
        public bool IsName(string name) { return mName == name; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string state;
        [NonSerialized] AnimationClip mClip;
        [NonSerialized] string mState;
        [NonSerialized] float mTime, mFired;
        [NonSerialized] Dictionary<string, int> mInts = new Dictionary<string, int>();

        // The state playing now (a stand-in addition, for the host's screen dump).
        public string CurrentState { get { return mState; } }

        internal void LoadClips(JsonElement clips)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "controller" };
            foreach (JsonElement c in clips.EnumerateArray())
            {
                AnimationClip clip = new AnimationClip { name = c.GetProperty("name").GetString(), length = c.GetProperty("length").GetSingle() };
                if (c.TryGetProperty("loop", out JsonElement loop)) clip.isLooping = loop.GetBoolean();
                if (c.TryGetProperty("next", out JsonElement next)) clip.next = next.GetString();
                if (c.TryGetProperty("events", out JsonElement evts))
                    foreach (JsonElement e in evts.EnumerateArray())
                        clip.AddEvent(new AnimationEvent
                        {
                            time = e.GetProperty("time").GetSingle(),
                            functionName = e.GetProperty("function").GetString(),
                            stringParameter = e.TryGetProperty("string", out JsonElement s) ? s.GetString() : null
                        });
                controller.mClips.Add(clip);
            }
            runtimeAnimatorController = controller;
        }

        void Awake() { if (!string.IsNullOrEmpty(state)) Play(state); }

        /// <summary>
        /// The layer and the layer argument are ignored in this stub; Unity plays the state on the
        /// given layer or, for -1, on the first layer that has it.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            AnimationClip clip = runtimeAnimatorController == null ? null : runtimeAnimatorController.mClips.FirstOrDefault(c => c.name == stateName);
            if (clip == null) { Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName + " (" + name + ")"); return; }
            mClip = clip; mState = stateName;
            mTime = normalizedTime * clip.length; mFired = mTime - 1E-6f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // In this stub a looping clip's time wraps, so normalizedTime stays below 1; in Unity
            // its integer part counts the completed loops. The layerIndex argument is ignored.
            return new AnimatorStateInfo { mName = mState, length = mClip == null ? 0 : mClip.length, normalizedTime = mClip == null || mClip.length <= 0 ? 0 : mTime / mClip.length };
        }
        /// <summary>
        /// Any name is stored in this stub; Unity logs a warning when the parameter does not exist
        /// in the controller.
        /// </summary>
        public void SetInteger(string name, int value) { mInts[name] = value; }
        public int GetInteger(string name) { return mInts.TryGetValue(name, out int v) ? v : 0; }

        void Update()
        {
            if (mClip == null) return;
            AnimationClip clip = mClip;
            mTime += Time.deltaTime * speed;
            float end = clip.isLooping || clip.length <= 0 ? mTime : Math.Min(mTime, clip.length);
            foreach (AnimationEvent e in clip.events)
                if (e.time > mFired && e.time <= end && ReferenceEquals(mClip, clip)) gameObject.SendMessage(e.functionName, e.stringParameter);
            if (!ReferenceEquals(mClip, clip)) return;
            mFired = end;
            if (mTime < clip.length) return;
            if (clip.isLooping && clip.length > 0) { mTime -= clip.length; mFired = -1E-6f; }
            else if (!string.IsNullOrEmpty(clip.next)) Play(clip.next);
            else mTime = clip.length;
        }
    }
}
