/*
 * Steers an agent to the doctor creature's workspace node. After the first 3 s it re-checks every
 * frame. While the doctor is kissing or being worked, the agent stops, heads for the entry node
 * and the 3 s wait restarts. Otherwise it is re-sent to the workspace whenever it is idle or bound
 * elsewhere. Once it stands on the workspace and the doctor is free and not working, StartKiss
 * begins. Dying before a kiss cancels the attraction.
 */
using UnityEngine;

namespace WhiteNightSpace
{
    public class Uncontorllable_PlagueDoctor : UncontrollableAction
    {
        private AgentModel _model;
        private PlagueDoctor _plagueDoctor;
        private MapNode _destNode;
        private MapNode _entryNode;
        private MapNode _currentDest;
        /// <summary>
        /// Static, so all instances share the same 3 s retreat interval.
        /// </summary>
        private static float _waitFreq = 3f;
        private float waitTimer = 3f;

        public Uncontorllable_PlagueDoctor(AgentModel agent, PlagueDoctor doctor)
        {
            _model = agent;
            _plagueDoctor = doctor;
            _destNode = _plagueDoctor.model.GetWorkspaceNode();
            _entryNode = _plagueDoctor.model.GetEntryNode();
        }

        public override void Init()
        {
        }

        public override void Execute()
        {
            // 타이머 관련
            if (waitTimer > 0) waitTimer -= Time.deltaTime;

            // waitTimer is refilled only in the retreat branch, so on a normal approach this block
            // runs every frame once the first 3 s are gone.
            if (waitTimer <= 0f)
            {
                // 멀어질 필요가 있을 수도 있음
                if (_plagueDoctor.IsKissing() || _plagueDoctor.model.state == CreatureState.WORKING)
                {
                    _model.StopAction();
                    if (_model.GetCurrentNode() != _entryNode)
                    {
                        _model.MoveToNode(_entryNode);
                        _currentDest = _entryNode;
                    }

                    waitTimer = _waitFreq;
                }

                // 아직 진료중이 아님
                else if (!_model.GetMovableNode().IsMoving() || _currentDest != _destNode)
                {
                    // 전투작업일 때는 접근 안함
                    if (_plagueDoctor.model.state != CreatureState.WORKING)
                    {
                        _model.StopAction();
                        _model.MoveToNode(_destNode);
                        _currentDest = _destNode;
                    }
                }
            }

            // This check runs every frame, not only when the timer is done.
            if (_model.GetCurrentNode() == _destNode && 
                !_plagueDoctor.IsKissing() &&
                _plagueDoctor.model.state != CreatureState.WORKING)
            {
                _plagueDoctor.StartKiss(_model);
            }
        }

        public override void OnDie()
        {
            // The attraction is cancelled only if the doctor is not kissing.
            if (!_plagueDoctor.IsKissing())
            {
                _plagueDoctor.CancelAttract();
            }
        }

        public override void OnDestroy()
        {
        }
    }
}
