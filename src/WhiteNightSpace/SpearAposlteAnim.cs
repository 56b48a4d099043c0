/*
 * Handles the spear apostle's visuals. A grabbed worker unit is pinned each frame to PickPos, and
 * the two spear objects swap from the default to the killed look while a worker is held.
 * SpearApostle drives the sequence through OnCastingEnd, OnArrived and OnAttackDelayEnd, which
 * fire animator triggers, while animation event 302, OnArrived and ResetParam release the held
 * worker. Releasing fires its Dead trigger when present and drops it to the apostle's ground
 * height.
 */
using UnityEngine;

namespace WhiteNightSpace
{
    public class SpearAposlteAnim : DeathAngelApostleAnim
    {
        public GameObject Spear_Default;
        public GameObject Spear_Killed;

        public Transform PickPos;
        /// <summary>
        /// Set through SetCurrentPick; Update copies PickPos position and rotation onto it every
        /// frame until ClearCurrentPick nulls it.
        /// </summary>
        WorkerUnit _currentPickUnit = null;

        SpearApostle SpearApostle { get { return DeathAngelApostle as SpearApostle; } }

        public void SetCurrentPick(WorkerUnit unit)
        {
            _currentPickUnit = unit;
            OnPickWorker();
        }

        /// <summary>
        /// Dead is triggered only if the worker's animator defines it; the unit keeps its x and z
        /// but takes the apostle's view y so it does not stay at PickPos height.
        /// </summary>
        public void ClearCurrentPick()
        {
            if (_currentPickUnit != null)
            {
                Animator anim = _currentPickUnit.animChanger.GetComponent<Animator>();
                if (anim != null
                    && AnimatorUtil.HasParameter(anim, "Dead"))
                {
                    anim.SetTrigger("Dead");
                }

                Vector3 pos = _currentPickUnit.transform.position;
                pos.y = DeathAngelApostle.movable.GetCurrentViewPosition().y;
                _currentPickUnit.transform.position = pos;
            }

            _currentPickUnit = null;
        }

        void Update()
        {
            if (_currentPickUnit != null)
            {
                _currentPickUnit.transform.position
                    = PickPos.transform.position;
                _currentPickUnit.transform.rotation
                    = PickPos.transform.rotation;
            }
        }

        public override void OnCalled(int i)
        {
            base.OnCalled(i);
            switch (i)
            {
                case 301: // Spear_Walk
                    break;

                case 302: // Walk_End

                    Spear_Default.SetActive(true);
                    Spear_Killed.SetActive(false);

                    ClearCurrentPick();
                    break;

                case 2004: // AllApostle_Running

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Destroys the casting loop's object and nulls the field, so the next cast event in the
        /// base OnCalled creates a fresh loop.
        /// </summary>
        public void OnCastingEnd()
        { // Called by SpearApostle
            animator.SetTrigger("CastingEnd");

            if(_castingLoop != null && _castingLoop.gameObject != null)
            {
                GameObject.Destroy(_castingLoop.gameObject);
            }
            _castingLoop = null;
        }

        public void OnAttackDelayEnd()
        { // Calld by SpearApostle
            animator.SetTrigger("AttackEnd");
        }

        /// <summary>
        /// The animator gets RunningEnd and SpearApostle starts its after-charge delay before the
        /// spear resets and the held worker is released.
        /// </summary>
        public void OnArrived()
        { // Called by SpearApostle

            animator.SetTrigger("RunningEnd");
            SpearApostle.StartAttackAfterDelay();

            Spear_Default.SetActive(true);
            Spear_Killed.SetActive(false);

            ClearCurrentPick();
        }

        /// <summary>
        /// A running cast loop is destroyed and any held worker released through ResetParam before
        /// the shared suppression triggers.
        /// </summary>
        public override void OnSuppressed()
        {
            if (_castingLoop != null && _castingLoop.gameObject != null)
            {
                GameObject.Destroy(_castingLoop.gameObject);
            }
            ResetParam();
            base.OnSuppressed();
        }

        public override void ResetParam()
        { // reset
            ClearCurrentPick();
            Spear_Default.SetActive(true);
            Spear_Killed.SetActive(false);
            base.ResetParam();
        }

        public void OnPickWorker()
        {
            Spear_Default.SetActive(false);
            Spear_Killed.SetActive(true);
        }
    }
}
