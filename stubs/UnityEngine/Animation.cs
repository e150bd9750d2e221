// Stand-in for the Unity engine's legacy animation, which can't be had here. Nothing is posed: a
// playing state only moves its time by speed x deltaTime, and holds at 0 and at its length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Set by the host that builds the art; read-only in Unity.</summary>
        public float length = 1;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1;
        internal bool playing;

        public float length { get { return clip.length; } }

        public float normalizedTime { get { return time / length; } }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, clip = clip };
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state == null ? null : state.clip;
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return states.TryGetValue(name, out state) ? state : null;
            }
        }

        /// <summary>Plays clip from where its state stands; the other states stop and rewind.</summary>
        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            if (this[clip.name] == null || this[clip.name].clip != clip)
            {
                AddClip(clip, clip.name);
            }
            foreach (AnimationState state in states.Values)
            {
                if (state.name == clip.name)
                {
                    state.playing = true;
                }
                else
                {
                    state.playing = false;
                    state.time = 0;
                }
            }
            return true;
        }

        internal void Tick(float dt)
        {
            foreach (AnimationState state in states.Values)
            {
                if (state.playing)
                {
                    state.time = Mathf.Clamp(state.time + state.speed * dt, 0, state.length);
                }
            }
        }

        internal override void AfterClone()
        {
            var copies = new Dictionary<string, AnimationState>();
            foreach (AnimationState state in states.Values)
            {
                copies[state.name] = new AnimationState { name = state.name, clip = state.clip, time = state.time, speed = state.speed };
            }
            states = copies;
        }
    }
}
