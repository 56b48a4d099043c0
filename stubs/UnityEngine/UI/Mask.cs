// Stand-in for the engine's UI types: Mask (it holds its settings and filters raycasts to its rect).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Masks its children to its graphic; raycasts outside its rect do not reach them.</summary>
    [ExecuteAlways]
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class Mask : UIBehaviour, ICanvasRaycastFilter, IMaterialModifier
    {
        [SerializeField] bool m_ShowMaskGraphic = true;
        protected Mask() { }
        public RectTransform rectTransform => transform as RectTransform;
        public Graphic graphic => GetComponent<Graphic>();
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) =>
            !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
        protected override void OnEnable() { base.OnEnable(); NotifyChildren(); }
        protected override void OnDisable() { base.OnDisable(); NotifyChildren(); }
        void NotifyChildren() { if (gameObject == null) return; foreach (var m in GetComponentsInChildren<IMaskable>()) m.RecalculateMasking(); }
    }

}
