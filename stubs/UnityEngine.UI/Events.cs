// Stand-in for UnityEngine.Events (not the real library): only what the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] private List<TAction> _listeners;
        private List<TAction> Listeners => _listeners ??= new List<TAction>();

        public void AddListener(TAction call) => Listeners.Add(call);
        public void RemoveListener(TAction call) => Listeners.RemoveAll(pListener => pListener.Equals(call));
        public void RemoveAllListeners() => Listeners.Clear();
        // A copy, so listeners may add or remove listeners while being invoked.
        protected TAction[] Snapshot() => Listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction call in Snapshot()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Snapshot()) call(arg0); }
    }
}
