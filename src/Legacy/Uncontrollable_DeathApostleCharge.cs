/*
 * Drives an apostle that charges with a lance along its passage. When targets are near and it is
 * idle, Execute calls SetAttackNode to choose a charge direction and end node, then ReadyAttack to
 * start a windup under brief super armor. The public Charge raises the movement multiplier to 12
 * and runs to the end node. While chargeDamageEnable is set, ChargeDamage hits units just ahead of
 * the apostle, each once per charge. A worker the hit would kill is impaled instead and finished
 * later in DecoupleAttached. EndAttack restores speed, and starting the 10-unit attackDelay lets
 * Execute pursue a random nearby target before the next charge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Legacy
{
    public class Uncontrollable_DeathApostleCharge : Uncontrollable_DeathApostle
    {
        #region res

        private const string faceSrc = "Sprites/Agent/face_something/Fainted";
        private const string moduleSrc = "Agent/ApostleLanceModule";
        #endregion
        #region constants
        /// <summary>
        /// Multiplier set on model.movementMul while charging.
        /// </summary>
        private const float chargeSpeedMult = 12f;
        /// <summary>
        /// R damage dealt to each unit hit during one charge.
        /// </summary>
        private const float chargeDamage = 12f;
        /// <summary>
        /// Length passed to attackDelay.StartTimer after a charge.
        /// </summary>
        private const float attackDelayTime = 10f;
        /// <summary>
        /// Reach ahead of the apostle along x. With the apostle at x = 5 facing right, units with x
        /// in (5, 6] are hit.
        /// </summary>
        private const float chargeSpace = 1f;
        private bool _isFaceToRight = true;
        /// <summary>
        /// Captured in the constructor and restored by SetDefSpeed after a charge.
        /// </summary>
        private float initialSpeedMult = 1f;
        #endregion
        /// <summary>
        /// True from SetAttackNode until the delay timer ends in Execute.
        /// </summary>
        private bool isAttacking = false;
        /// <summary>
        /// True from Charge until EndAttack. It switches Execute to dealing damage and allows the
        /// automatic EndAttack once the charge stops.
        /// </summary>
        private bool chargeDamageEnable = false;
        private Timer attackDelay = new Timer();
        /// <summary>
        /// Units already hit this charge, so each takes damage once; EndAttack clears it.
        /// </summary>
        List<UnitModel> attackedUnit = new List<UnitModel>();
        /// <summary>
        /// The worker impaled on the lance. While it is set, EndAttack leaves the delay for
        /// DecoupleAttached to start.
        /// </summary>
        private UnitModel attachedUnit = null;
        /// <summary>
        /// The node chosen by SetAttackNode; it is both the charge destination and the anchor
        /// passed to the lance.
        /// </summary>
        private MapNode attackEndNode = null;
        private AgentAnim agentANimScript = null;
        public bool animBlock = false;
        public Uncontrollable_DeathApostleCharge(WorkerModel model, DeathAngel angel, int apostleNumber, Sprite hairSprite)
        {
            this.model = model;
            this.angel = angel;
            this.apostleNumber = apostleNumber;
            this.hairSprite = hairSprite;

            // The multiplier in effect at construction is the one SetDefSpeed later restores.
            initialSpeedMult = model.movementMul;
            Debug.Log(model.name + "Apostle Advent (charge)");
        }
        private PassageObjectModel currentPassage
        {
            get
            {
                return movable.GetPassage();
            }
        }
        private bool isFaceToRight
        {
            get
            {
                return _isFaceToRight;
            }
            set
            {
                _isFaceToRight = value;
            }
        }
        ApostleLanceScript lanceScript;
        /// <summary>
        /// base.Init must run first, because it creates animScript and the lance module is parented
        /// to animScript.transform. The apostle gets 170 base max HP and 3 base movement, and the
        /// lance pick area is moved onto the first child of the charge object at a fixed offset,
        /// turned 90 degrees.
        /// </summary>
        public override void Init()
        {
            base.Init();
            model.baseMaxHp = 170;
            model.RecoverHP(model.maxHp);
            model.baseMovement = 3f;


            GameObject femReselinModule = Prefab.LoadPrefab(moduleSrc);
            lanceScript = femReselinModule.GetComponent<ApostleLanceScript>();

            femReselinModule.transform.SetParent(animScript.transform);
            femReselinModule.transform.localScale = Vector3.one;
            femReselinModule.transform.localPosition = Vector3.zero;
            femReselinModule.transform.localRotation = Quaternion.identity;
            lanceScript.LancePickArea.transform.SetParent(animScript.charge.transform.GetChild(0));
            lanceScript.LancePickArea.transform.localPosition = new Vector3(0.54f,3.33f,0);
            lanceScript.LancePickArea.transform.localScale = Vector3.one;
            lanceScript.LancePickArea.transform.localRotation = Quaternion.Euler(0,0,90f);
            
        }
        public override void Execute()
        {
            // While no attack animation plays, suppression stops Execute. A forced death triggers
            // OnRealDie unless the animator's Suicide bool is already set. During an attack
            // animation these checks are skipped.
            if (!isAttackAnimPlaying)
            {
                if (isSuppressed && forcelyDie && !animScript.animator.GetBool("Suicide"))
                {
                    animScript.OnRealDie();
                    return;
                }
                else if (isSuppressed)
                {
                    return;
                }
            }
            // Nothing else runs while transforming or when the apostle is off any passage.
            if (isTranforming)
            {
                return;
            } if (currentPassage == null)
            {
                return;
            }
            // A guard on a different passage from the angel is teleported back.
            if (guardAngel)
            {
                if (movable.GetPassage().GetId() != angel.model.GetMovableNode().GetPassage().GetId())
                {
                    TeleportToAngel();
                }
            }
            List<UnitModel> targets = new List<UnitModel>();
            bool hasTargets = CheckNearUnit(ref targets);
            // When the delay timer reports done, the pursuit stops and isAttacking clears, so the
            // next Execute with targets can start a new charge.
            if (attackDelay.RunTimer())
            {
                model.StopAction();
                currentAttackTarget = null;
                isAttacking = false;
            }
            // The charge is over when the apostle has stopped moving with no command and no delay
            // running while damage is still enabled.
            if (isAttacking && !attackDelay.started && GetCurrentCommand() == null && !movable.IsMoving() && chargeDamageEnable)
            {//근처에 적이 아무도 없을 때
                EndAttack();
                return;
            }
            // With targets near, the mode depends on state: during the delay it pursues a random
            // target, when idle it sets up a new charge, and while charging it deals damage.
            if (hasTargets)
            {
                if (attackDelay.started)
                {
                    if (currentAttackTarget == null&&!animTrans)
                    {
                        currentAttackTarget = GetRandomNearTarget(targets);
                        model.PursueUnconAgent(currentAttackTarget);
                    }
                }
                else if (!isAttacking)
                {
                    SetAttackNode(targets);
                    ReadyAttack();
                }
                else if (chargeDamageEnable)
                {
                    // The debug text lists every target's name followed by a space, for example "A
                    // B ".
                    animScript.currentAttackTarget.text = string.Empty;
                    foreach (var temp in targets)
                    {
                        animScript.currentAttackTarget.text += temp.GetUnitName() + " ";
                    }
                    ChargeDamage(targets);

                }
            }

            // Roams only when there are no targets, no command, no current target, no attack and
            // no animTrans.
            if (!hasTargets && GetCurrentCommand() == null && currentAttackTarget == null && !isAttacking&&!animTrans)
            { //명령이 없으매 공격 중이 아니며 근처에 유닛이 없을 때 이동
                MakeMovement();
            }
        }
        /// <summary>
        /// Picks a random target and faces it; equal x counts as facing right. It then scans the
        /// passage for the farthest node at or beyond the apostle in that direction (resultNode)
        /// and the farthest node strictly behind it (tempResult).
        /// </summary>
        void SetAttackNode(List<UnitModel> targets)
        {
            if (targets.Count == 0)
            {
                return;
            }
            isAttacking = true;
            currentAttackTarget = targets[Random.Range(0, targets.Count)];
            MovableObjectNode currentTargetNode = currentAttackTarget.GetMovableNode();
            float srcPos, targetPos;
            srcPos = movable.GetCurrentViewPosition().x;
            targetPos = currentTargetNode.GetCurrentViewPosition().x;
            bool isFaceToRight = srcPos <= targetPos;
            MapNode[] nodes = currentPassage.GetNodeList();
            MapNode resultNode = null;
            MapNode tempResult = null;
            float tempDist = srcPos;
            float curDist = srcPos;
            foreach (MapNode node in nodes)
            {
                Vector3 tempPos = node.GetPosition();
                if (isFaceToRight)
                {
                    if (tempPos.x >= tempDist)
                    {
                        resultNode = node;
                        tempDist = tempPos.x;
                    }
                    else if (tempPos.x < curDist)
                    {
                        tempResult = node;
                        curDist = tempPos.x;
                    }
                }
                else
                {
                    if (tempPos.x <= tempDist)
                    {
                        resultNode = node;
                        tempDist = tempPos.x;
                    }
                    else if (tempPos.x > curDist)
                    {
                        tempResult = node;
                        curDist = tempPos.x;
                    }
                }
            }
            // If the apostle already stands at the far end, it turns around. Example: nodes at x
            // 0, 4 and 8 with the apostle at 8 facing right give resultNode at 8, so it faces left
            // and charges to the node at 0.
            if (tempResult != null && resultNode.GetPosition().x == srcPos)
            {
                isFaceToRight = !isFaceToRight;
                resultNode = tempResult;
            }
            this.isFaceToRight = isFaceToRight;
            attackEndNode = resultNode;
        }
        /// <summary>
        /// Starts the windup: attack animation flagged, damage off, movement stopped, ReadyCharge
        /// played, and a CAST_SUPERARMOR buff added with argument 1.
        /// </summary>
        void ReadyAttack()
        {
            isAttackAnimPlaying = true;
            chargeDamageEnable = false;
            StopMovement();
            Debug.Log("Charge ready");
            animScript.ReadyCharge();
            model.AddUnitBuf(new SuperArmorBuf(UnitBufType.CAST_SUPERARMOR, 1f, 0f));

        }
        public void Charge()
        {
            Debug.Log("Charge");
            chargeDamageEnable = true;
            SetChargeSpeed();
            model.MoveToNode(attackEndNode);
            // If the windup's super armor is gone when the charge begins, the attack is ended at
            // once instead.
            if (model.superArmor <= 0)
            {
                model.StopAction();
                EndAttack();
            }
            else
            {
                // Otherwise the windup buff is swapped for one with argument 10000 that lasts
                // through the run.
                UnitBuf buf = model.GetUnitBufByType(UnitBufType.CAST_SUPERARMOR);
                if (buf != null)
                {
                    model.RemoveUnitBuf(buf);
                }
                model.AddUnitBuf(new SuperArmorBuf(UnitBufType.CAST_SUPERARMOR, 10000f, 0f));
            }
        }

        /// <summary>
        /// Restores speed, clears the hit list and removes the super armor buff. With a unit
        /// impaled, EndCharge(true) is played and the delay waits for DecoupleAttached; otherwise
        /// the delay starts now.
        /// </summary>
        void EndAttack()
        {
            chargeDamageEnable = false;
            Debug.Log("Stop");
            SetDefSpeed();
            attackedUnit.Clear();
            if (attachedUnit != null)
                animScript.EndCharge(true);
            else
            {
                ClearAttackParam();
                animScript.EndCharge(false);
            }
            
            UnitBuf buf = model.GetUnitBufByType(UnitBufType.CAST_SUPERARMOR);
            if(buf != null)
            {
                model.RemoveUnitBuf(buf);
            }
        }
        /// <summary>
        /// Starts the post-charge delay and drops the target. While the delay runs, Execute pursues
        /// a new random target.
        /// </summary>
        private void ClearAttackParam()
        {
            attackDelay.StartTimer(attackDelayTime);
            currentAttackTarget = null;
        }

        /// <summary>
        /// Hits only units within chargeSpace ahead of the apostle in its facing direction,
        /// skipping units already hit this charge.
        /// </summary>
        void ChargeDamage(List<UnitModel> near)
        {
            float srcPos;
            srcPos = movable.GetCurrentViewPosition().x;
            int length = near.Count;
            for (int i = 0; i < length; ++i)
            {
                UnitModel unit = near[i];
                if (unit == null)
                {
                    continue;
                }
                if (attackedUnit.Contains(unit))
                {
                    continue;
                }

                MovableObjectNode nodeModel = unit.GetMovableNode();
                float tempPos = nodeModel.GetCurrentViewPosition().x;
                if (isFaceToRight)
                {
                    if (tempPos > srcPos && tempPos <= srcPos + chargeSpace)
                    {
                        TakeChargeDamage(unit);
                    }
                }
                else
                {
                    if (tempPos < srcPos && tempPos >= srcPos - chargeSpace)
                    {
                        TakeChargeDamage(unit);
                    }
                }
            }
        }
        /// <summary>
        /// A dead worker is just marked as hit. If the 12 damage would bring a worker to 0 or below
        /// and nothing is impaled yet, it is impaled instead. For example, 10 hp minus 12 is at
        /// most 0, so the worker is attached, made invincible and loses control. A second lethal
        /// hit in the same charge deals damage normally.
        /// </summary>
        private void TakeChargeDamage(UnitModel target)
        {
            if (target is WorkerModel)
            {
                WorkerModel worker = target as WorkerModel;
                if (worker.IsDead())
                {
                    attackedUnit.Add(target);
                    return;
                }
                else if (worker.hp - chargeDamage <= 0f && attachedUnit == null)
                {
                    AttachUnit(worker);
                    worker.SetInvincible(true);
                    worker.LoseControl();
                    attackedUnit.Add(target);
                    return;
                }
                else
                {
                    worker.TakeDamage(new DamageInfo(RwbpType.R, chargeDamage));
                    if (worker.IsDead())
                    {
                        OnKillWorker(worker);
                    }
                }
            }
            else if (target is CreatureModel)
            {
                CreatureModel creature = target as CreatureModel;
                // Suppressed or returning creatures take no damage but are still marked as hit
                // below.
                switch (creature.state)
                {
                    case CreatureState.SUPPRESSED:
                    case CreatureState.SUPPRESSED_RETURN:
                        break;
                    default:
                        creature.TakeDamage(model, new DamageInfo(RwbpType.R, chargeDamage));
                        break;
                }

            }
            attackedUnit.Add(target);
        }
        #region Death
        /// <summary>
        /// Any unit is recorded as attached, but only a worker is pinned. Its movement and rotation
        /// are blocked, it is attached to the lance at the end node with the current facing, its
        /// shadow is removed, and an agent's overlay is disabled.
        /// </summary>
        void AttachUnit(UnitModel unit)
        {
            Debug.Log("꿰어짐 : " + unit.GetUnitName());
            attachedUnit = unit;
            if (unit is WorkerModel)
            {
                WorkerModel worker = unit as WorkerModel;
                WorkerUnit script = worker.GetWorkerUnit();
                script.blockMoving = true;
                script.blockRotation = true;
                lanceScript.Attach(script,attackEndNode,isFaceToRight);
                script.RemoveShadow();
                if (worker is AgentModel)
                {
                    (worker as AgentModel).GetUnit().OnOverlayDisabled();
                }
            }
        }

        /// <summary>
        /// Does nothing when no unit is impaled. Otherwise the worker is killed directly by lifting
        /// invincibility, setting hp to 0 and calling OnDie. The lance then lets go, the delay
        /// starts, and clearing isAttackAnimPlaying turns the suppression checks in Execute back
        /// on.
        /// </summary>
        public void DecoupleAttached()
        {
            if (attachedUnit==null)
            {
                return;
            }
            Debug.Log("랜스차징 : " + attachedUnit.GetUnitName());
            if (attachedUnit is WorkerModel)
            {
                WorkerModel worker = (attachedUnit as WorkerModel);
                WorkerUnit script = worker.GetWorkerUnit();
                worker.SetInvincible(false);
                worker.hp = 0;
                script.DisableUI();
                script.DisableShadow();
                worker.OnDie();
                Debug.Log("Make Effect");
                script.DisableUI();
                script.RemoveShadow();
                
                if (worker is AgentModel)
                {
                    (script as AgentUnit).OnOverlayDisabled();
                }
            }
            lanceScript.Decouple();
            attachedUnit = null;
            ClearAttackParam();
            isAttackAnimPlaying = false;
        }
        #endregion
        public override void OnPrevDie()
        {
            base.OnPrevDie();

        }
        public override void OnKillTarget()
        {
            // The target is dropped before the base handler runs.
            if (currentAttackTarget != null)
            {
                currentAttackTarget = null;

            }
            base.OnKillTarget();
        }
        #region Speed

        /////////스포드조작
        private void SetChargeSpeed()
        {
            // Sets the multiplier to chargeSpeedMult (12) for the run; SetDefSpeed puts back the
            // value captured at construction.
            model.movementMul = chargeSpeedMult;
        }

        private void SetDefSpeed()
        {
            model.movementMul = initialSpeedMult;
        }
        #endregion
        #region Death
        public void OnKillWorker(WorkerModel worker)
        {
            // Only agents go on to OnKillAgent and permanent deletion.
            if (worker is AgentModel)
            {
                OnKillAgent(worker as AgentModel);
            }
        }
        public void OnKillCreature(CreatureModel creature)
        {
        }
        #endregion
    }
}
