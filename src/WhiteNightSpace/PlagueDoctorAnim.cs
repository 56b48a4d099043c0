/*
 * Animates the Plague Doctor and runs its advent sequence. SetScript builds the Spine optimizer
 * module, hands animation events to OnCalled, creates the advent clock UI and fills in the apostle
 * names, so it must run before any UI method. OnStartAdvent starts a three-second unscaled timer
 * and switches the animator to unscaled time. Update then shows the two eye effects as the timer
 * advances, restores normal animator time and reports the end to the script. The kiss methods set
 * animator triggers and show or hide the kiss effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace WhiteNightSpace
{
	public class PlagueDoctorAnim : CreatureAnimEventCalled
	{
        private PlagueDoctor _script;
		public PlagueDoctor Script { get { return _script; } }
		public PlagueDoctorSkeletonAnim SkeletonAnim;

		public AnimatorEventHandler _eventHandler;

		[Header("Effect")]
		public GameObject _kissEffect;
		public GameObject _eye1;
		public GameObject _eye2;

        private AdventClockUI _adventUI;
        public AdventClockUI AdventClockUI { get { return _adventUI; } }
		private UnscaledTimer _adventEffectTimer = new UnscaledTimer();
		private SpineOptimizerModule _module;

        #region Event Delegate
        public void SetScript(PlagueDoctor plagueDoctor)
        {
            _script = plagueDoctor;
			_module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), _script.model, 1f);
			_eventHandler.SetAnimEvent(OnCalled);
            _kissEffect.SetActive(false);
			// The UI must exist before InitApostleNames, which writes into it through
			// AdventClockUI.
			_adventUI = EffectLayer.currentLayer.GenAdventUI();
			InitApostleNames(Script.GetApostleNames());
			_eye1.SetActive(false);
			_eye2.SetActive(false);
        }

        public override void OnCalled(int i)
		{
		}

        public void OnStartAdvent()
        {
            _adventEffectTimer.StartTimer(3f);
            // Unscaled time keeps the advent animation moving regardless of Time.timeScale; Update
            // sets it back to Normal when the timer ends.
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }

        public void OnSetKiss()
        {
            animator.SetTrigger("Kiss");
            _kissEffect.SetActive(true);
        }
        public void OnSetKissEnd()
        {
            animator.SetTrigger("KissEnd");
        }
        public void OnEndKiss()
        {
            _kissEffect.SetActive(false);
        }
        #endregion

        #region UI Event
        public void InitApostleNames(List<string> names)
        {
            for(int i = 0; i < names.Count; i++)
            {
                // The slot index matches the list position; the false argument sets each name
                // without the effect that StartAdventNameEffect requests.
                AdventClockUI.SetName(i, names[i], false);
            }
        }
        public void StartAdventNameEffect(int index, string name)
        {
            AdventClockUI.SetName(index, name, true);
        }
        public void SetAdventDesc(string desc)
        {
            AdventClockUI.Desc.text = desc;
        }
        #endregion
        private void Update()
        {
			if (_module != null)
				_module.Update();
            if (_adventEffectTimer.started)
            {
                // The activeInHierarchy checks make each eye turn on only once per advent, at a
                // Rate of 0.2 and 0.6 respectively.
                if (_adventEffectTimer.Rate >= 0.2f && !_eye1.activeInHierarchy)
                {
					_eye1.SetActive(true);
                }
                if(_adventEffectTimer.Rate >= 0.6f && !_eye2.activeInHierarchy)
                {
					_eye2.SetActive(true);
                }
                if(_adventEffectTimer.RunTimer())
                {
					animator.updateMode = AnimatorUpdateMode.Normal;
                    Script.OnPlagueDoctorAdventEnd();
                }
            }
        }
    }
}
