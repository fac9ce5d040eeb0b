// Stand-in for UnityEngine.Animator: parameters, each layer's current state and the StateMachineBehaviours on states; the host plays the controller's part.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public class Animator : Behaviour
    {
        class Layer
        {
            public string name, entry;
            public bool ikPass;
        }

        class Attached
        {
            public string path;
            public StateMachineBehaviour behaviour;
        }

        class Run
        {
            public string current, pending;
            public float time, pendingTime = float.NegativeInfinity, weight;
        }

        static readonly List<Animator> all = new List<Animator>();

        List<Layer> layers = new List<Layer> { new Layer { name = "Base Layer" } };
        List<string> states = new List<string>();
        List<Attached> attached = new List<Attached>();
        Dictionary<string, float> lengths = new Dictionary<string, float>();
        [NonSerialized] Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] Dictionary<int, int> ints = new Dictionary<int, int>();
        [NonSerialized] List<Run> runs = new List<Run>();
        [NonSerialized] Vector3[] ikPositions = new Vector3[4];
        [NonSerialized] float[] ikWeights = new float[4];
        [NonSerialized] Vector3 lookAtPosition;
        [NonSerialized] float lookAtWeight, animatorSpeed = 1f;
        [NonSerialized] bool playing, ownsBehaviours;

        static Animator()
        {
            Host.afterUpdate += StepAll;
            Host.onReset += all.Clear;
        }

        public Animator() { all.Add(this); }

        /// <summary>CRC-32 of the name, as Unity's.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public float speed { get { return animatorSpeed; } set { animatorSpeed = value; } }

        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) && v; }
        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out int v) ? v : 0; }
        /// <summary>
        /// Triggers share the bool table, so a trigger stays set until ResetTrigger or
        /// ConsumeTrigger, and GetBool on its name reads true; Unity clears a trigger when a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { bools[StringToHash(name)] = true; }
        public void SetTrigger(int id) { bools[id] = true; }
        public void ResetTrigger(string name) { bools[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { bools[id] = false; }

        /// <summary>Host: takes a set trigger, as a transition would; false when it is not set.</summary>
        public bool ConsumeTrigger(string name)
        {
            int id = StringToHash(name);
            if (!GetBool(id)) return false;
            bools[id] = false;
            return true;
        }

        /// <summary>The stand-in changes state at once, without blending.</summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : layerIndex > 0 && layerIndex < layers.Count ? RunOf(layerIndex).weight : 0f; }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[(int)goal] = goalPosition; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { return ikPositions[(int)goal]; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikWeights[(int)goal] = Mathf.Clamp01(value); }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return ikWeights[(int)goal]; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
        public void SetLookAtWeight(float weight) { lookAtWeight = Mathf.Clamp01(weight); }

        /// <summary>Enters the state at the Animator's next update (after Update); the first state played on a layer is where it starts each time the Animator is enabled.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string path = Resolve(stateName, layer);
            if (path == null) return;
            int index = LayerIndex(path);
            if (layers[index].entry == null) layers[index].entry = path;
            Run r = RunOf(index);
            r.pending = path;
            r.pendingTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= runs.Count || runs[layerIndex].current == null) return default(AnimatorStateInfo);
            return Info(runs[layerIndex]);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour { return GetBehaviours<T>().FirstOrDefault(); }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            OwnBehaviours();
            return attached.Select(a => a.behaviour).OfType<T>().Distinct().ToArray();
        }

        /// <summary>Host: puts a behaviour on a state or a sub-state machine, named by its full path ("Base Layer.Machine.State") or by a state name (a known state's, else one on the base layer). A machine's behaviours hear every state inside it.</summary>
        public void AddBehaviour(string state, StateMachineBehaviour behaviour)
        {
            OwnBehaviours();
            string path = Resolve(state, -1);
            if (path != null) attached.Add(new Attached { path = path, behaviour = behaviour });
        }

        /// <summary>Host: the length of a state's motion (1 s unless set), which normalizedTime counts.</summary>
        public void SetStateLength(string state, float seconds)
        {
            string path = Resolve(state, -1);
            if (path != null) lengths[path] = seconds;
        }

        /// <summary>Host: the layer's IK pass, which calls OnAnimatorIK and OnStateIK each update.</summary>
        public void SetIKPass(int layerIndex, bool on)
        {
            if (layerIndex >= 0 && layerIndex < layers.Count) layers[layerIndex].ikPass = on;
        }

        string Resolve(string name, int layer)
        {
            if (layer >= layers.Count)
            {
                Debug.LogError("Invalid Layer Index '" + layer + "'");
                return null;
            }
            if (name.Contains("."))
            {
                Know(name);
                return name;
            }
            foreach (string s in states)
                if (s.Substring(s.LastIndexOf('.') + 1) == name && (layer < 0 || LayerIndex(s) == layer)) return s;
            // An unknown name becomes a new state on the layer, so Play never fails here; Unity's
            // Play reports that the state could not be found and leaves the layer where it was.
            string path = layers[Math.Max(layer, 0)].name + "." + name;
            Know(path);
            return path;
        }

        void Know(string path)
        {
            if (states.Contains(path)) return;
            states.Add(path);
            LayerIndex(path);
        }

        int LayerIndex(string path)
        {
            string name = path.Substring(0, path.IndexOf('.'));
            int index = layers.FindIndex(l => l.name == name);
            if (index >= 0) return index;
            layers.Add(new Layer { name = name });
            return layers.Count - 1;
        }

        Run RunOf(int index)
        {
            while (runs.Count <= index) runs.Add(new Run { weight = runs.Count == 0 ? 1f : 0f });
            return runs[index];
        }

        float LengthOf(string path) { return lengths.TryGetValue(path, out float l) ? l : 1f; }
        AnimatorStateInfo Info(Run r) { return new AnimatorStateInfo(r.current, r.time, LengthOf(r.current)); }

        StateMachineBehaviour[] On(string path)
        {
            return attached.Where(a => a.behaviour && (a.path == path || path.StartsWith(a.path + "."))).Select(a => a.behaviour).ToArray();
        }

        void OwnBehaviours()
        {
            if (ownsBehaviours) return;
            ownsBehaviours = true;
            foreach (Attached a in attached) if (a.behaviour) a.behaviour = Instantiate(a.behaviour);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Host.Report(e); }
        }

        static void StepAll()
        {
            foreach (Animator a in all.ToArray())
            {
                if (a.destroyed) all.Remove(a);
                else if (a.owner != null && !a.owner.isAsset) a.Step();
            }
        }

        void Step()
        {
            if (!isActiveAndEnabled)
            {
                if (playing) Stop();
                return;
            }
            OwnBehaviours();
            bool starting = !playing;
            playing = true;
            for (int i = 0; i < layers.Count && playing; i++)
            {
                int index = i;
                Run r = RunOf(i);
                string next = r.pending ?? (starting ? layers[i].entry : null);
                float at = r.pending != null ? r.pendingTime : float.NegativeInfinity;
                r.pending = null;
                r.pendingTime = float.NegativeInfinity;
                if (next != null && (next != r.current || !float.IsNegativeInfinity(at))) Enter(i, next, at);
                else if (r.current != null)
                {
                    r.time += Time.deltaTime * animatorSpeed;
                    AnimatorStateInfo info = Info(r);
                    foreach (StateMachineBehaviour b in On(r.current)) Guard(() => b.OnStateUpdate(this, info, index));
                }
            }
            if (playing) IKPass();
        }

        void Enter(int index, string path, float normalizedTime)
        {
            Run r = runs[index];
            string old = r.current;
            if (old != null)
            {
                AnimatorStateInfo oldInfo = Info(r);
                foreach (StateMachineBehaviour b in On(old)) Guard(() => b.OnStateExit(this, oldInfo, index));
                if (!isActiveAndEnabled)
                {
                    Stop();
                    return;
                }
            }
            r.current = path;
            r.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * LengthOf(path);
            foreach (Attached a in attached.ToArray())
                if (a.behaviour && path.StartsWith(a.path + ".") && (old == null || !old.StartsWith(a.path + ".")))
                    Guard(() => a.behaviour.OnStateMachineEnter(this, StringToHash(a.path)));
            AnimatorStateInfo info = Info(r);
            foreach (StateMachineBehaviour b in On(path)) Guard(() => b.OnStateEnter(this, info, index));
            if (!isActiveAndEnabled) Stop();
        }

        void Stop()
        {
            playing = false;
            foreach (Run r in runs) r.current = null;
        }

        void IKPass()
        {
            for (int i = 0; i < layers.Count && i < runs.Count; i++)
            {
                int index = i;
                Run r = runs[i];
                if (!layers[i].ikPass || r.current == null) continue;
                foreach (Component c in owner.components.ToArray())
                    if (c is MonoBehaviour m && m.isActiveAndEnabled) Host.Call(m, "OnAnimatorIK", index, true);
                AnimatorStateInfo info = Info(r);
                foreach (StateMachineBehaviour b in On(r.current)) Guard(() => b.OnStateIK(this, info, index));
            }
        }
    }
}
