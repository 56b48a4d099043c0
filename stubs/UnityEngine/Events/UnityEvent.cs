// Stand-in for the engine's events types: UnityEvent with runtime listeners (plain Action delegates).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Base of every UnityEvent: an ordered list of runtime listeners. Listeners added while the
    /// event is being invoked run from the next invocation on; listeners removed during it still run this once.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> m_Listeners;
        List<Delegate> listeners => m_Listeners ?? (m_Listeners = new List<Delegate>());

        internal void Add(Delegate d) { if (d != null) listeners.Add(d); }
        internal void Remove(Delegate d) { if (d != null) listeners.RemoveAll(x => x.Equals(d)); }
        internal Delegate[] Snapshot() => listeners.ToArray();

        /// <summary>Removes the runtime listeners (persistent, editor-set listeners are not modelled).</summary>
        public void RemoveAllListeners() => listeners.Clear();
        /// <summary>Listeners set in the editor: there are none in this stand-in (scenes are built in code).</summary>
        public int GetPersistentEventCount() => 0;
        public string GetPersistentMethodName(int index) => throw new ArgumentOutOfRangeException(nameof(index));
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(Action call) => Add(call);
        public void Invoke() { foreach (var d in Snapshot()) ((Action)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(Action<T0> call) => Add(call);
        public void RemoveListener(Action<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((Action<T0>)d)(arg0); }
    }
}
