/*
 * Base class for the boss's actions. Each action keeps the core script and reaches its movement
 * node, model, animation script and animator through it. OnStart sets the state to EXECUTE, binds
 * the core's damage, attack-end and animation-event callbacks to this action's virtual handlers,
 * then runs ParamInit, where subclasses start their attack. An action finishes by calling
 * EndAction, which sets ENDED, and OnEnd clears the bound events.
 */
using UnityEngine;

namespace BinahBoss
{
    public class BinahAction
    {
        public BinahCoreScript binah;

        /// <summary>
        /// Goes from EXECUTE, set in OnStart, to ENDED, set in EndAction; subclasses change it by
        /// calling EndAction.
        /// </summary>
        public BinahActionState actionState;

        private BinahAction _interrupt;

        public MovableObjectNode Movable
        {
            get
            {
                return binah.movable;
            }
        }

        public CreatureModel Model
        {
            get
            {
                return binah.model;
            }
        }

        public BinahCoreAnim AnimScript
        {
            get
            {
                return binah.AnimScript;
            }
        }

        public Animator Animator
        {
            get
            {
                return AnimScript.animator;
            }
        }

        public BinahAction(BinahCoreScript binah)
        {
            this.binah = binah;
        }

        public virtual void SetInterruptAction(BinahAction action)
        {
            _interrupt = action;
        }

        public virtual void ParamInit()
        {
        }

        public virtual void OnStart()
        {
            actionState = BinahActionState.EXECUTE;

            // Binds the core's three callbacks to this action, so a subclass's overrides of
            // OnGiveDamage, OnAttackEnd and OnAnimEventCalled receive its attack's events.
            binah.SetDamageEvent(OnGiveDamage);
            binah.SetAttackEndEvent(OnAttackEnd);
            binah.SetAnimCalledEvent(OnAnimEventCalled);

            ParamInit();
        }

        public virtual void OnExecute()
        {

        }

        public virtual void OnEnd()
        {
            binah.ClearEvents();
        }

        public virtual void OnInterrupt()
        {

        }

        public virtual void EndAction()
        {
            actionState = BinahActionState.ENDED;
        }

        public virtual void Interrupt()
        {
            if(_interrupt != null)
            {

            }
        }

        public virtual bool CanTakeDamage()
        {
            return true;
        }

        #region BinahEvents

        public virtual void OnGiveDamage()
        {

        }

        public virtual void OnAttackEnd()
        {

        }

        public virtual void OnAnimEventCalled(int index)
        {

        }

        #endregion
    }
}
