// Stand-in for Unity's legacy Animation and AudioSource: named clips with a length whose play time advances with game time; nothing is animated or heard.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        // Unity reads it from the clip's curves; here the host sets it.
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0 ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        // Play state lives outside the component's fields, so that an instantiated copy starts stopped.
        private static readonly ConditionalWeakTable<Animation, List<AnimationState>> live = new ConditionalWeakTable<Animation, List<AnimationState>>();
        private List<AnimationClip> clips = new List<AnimationClip>();
        private List<string> clipNames = new List<string>();
        private AnimationClip defaultClip;

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        // Setting the default clip also adds it under its own name when it is not there yet.
        public AnimationClip clip
        {
            get { return defaultClip; }
            set
            {
                defaultClip = value;
                if (value != null && !clips.Contains(value))
                {
                    AddClip(value, value.name);
                }
            }
        }

        private List<AnimationState> States
        {
            get
            {
                List<AnimationState> states;
                if (!live.TryGetValue(this, out states))
                {
                    states = new List<AnimationState>();
                    for (int i = 0; i < clips.Count; i++)
                    {
                        states.Add(new AnimationState(clipNames[i], clips[i]));
                    }
                    live.Add(this, states);
                }
                return states;
            }
        }

        public AnimationState this[string name]
        {
            get { return States.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return States.Exists(s => s.enabled); }
        }

        public AnimationClip GetClip(string name)
        {
            int i = clipNames.IndexOf(name);
            return i >= 0 ? clips[i] : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = clipNames.IndexOf(newName);
            if (i >= 0)
            {
                clips[i] = clip;
                AnimationState state = this[newName];
                state.clip = clip;
                state.enabled = false;
                state.time = 0;
                return;
            }
            clips.Add(clip);
            clipNames.Add(newName);
            States.Add(new AnimationState(newName, clip));
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        public bool Play()
        {
            int i = clips.IndexOf(defaultClip);
            return i >= 0 && Play(clipNames[i]);
        }

        // Stops the other states; a state already playing goes on, a stopped one starts from 0.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in States)
            {
                if (other != state)
                {
                    other.enabled = false;
                    other.time = 0;
                }
            }
            if (!state.enabled)
            {
                state.time = 0;
                state.enabled = true;
            }
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in States)
            {
                state.enabled = false;
                state.time = 0;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.enabled = false;
                state.time = 0;
            }
        }

        private void OnEnable()
        {
            if (playAutomatically && defaultClip != null && !isPlaying)
            {
                Play();
            }
        }

        private void Update()
        {
            foreach (AnimationState state in States)
            {
                if (!state.enabled)
                {
                    continue;
                }
                state.time += Time.deltaTime * state.speed;
                WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode
                    : state.clip != null && state.clip.wrapMode != WrapMode.Default ? state.clip.wrapMode : wrapMode;
                if (mode == WrapMode.Default || mode == WrapMode.Once)
                {
                    if (state.time >= state.length)
                    {
                        state.enabled = false;
                        state.time = 0;
                    }
                }
                else if (mode == WrapMode.ClampForever && state.time > state.length)
                {
                    state.time = state.length;
                }
            }
        }
    }

    public class AudioClip : Object
    {
        // Unity reads it from the sound data; here the host sets it.
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private float position;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public float time
        {
            get { return position; }
            set { position = Mathf.Clamp(value, 0f, clip != null ? clip.length : 0f); }
        }

        // From the current time; a sound already playing starts again.
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (isPlaying)
            {
                position = 0;
            }
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            position = 0;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            isPlaying = false;
        }

        private void Update()
        {
            if (!isPlaying || clip == null)
            {
                return;
            }
            // Play time advances by Time.deltaTime here, while Unity plays sound on its own audio
            // clock, so Time.timeScale does not pause or slow it.
            position += Time.deltaTime;
            if (position >= clip.length)
            {
                if (loop && clip.length > 0)
                {
                    position %= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
