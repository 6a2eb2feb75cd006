// Stand-in for Unity's legacy Animation component with AnimationState, AnimationClip, AnimationEvent and
// WrapMode. No curves are sampled; what is real is the timing: each playing state's time advances in the
// player loop by its speed, Once clips stop (and rewind) at their end, Loop/PingPong/ClampForever keep
// playing, queued clips start when the others complete, a cross-fade stops the others when its fade is
// over, and AnimationEvents call their function on the GameObject (by SendMessage) when time passes them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    /// <summary>A function to call on the GameObject when a clip's time passes <c>time</c>.</summary>
    [Serializable]
    public class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length = 1f;
        [SerializeField] private WrapMode m_WrapMode;
        [SerializeField] private List<AnimationEvent> m_Events = new List<AnimationEvent>();

        /// <summary>A clip with no curves; its length is 1 second until the host sets it.</summary>
        public AnimationClip()
        {
        }

        /// <summary>Seconds (read-only in Unity; settable here so that a test or the host can give a clip its length).</summary>
        public float length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        /// <summary>Adds a copy of the event (Unity stores events by value), kept in time order.</summary>
        public void AddEvent(AnimationEvent evt)
        {
            AnimationEvent copy = new AnimationEvent
            {
                functionName = evt.functionName,
                time = evt.time,
                stringParameter = evt.stringParameter,
                floatParameter = evt.floatParameter,
                intParameter = evt.intParameter,
                objectReferenceParameter = evt.objectReferenceParameter,
            };
            int index = m_Events.Count;
            while (index > 0 && m_Events[index - 1].time > copy.time)
            {
                index--;
            }
            m_Events.Insert(index, copy);
        }

        internal List<AnimationEvent> Events { get { return m_Events; } }
    }

    /// <summary>The playback state of one clip in an Animation.</summary>
    public class AnimationState
    {
        private readonly AnimationClip m_Clip;
        private readonly string m_Name;

        /// <summary>Weight change per second while cross-fading (negative: fading out, stopped at 0).</summary>
        internal float m_FadeSpeed;

        /// <summary>True from the moment it starts until its first advance, so that events at its start time fire.</summary>
        internal bool m_Fresh;

        /// <summary>Set by the last advance: the clip reached its end (or a loop ended) in that frame.</summary>
        internal bool m_Completed;

        internal AnimationState(AnimationClip clip, string name, WrapMode wrapMode)
        {
            m_Clip = clip;
            m_Name = name;
            this.wrapMode = wrapMode;
            speed = 1f;
        }

        public AnimationClip clip { get { return m_Clip; } }

        public string name { get { return m_Name; } }

        public float length { get { return m_Clip.length; } }

        /// <summary>Seconds since the start; keeps growing through loops, as in Unity.</summary>
        public float time { get; set; }

        public float speed { get; set; }

        public WrapMode wrapMode { get; set; }

        /// <summary>Whether the state is playing (its time advances).</summary>
        public bool enabled { get; set; }

        public float weight { get; set; }
    }

    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Clip;
        [SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];
        [SerializeField] private WrapMode m_WrapMode;

        private readonly List<AnimationState> m_States = new List<AnimationState>();
        private readonly List<KeyValuePair<AnimationState, float>> m_Queue = new List<KeyValuePair<AnimationState, float>>();

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        /// <summary>Wrap mode for clips whose own is Default; setting it sets every state's.</summary>
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set
            {
                m_WrapMode = value;
                foreach (AnimationState state in m_States)
                {
                    state.wrapMode = value;
                }
            }
        }

        public bool isPlaying
        {
            get { return m_States.Exists(s => s.enabled); }
        }

        /// <summary>The state of the clip of that name (null when there is no such clip).</summary>
        public AnimationState this[string name]
        {
            get { return GetState(name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationClip named = clip;
            if (clip.name != newName)
            {
                named = new AnimationClip();
                named.name = newName;
                named.length = clip.length;
                named.wrapMode = clip.wrapMode;
                named.Events.AddRange(clip.Events);
            }
            m_States.RemoveAll(s => s.name == newName);
            List<AnimationClip> clips = new List<AnimationClip>(m_Clips);
            clips.RemoveAll(c => c != null && c.name == newName);
            clips.Add(named);
            m_Clips = clips.ToArray();
        }

        public AnimationClip GetClip(string name)
        {
            foreach (AnimationClip c in m_Clips)
            {
                if (c != null && c.name == name)
                {
                    return c;
                }
            }
            return m_Clip != null && m_Clip.name == name ? m_Clip : null;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = GetState(name);
            return state != null && state.enabled;
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            return m_Clip != null && Play(m_Clip.name);
        }

        /// <summary>Plays the clip from its current time (a stopped clip is at 0) and stops the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                return false;
            }
            m_Queue.Clear();
            StartState(state, 0f);
            return true;
        }

        /// <summary>Fades the clip in over fadeLength seconds while the others fade out and then stop.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            AnimationState state = Find(animation);
            if (state != null)
            {
                m_Queue.Clear();
                StartState(state, fadeLength);
            }
        }

        /// <summary>Plays the clip once the clips playing now have completed (at once if none plays).</summary>
        public AnimationState PlayQueued(string animation)
        {
            return Queue(animation, 0f);
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f)
        {
            return Queue(animation, fadeLength);
        }

        /// <summary>Stops and rewinds every clip.</summary>
        public void Stop()
        {
            m_Queue.Clear();
            foreach (AnimationState state in m_States)
            {
                StopState(state);
            }
        }

        public void Stop(string name)
        {
            AnimationState state = GetState(name);
            if (state != null)
            {
                StopState(state);
            }
        }

        /// <summary>Applies the current states to the object in Unity; there are no curves to apply here.</summary>
        public void Sample()
        {
        }

        //---------------------------------------------------------------------------------------------

        internal override void EngineUpdate(float deltaTime)
        {
            List<KeyValuePair<float, AnimationEvent>> toFire = new List<KeyValuePair<float, AnimationEvent>>();
            foreach (AnimationState state in m_States.ToArray())
            {
                state.m_Completed = false;
                if (!state.enabled)
                {
                    continue;
                }
                if (state.m_FadeSpeed != 0f)
                {
                    state.weight += state.m_FadeSpeed * deltaTime;
                    if (state.weight <= 0f)
                    {
                        StopState(state);
                        continue;
                    }
                    if (state.weight >= 1f)
                    {
                        state.weight = 1f;
                        state.m_FadeSpeed = 0f;
                    }
                }
                Advance(state, deltaTime * state.speed, toFire);
            }
            StartQueued();
            foreach (KeyValuePair<float, AnimationEvent> hit in toFire)
            {
                if (this == null)
                {
                    return;
                }
                Fire(hit.Value);
            }
        }

        private void Advance(AnimationState state, float delta, List<KeyValuePair<float, AnimationEvent>> toFire)
        {
            float from = state.time;
            float to = from + delta;
            float length = state.length;
            WrapMode mode = Effective(state);
            bool cyclic = (mode == WrapMode.Loop || mode == WrapMode.PingPong) && length > 0f;
            state.time = to;

            if (delta != 0f)
            {
                CollectEvents(state, from, to, cyclic, mode == WrapMode.PingPong, toFire);
                state.m_Fresh = false;
            }

            bool passedEnd = delta > 0f ? to >= length : (delta < 0f && to <= 0f);
            if (cyclic)
            {
                state.m_Completed = Math.Floor(from / length) != Math.Floor(to / length);
            }
            else if (passedEnd)
            {
                state.m_Completed = true;
                if (mode == WrapMode.Once)
                {
                    StopState(state);
                }
            }
        }

        /// <summary>Events whose time lies in (from, to] (or [from, to] on a state's first advance), in play order.</summary>
        private void CollectEvents(AnimationState state, float from, float to, bool cyclic, bool pingPong, List<KeyValuePair<float, AnimationEvent>> toFire)
        {
            List<AnimationEvent> events = state.clip.Events;
            if (events.Count == 0)
            {
                return;
            }
            float low = Math.Min(from, to);
            float high = Math.Max(from, to);
            List<KeyValuePair<float, AnimationEvent>> hits = new List<KeyValuePair<float, AnimationEvent>>();
            float period = pingPong ? 2f * state.length : state.length;
            long firstCycle = cyclic ? (long)Math.Floor(low / period) : 0;
            long lastCycle = cyclic ? (long)Math.Floor(high / period) : 0;
            for (long cycle = firstCycle; cycle <= lastCycle; cycle++)
            {
                float cycleStart = cyclic ? cycle * period : 0f;
                foreach (AnimationEvent evt in events)
                {
                    AddHit(hits, evt, cycleStart + evt.time, from, to, state.m_Fresh);
                    if (pingPong && evt.time > 0f && evt.time < state.length)
                    {
                        AddHit(hits, evt, cycleStart + period - evt.time, from, to, state.m_Fresh);
                    }
                }
            }
            hits.Sort((a, b) => to > from ? a.Key.CompareTo(b.Key) : b.Key.CompareTo(a.Key));
            toFire.AddRange(hits);
        }

        private static void AddHit(List<KeyValuePair<float, AnimationEvent>> hits, AnimationEvent evt, float at, float from, float to, bool fresh)
        {
            bool inRange = to > from
                ? (at > from || (fresh && at == from)) && at <= to
                : (at < from || (fresh && at == from)) && at >= to;
            if (inRange)
            {
                hits.Add(new KeyValuePair<float, AnimationEvent>(at, evt));
            }
        }

        /// <summary>Calls the event's function on the GameObject, passing the parameter its signature asks for.</summary>
        private void Fire(AnimationEvent evt)
        {
            MethodInfo method = FindReceiver(evt.functionName);
            if (method == null)
            {
                Debug.LogError("AnimationEvent '" + evt.functionName + "' on '" + name + "' has no receiver!");
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 0)
            {
                gameObject.SendMessage(evt.functionName);
                return;
            }
            Type type = parameters[0].ParameterType;
            object value;
            if (type == typeof(float)) value = evt.floatParameter;
            else if (type == typeof(int)) value = evt.intParameter;
            else if (type == typeof(string)) value = evt.stringParameter;
            else if (type == typeof(AnimationEvent)) value = evt;
            else value = evt.objectReferenceParameter;
            gameObject.SendMessage(evt.functionName, value);
        }

        private MethodInfo FindReceiver(string functionName)
        {
            if (string.IsNullOrEmpty(functionName))
            {
                return null;
            }
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = World.FindMethods(behaviour.GetType(), functionName).Find(m => m.GetParameters().Length <= 1);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        //---------------------------------------------------------------------------------------------

        private AnimationState GetState(string name)
        {
            if (name == null)
            {
                return null;
            }
            AnimationState state = m_States.Find(s => s.name == name);
            if (state == null)
            {
                AnimationClip found = GetClip(name);
                if (found != null)
                {
                    state = new AnimationState(found, name, found.wrapMode != WrapMode.Default ? found.wrapMode : m_WrapMode);
                    m_States.Add(state);
                }
            }
            return state;
        }

        private AnimationState Find(string animation)
        {
            AnimationState state = GetState(animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
            }
            return state;
        }

        private WrapMode Effective(AnimationState state)
        {
            if (state.wrapMode != WrapMode.Default)
            {
                return state.wrapMode;
            }
            return m_WrapMode != WrapMode.Default ? m_WrapMode : WrapMode.Once;
        }

        /// <summary>Starts the state (keeping its time); the others stop now, or fade out over fadeLength.</summary>
        private void StartState(AnimationState state, float fadeLength)
        {
            foreach (AnimationState other in m_States)
            {
                if (other == state || !other.enabled)
                {
                    continue;
                }
                if (fadeLength > 0f)
                {
                    other.m_FadeSpeed = -1f / fadeLength;
                }
                else
                {
                    StopState(other);
                }
            }
            if (!state.enabled)
            {
                state.enabled = true;
                state.m_Fresh = true;
                state.weight = fadeLength > 0f ? 0f : 1f;
            }
            state.m_FadeSpeed = fadeLength > 0f ? 1f / fadeLength : 0f;
            if (fadeLength <= 0f)
            {
                state.weight = 1f;
            }
        }

        private AnimationState Queue(string animation, float fadeLength)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                return null;
            }
            if (isPlaying)
            {
                m_Queue.Add(new KeyValuePair<AnimationState, float>(state, fadeLength));
            }
            else
            {
                StartState(state, fadeLength);
            }
            return state;
        }

        /// <summary>Starts the next queued clip once every playing state has completed (ended, or finished a loop).</summary>
        private void StartQueued()
        {
            if (m_Queue.Count == 0 || m_States.Exists(s => s.enabled && !s.m_Completed))
            {
                return;
            }
            KeyValuePair<AnimationState, float> next = m_Queue[0];
            m_Queue.RemoveAt(0);
            if (next.Key.enabled)
            {
                StopState(next.Key);
            }
            StartState(next.Key, next.Value);
        }

        private static void StopState(AnimationState state)
        {
            state.enabled = false;
            state.time = 0f;
            state.m_FadeSpeed = 0f;
            state.m_Completed = false;
        }
    }
}
