/*
 * Picks the targets hit by a laser fired from a movable unit within its current passage.
 * Candidates are the units entered in that passage. Duplicates, the shooter, dead units, inactive
 * agents, workers under Uncontrollable_DeathApostle, DeathAngel, untargetable or suppressed
 * creatures and any other model kind are skipped. Standing items pass the type checks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Legacy
{
    public class ApostleLaserScirpt : LaserScript
    {
        /// <summary>
        /// Clears and refills targetSaved and returns true when it holds any unit. innerBlock
        /// reports a skipped unit lying between the shooter and hitStd.
        /// </summary>
        public override bool CheckRange(MovableObjectNode movable, float hitStd, UnitDirection dir, ref List<UnitModel> targetSaved, out bool innerBlock)
        {
            bool capInner = false;
            float cur = movable.GetCurrentViewPosition().x;
            bool isRight = dir == UnitDirection.RIGHT;


            PassageObjectModel passage = movable.currentPassage;
            targetSaved.Clear();
            // Without a passage there is nothing to scan, so the list stays empty and both outputs
            // are false.
            if (passage == null) {
                innerBlock = false;
                return false;
            }


            List<MovableObjectNode> checkedIterator = passage.GetEnteredTargets(movable);
            foreach (MovableObjectNode mov in checkedIterator)
            {
                UnitModel unit = mov.GetUnit();
                if (unit == null) { continue; }

                // We need to check if this unit is already saved.
                if (targetSaved.Contains(unit)) { continue; }

                // We need to check if this is myself.
                if (unit.Equals(movable.GetUnit())) { continue; }

                // IF HP is under 0, continue;
                if (unit.hp <= 0) { continue; }

                if (unit is WorkerModel)
                {
                    WorkerModel worker = unit as WorkerModel;
                    if (unit is AgentModel)
                    {
                        if (!(unit as AgentModel).activated) { continue; }
                    }
                    if (worker.unconAction is Uncontrollable_DeathApostle) { continue; }

                }
                else if (unit is CreatureModel)
                {
                    CreatureModel crea = unit as CreatureModel;
                    if (crea.script is DeathAngel) { continue; }
                    if (!crea.script.IsAttackTargetable()) { continue; }
                    if (crea.state == CreatureState.SUPPRESSED || crea.state == CreatureState.SUPPRESSED_RETURN) {
                        continue;
                    }
                }
                else if (unit is StandingItemModel)
                {

                }
                else { continue; }

                float pos = unit.GetCurrentViewPosition().x;
                // Units short of hitStd in the firing direction are left out. Example facing right
                // with cur 0 and hitStd 5: a unit at 3 is skipped and sets capInner, one at -2 is
                // skipped without setting it, and one at 7 is saved.
                if (isRight)
                {
                    if (pos < hitStd)
                    {
                        if(pos > cur)
                        {
                            capInner = true;
                        }
                        continue;
                    }
                }
                else
                {
                    if (pos > hitStd)
                    {
                        if (pos < cur)
                        {
                            capInner = true;
                        }
                        continue;
                    }
                }
                targetSaved.Add(unit);
            }

            innerBlock = capInner;
            return targetSaved.Count != 0;
        }
    }
}
