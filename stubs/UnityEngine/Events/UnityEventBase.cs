// Stand-in for UnityEngine.Events.UnityEventBase: persistent calls (a target and a method name, as a scene keeps them) run before the runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_RuntimeCalls = new List<Delegate>();

        internal abstract Type[] argumentTypes { get; }

        /// <summary>Adds a call as a scene does: the method by name on target, public or private, given the event's arguments or none.</summary>
        public void AddPersistent(Object target, string method) { Add(new PersistentCall { target = target, methodName = method }); }
        /// <summary>Adds a call as a scene does, with a fixed argument (an Object, int, float, string or bool).</summary>
        public void AddPersistent(Object target, string method, object argument)
        {
            Add(new PersistentCall { target = target, methodName = method, argument = argument, hasArgument = true });
        }

        void Add(PersistentCall call)
        {
            if (ReferenceEquals(call.target, null)) throw new ArgumentNullException("target");
            if (call.Find(argumentTypes) == null)
                throw new ArgumentException(call.target.GetType().Name + " has no method " + call.methodName + " that this event can call");
            m_PersistentCalls.Add(call);
        }

        public void RemoveAllListeners() { m_RuntimeCalls.Clear(); }

        internal void AddCall(Delegate call) { if (call != null) m_RuntimeCalls.Add(call); }

        internal void InvokeAll(object[] args, Action<Delegate> runtime)
        {
            var calls = new List<object>(m_PersistentCalls);
            calls.AddRange(m_RuntimeCalls);
            foreach (object call in calls)
            {
                // Every persistent call runs here. Unity's persistent calls also carry a call
                // state, and those set to Off are skipped.
                if (call is PersistentCall p) p.Invoke(argumentTypes, args);
                else if (Allowed((Delegate)call)) runtime((Delegate)call);
            }
        }

        static bool Allowed(Delegate d) { return !(d.Target is Object o) || o != null; }
    }

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;

        internal MethodInfo Find(Type[] eventTypes)
        {
            if (hasArgument) return Find(argument == null ? null : new[] { argument.GetType() }, true);
            return (eventTypes.Length > 0 ? Find(eventTypes, false) : null) ?? Find(Type.EmptyTypes, false);
        }

        MethodInfo Find(Type[] given, bool fixedArgument)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (fixedArgument && ps.Length == 1 && (given == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(given[0]))) return m;
                    if (!fixedArgument && ps.Length == given.Length && Array.TrueForAll(ps, p => p.ParameterType.IsAssignableFrom(given[p.Position]))) return m;
                }
            return null;
        }

        internal void Invoke(Type[] eventTypes, object[] eventArgs)
        {
            if (target == null) return;
            MethodInfo m = Find(eventTypes);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? new object[0] : hasArgument ? new[] { argument } : eventArgs;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
