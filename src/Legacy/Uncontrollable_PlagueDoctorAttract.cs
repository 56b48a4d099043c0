/*
 * Older attract behaviour: Init puts the creature's head effect on the agent. After 3 scaled
 * seconds, the agent is sent to the doctor's workspace on every frame it is not moving. Death
 * cancels the attraction, and destroy clears the effect.
 */
using UnityEngine;

namespace Legacy
{
    public class Uncontrollable_PlagueDoctorAttract : UncontrollableAction
    {
        private AgentModel model;
        private PlagueDoctor doctor;
        private float waitTimer = 3f;

        public Uncontrollable_PlagueDoctorAttract(AgentModel model, PlagueDoctor doctor)
        {
            this.model = model;
            this.doctor = doctor;
        }

        public override void Init()
        {
            model.MakeCreatureEffectHead(doctor.model);
        }

        public override void Execute()
        {
            // 의료진 작업장으로 이동
            if (waitTimer <= 0f && !model.GetMovableNode().IsMoving())
            {
                model.StopAction();
                MapNode patient = doctor.model.GetWorkspaceNode();
                model.MoveToNode(patient);
            }

            // 타이머 관련
            if (waitTimer > 0) waitTimer -= Time.deltaTime;
        }

        public override void OnDie()
        {
            doctor.CancelAttract();
        }

        public override void OnDestroy()
        {
            model.ClearEffect();
        }
    }
}
