/*
 * Walks the boss to a map node and ends when the move command finishes or when nearby units
 * interrupt it. The constructor clears any running command and records whether the destination
 * lies in the boss's current passage. OnStart issues the move with EndAction as its end callback,
 * and OnExecute checks for near units every tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeburahBoss
{
    public class MoveNodeAction : GeburahAction
    {
        MapNode destNode;
        private GeburahAction _nearTargetDetected;
        private bool _isSamePassage = false;
        private bool ignoreNearTargets = true;

        public MoveNodeAction(GeburahCoreScript geburah, MapNode destNode) : base(geburah)
        {
            geburah.model.ClearCommand();
            this.destNode = destNode;
            GeburahCoreScript.Log("Move Node " + destNode.GetId());

            var passage = Movable.GetPassage();
            if (passage == null)
            {
                _isSamePassage = false;
            }
            else
            {
                var nodes = new List<MapNode>(passage.GetNodeList());
                // _isSamePassage is false when the boss is in no passage.
                _isSamePassage = nodes.Contains(destNode);
            }
        }

        /// <summary>
        /// Turns on the near-target check; the given action is queued once units are near.
        /// </summary>
        public void SetNearTargetDetected(GeburahAction action)
        {
            ignoreNearTargets = false;
            _nearTargetDetected = action;
        }

        public override void OnStart()
        {
            base.OnStart();
            geburah.model.MoveToNode(destNode);
            geburah.model.GetCurrentCommand().SetEndCommand(EndAction);
        }

        public override void OnExecute()
        {
            List<UnitModel> nearUnits = geburah.GetNearUnits();
            // Travel outside the current passage stops as soon as any unit is near, before the
            // follow-up below is considered, so that follow-up is queued only for a destination in
            // the same passage.
            if(!_isSamePassage)
            {
                if (nearUnits.Count > 0)
                {
                    EndAction();
                    return;
                }
            }

            if(!ignoreNearTargets)
            {
                if (_nearTargetDetected != null && nearUnits.Count > 0)
                {
                    if (_nearTargetDetected != null)
                    {
                        geburah.EnqeueAction(_nearTargetDetected);
                        EndAction();
                    }
                    return;
                }
            }
        }

        public override void OnEnd()
        {
            // Stops the movement whether the action ended on arrival or early.
            geburah.model.ClearCommand();
        }
    }       
}
