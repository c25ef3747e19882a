// Stand-in for the Unity engine: Animator (parameters, layers, states and their StateMachineBehaviours); nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name, m_FullPath, m_Tag;
        internal float m_Length, m_NormalizedTime;

        public bool IsName(string name) { return name != null && (name == m_Name || name == m_FullPath); }
        public float length { get { return m_Length; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    /// <summary>A state of a controller: the stand-in holds what the controller asset would.</summary>
    public class AnimatorState
    {
        public string name;
        public string tag = string.Empty;
        /// <summary>Seconds of one play of the state's clip.</summary>
        public float length = 1f;
        public bool loop;
        /// <summary>The sub-state machine that holds the state; null for the layer's own.</summary>
        public string stateMachine;
        /// <summary>A float parameter that the clip drives from 0 to 1 over one play (an animation curve).</summary>
        public string curve;
        /// <summary>Behaviours of the state; each animator runs its own copies.</summary>
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    /// <summary>An animator controller built in code: layers of states, and transitions taken on a parameter or at the end of a play.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal class Layer
        {
            public string Name;
            public float Weight;
            public readonly List<AnimatorState> States = new List<AnimatorState>();
            public readonly List<Transition> Transitions = new List<Transition>();
        }

        internal class Transition
        {
            public AnimatorState From, To;
            public int Parameter;
            public bool Value;
        }

        internal readonly List<Layer> m_Layers = new List<Layer> { new Layer { Name = "Base Layer", Weight = 1f } };


        /// <summary>Adds a state to the layer; the layer's first state is the one it starts in.</summary>
        public AnimatorState AddState(string name, int layerIndex = 0)
        {
            var state = new AnimatorState { name = name };
            m_Layers[layerIndex].States.Add(state);
            return state;
        }

        /// <summary>A transition from the state (any state when from is null) taken when the bool or trigger parameter has the value,
        /// or, when parameter is null, when a play of the state ends.</summary>
        public void AddTransition(string from, string to, string parameter, bool value = true, int layerIndex = 0)
        {
            var layer = m_Layers[layerIndex];
            layer.Transitions.Add(new Transition
            {
                From = from == null ? null : layer.States.First(s => s.name == from),
                To = layer.States.First(s => s.name == to),
                Parameter = parameter == null ? 0 : Animator.StringToHash(parameter),
                Value = value
            });
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<int, float> m_Values = new Dictionary<int, float>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();
        readonly Dictionary<AnimatorState, StateMachineBehaviour[]> m_Behaviours = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
        AnimatorState[] m_Current = new AnimatorState[0];
        float[] m_Time = new float[0];
        float[] m_Weights = new float[0];

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                Rewind();
            }
        }

        /// <summary>The CRC-32 of the name, as Unity hashes parameter and state names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        // --- Parameters
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Values[id] = value ? 1f : 0f; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return GetFloat(id) != 0f; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Values[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return m_Values.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Values[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return (int)GetFloat(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); m_Values[id] = 1f; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Values[id] = 0f; }

        // --- Layers
        public int GetLayerIndex(string layerName) { return m_Controller == null ? -1 : m_Controller.m_Layers.FindIndex(l => l.Name == layerName); }


        public void SetLayerWeight(int layerIndex, float weight)
        {
            Bind();
            if (layerIndex >= 0 && layerIndex < m_Weights.Length) m_Weights[layerIndex] = weight;
        }

        // --- States
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Bind();
            if (layerIndex < 0 || layerIndex >= m_Current.Length || m_Current[layerIndex] == null) return default(AnimatorStateInfo);
            var s = m_Current[layerIndex];
            return new AnimatorStateInfo
            {
                m_Name = s.name,
                m_FullPath = m_Controller.m_Layers[layerIndex].Name + "." + (s.stateMachine == null ? "" : s.stateMachine + ".") + s.name,
                m_Tag = s.tag,
                m_Length = s.length / Mathf.Max(Mathf.Abs(speed), 1E-6f),
                m_NormalizedTime = m_Time[layerIndex]
            };
        }

        /// <summary>Enters the state at once (in the given layer, or the first layer that has it).</summary>
        public void Play(string stateName, int layer = -1)
        {
            Bind();
            for (int i = 0; i < m_Current.Length; i++)
            {
                if (layer >= 0 && i != layer) continue;
                var state = m_Controller.m_Layers[i].States.FirstOrDefault(s => s.name == stateName);
                if (state == null) continue;
                Enter(i, state);
                return;
            }
            Debug.LogWarning("Animator.Play: state " + stateName + " could not be found.");
        }

        internal override void EngineUpdate() { Update(Time.deltaTime); }

        /// <summary>Evaluates the animator over the seconds given: the states advance, and a transition that holds is taken.</summary>
        public void Update(float deltaTime)
        {
            Bind();
            for (int i = 0; i < m_Current.Length && isActiveAndEnabled; i++)
            {
                var layer = m_Controller.m_Layers[i];
                if (m_Current[i] == null)
                {
                    if (layer.States.Count > 0) Enter(i, layer.States[0]);
                    continue;
                }
                var state = m_Current[i];
                m_Time[i] += deltaTime * speed / Mathf.Max(state.length, 1E-6f);
                if (state.curve != null) SetFloat(state.curve, state.loop ? m_Time[i] - Mathf.Floor(m_Time[i]) : Mathf.Clamp01(m_Time[i]));
                var next = layer.Transitions.FirstOrDefault(t => (t.From == null ? t.To != state : t.From == state) && Holds(t, i));
                if (next != null)
                {
                    if (next.Parameter != 0 && m_Triggers.Contains(next.Parameter)) m_Values[next.Parameter] = 0f;
                    Enter(i, next.To);
                }
                else Each(state, b => b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(i), i));
            }
        }

        bool Holds(RuntimeAnimatorController.Transition t, int layer)
        {
            return t.Parameter == 0 ? m_Time[layer] >= 1f : GetBool(t.Parameter) == t.Value;
        }

        void Enter(int layer, AnimatorState state)
        {
            var old = m_Current[layer];
            string path = m_Controller.m_Layers[layer].Name + ".";
            if (old != null)
            {
                Each(old, b => b.OnStateExit(this, GetCurrentAnimatorStateInfo(layer), layer));
                if (old.stateMachine != null && old.stateMachine != state.stateMachine)
                    Each(old, b => b.OnStateMachineExit(this, StringToHash(path + old.stateMachine)));
            }
            if (m_Current.Length <= layer || m_Current[layer] != old) return;
            m_Current[layer] = state;
            m_Time[layer] = 0f;
            // A curve's parameter is 0 outside the states whose clip drives it.
            if (old != null && old.curve != null) SetFloat(old.curve, 0f);
            if (state.curve != null) SetFloat(state.curve, 0f);
            if (state.stateMachine != null && (old == null || old.stateMachine != state.stateMachine))
                Each(state, b => b.OnStateMachineEnter(this, StringToHash(path + state.stateMachine)));
            Each(state, b => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(layer), layer));
        }

        // Runs the callback on this animator's copies of the state's behaviours while the state is still current.
        void Each(AnimatorState state, Action<StateMachineBehaviour> call)
        {
            StateMachineBehaviour[] copies;
            if (!m_Behaviours.TryGetValue(state, out copies))
                m_Behaviours[state] = copies = state.behaviours.Select(b => Instantiate(b)).ToArray();
            foreach (var b in copies)
            {
                if (Array.IndexOf(m_Current, state) < 0) return;
                try
                {
                    call(b);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Sizes the per-layer state to the controller's layers.
        void Bind()
        {
            int n = m_Controller == null ? 0 : m_Controller.m_Layers.Count;
            if (m_Current.Length == n) return;
            m_Current = new AnimatorState[n];
            m_Time = new float[n];
            m_Weights = m_Controller == null ? new float[0] : m_Controller.m_Layers.Select(l => l.Weight).ToArray();
            m_Behaviours.Clear();
        }

        void Rewind()
        {
            m_Current = new AnimatorState[0];
            m_Values.Clear();
            Bind();
        }

        // As in Unity, a disabled animator starts again from its default states and parameters.
        void OnDisable() { Rewind(); }
    }
}
