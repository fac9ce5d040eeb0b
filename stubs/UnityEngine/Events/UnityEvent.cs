// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0>: listeners added at runtime are not copied by Instantiate, persistent calls are.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        internal override Type[] argumentTypes { get { return Type.EmptyTypes; } }

        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { InvokeAll(new object[0], d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal override Type[] argumentTypes { get { return new[] { typeof(T0) }; } }

        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
    }
}
