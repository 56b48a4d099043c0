/*
 * Scales the attached transform by the active effect layer's ExecutionCurve over the 0.7 duration
 * given to the timer, then hides the executed target. One Init overload must run first to record
 * the start size and start the timer. FixedUpdate acts only while the timer reports started, and
 * once RunTimer returns true it deactivates the worker's unit object or sets the rabbit's unit
 * state to false.
 */
using UnityEngine;

namespace DeadEffect
{
    public class WorkerExecutionEffect : MonoBehaviour
    {
        private const float effectTime = 0.7f;

        Timer timer = new Timer();

        WorkerModel worker;
		RabbitModel rabbit;

        [HideInInspector]
        public float currentScale;

        bool isNegative;
        float startScale;
        AnimationCurve curve;

        public void Init(WorkerModel worker)
        {
            this.worker = worker;
            this.startScale = currentScale = Mathf.Abs(transform.localScale.x);
            isNegative = transform.localScale.x < 0;
            curve = EffectLayer.currentLayer.ExecutionCurve;
            timer.StartTimer(effectTime);
        }

		public void Init(RabbitModel rabbit)
		{
			this.rabbit = rabbit;
			this.startScale = currentScale = Mathf.Abs(transform.localScale.x);
			isNegative = transform.localScale.x < 0;
			curve = EffectLayer.currentLayer.ExecutionCurve;
			timer.StartTimer(effectTime);
		}

		void FixedUpdate()
        {
            if (timer.started)
            {
                var rate = curve.Evaluate(timer.Rate); 
                float s = startScale * rate;
                // Y also takes the x magnitude, so the result is mirrored only on x: with
                // localScale.x of -2 and a curve value of 0.5, the result is (-1, 1, z).
                transform.localScale = new Vector3(s * (isNegative ? -1 : 1), s, transform.localScale.z);
                if (timer.RunTimer())
                {
					if(worker != null) worker.GetWorkerUnit().gameObject.SetActive(false);
					if(rabbit != null) rabbit.SetUnitState(false);


				}
            }
        }



    }


}
