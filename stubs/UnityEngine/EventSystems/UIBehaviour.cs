// Stand-in for the engine's events types: UIBehaviour, the base of the UI components.
using System;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // Instance id of the component that owns the reference-typed state (events, lists) of this one.
        // Instantiate copies fields, so a copy sees another id here and takes fresh state of its own.
        int m_StateOwner;

        protected UIBehaviour() { m_StateOwner = GetInstanceID(); }

        /// <summary>Called by accessors of reference-typed state (events, lists): when this component was made by
        /// copying another, it first replaces every such state it shares with the original (CopyOwnState).</summary>
        internal void EnsureOwnState()
        {
            if (m_StateOwner == GetInstanceID()) return;
            m_StateOwner = GetInstanceID();
            CopyOwnState();
        }
        /// <summary>Replaces the reference-typed state shared with the original: runtime listeners are not copied.</summary>
        internal virtual void CopyOwnState() { }

        protected virtual void Awake() => EnsureOwnState();
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void Reset() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
    }
}
