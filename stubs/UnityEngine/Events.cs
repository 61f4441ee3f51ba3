// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T0> with runtime listeners
// (AddListener, RemoveListener, Invoke). Listeners live in a plain list field, so Instantiate copies
// them and re-binds those aimed at objects inside the copied hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> calls = new List<Delegate>();

        internal void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        internal void RemoveCall(Delegate call) { Calls.RemoveAll(d => d.Equals(call)); }
        internal Delegate[] Snapshot() { return Calls.ToArray(); }
        List<Delegate> Calls { get { return calls ?? (calls = new List<Delegate>()); } }

        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
