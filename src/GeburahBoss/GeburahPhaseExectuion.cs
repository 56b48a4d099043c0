/*
 * Base class for the per-phase behaviour classes. Each subclass constructor runs this one first,
 * which resets the damage calculator's current damage. Subclasses supply GetNextAction and the
 * per-frame hooks, and GetRandomNode provides wandering destinations.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GeburahBoss
{
    /// <summary>
    /// 페이즈별 기하라 행동
    /// </summary>
    public abstract class GeburahPhaseExectuion
    {
        public GeburahCoreScript geburah;
        /// <summary>
        /// A shared flag that subclasses use to follow an action with an attack-delay idle on the
        /// next call.
        /// </summary>
        public bool isPrevAttack = false;
        public GeburahPhaseExectuion(GeburahCoreScript geburah)
        {
            this.geburah = geburah;
            geburah.damageCalculator.CurDamageInit();
        }
        /// <summary>
        /// FixedUpdate 실행
        /// </summary>
        public abstract void FixedUpdate();
        /// <summary>
        /// Update 실행
        /// </summary>
        public abstract void Update();
        public abstract GeburahAction GetNextAction(List<UnitModel> near);

        public virtual MapNode GetRandomNode()
        {
            MapNode next = null;
            PassageObjectModel current = geburah.currentPassage;
            if(current!=null)
            {
                var nodeList = current.GetNodeList();
                // On a passage, any node of that passage may be chosen.
                next = nodeList[UnityEngine.Random.Range(0, nodeList.Length)];
            }
            else
            {
                next = MapGraph.instance.GetRoamingNodeByRandom();
                // Off a passage, up to nine random roaming nodes are tried. A node is rejected if
                // it has no attached passage, sits on a vertical passage or sits on the passage
                // whose id is "Tiphereth-elevator". When the counter reaches 0 on the tenth pass,
                // a random waypoint of the sefira the boss stands in is returned instead.
                int count = 10;
                while (true)
                {
                    count--;
                    if(count == 0)
                    {
                        return geburah.GetCurrentStandingSefira().GetRandomWayPoint();
                    }
                    PassageObjectModel pass = next.GetAttachedPassage();
                    if(pass == null)
                    {
                        next = MapGraph.instance.GetRoamingNodeByRandom();
                        // 다시 검색
                        continue;
                    }
                    else if(pass.type == PassageType.VERTICAL)
                    {
                        next = MapGraph.instance.GetRoamingNodeByRandom();
                        // 다시 검색
                        continue;
                    }
                    else if(pass.GetId() == "Tiphereth-elevator")
                    {
                        next = MapGraph.instance.GetRoamingNodeByRandom();
                        continue;
                    }
                    // 찾았음
                    break;
                }
            }
            return next;
        }

        /// <summary>
        /// Unlike GetRandomNode, this applies no filtering.
        /// </summary>
        public virtual MapNode GetRandomMoveNode()
        {
            return MapGraph.instance.GetRoamingNodeByRandom();
        }

        /// <summary>
        /// 이전 스킬을 강제 종료할때마다
        /// </summary>
        public virtual void OnPrevSuppressed()
        {

        }
    }
}
