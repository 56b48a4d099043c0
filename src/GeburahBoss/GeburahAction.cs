/*
 * Base of every boss action; it holds the shared core script and the action's state, and offers
 * shortcuts to the boss's movable node, model and animator. OnStart marks the action as executing
 * and then calls ParamInit, so overrides must call base.OnStart to get their setup, while
 * EndAction only sets the state to ENDED.
 */
using UnityEngine;

namespace GeburahBoss
{
    public class GeburahAction
    {
        public GeburahCoreScript geburah; 

        /// <summary>
        /// Action queued by Interrupt; without one, Interrupt does nothing.
        /// </summary>
        private GeburahAction _interrupt;
        public GeburahActionState actionState;

        public GeburahAction(GeburahCoreScript geburah)
        {
            this.geburah = geburah;
        }

        public MovableObjectNode Movable
        {
            get
            {
                return geburah.movable;
            }
        }

        public CreatureModel Model
        {
            get
            {
                return geburah.model;
            }
        }

        public Animator Animator
        {
            get
            {
                return geburah.AnimScript.animator;
            }
        }

        public GeburahCoreAnim AnimScript
        {
            get
            {
                return geburah.AnimScript; 
            }
        }

        public virtual void SetInterruptAction(GeburahAction action)
        {
            _interrupt = action;
        }

        public virtual void ParamInit()
        {

        }

        public virtual void OnStart()
        {
            actionState = GeburahActionState.EXECUTE;
            ParamInit();

        }

        public virtual void OnExecute()
        {

        }

        public virtual void OnEnd()
        {

        }

        public virtual void EndAction()
        {
            actionState = GeburahActionState.ENDED;
        }

        public virtual void Interrupt()
        {
            if (_interrupt != null)
            {
                geburah.EnqeueAction(_interrupt);
            }
        }

        /// <summary>
        /// By default every action allows damage.
        /// </summary>
        public virtual bool CanTakeDamage()
        {
            return true; 
        }
    }
}
