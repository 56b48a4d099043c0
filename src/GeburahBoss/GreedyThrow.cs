/*
 * Runs Geburah through a chain of portals on random horizontal passages, slashing units ahead of
 * it while a projectile follows the same route, and ends with an arrival attack at another sefira.
 * ParamInit builds the legs: the current passage as the initial leg, up to PassageCount distinct
 * active horizontal passages that are not short hubs, and a last leg on a random sefira's passage.
 * OnStart faces Geburah toward the first leg's end and opens portals one leg per Freq, while
 * animation events launch the projectile, start the run, apply collected slash damage and re-arm
 * attacking. ExecuteNextInfo chains the legs through move end commands, the damage callback hits
 * the arrival area, and OnEnd clears callbacks, destroys portals and queues an idle action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GeburahBoss
{
    public class GreedyThrow : GeburahAction
    {
        /// <summary>
        /// Legs still to run, dequeued by ExecuteNextInfo; movementInfoList keeps every leg for
        /// portal creation, the initial facing and the projectile's route.
        /// </summary>
        Queue<MovementInfo> movementInfo = new Queue<MovementInfo>();
        List<MovementInfo> movementInfoList = new List<MovementInfo>();
        List<Animator> portalAnim = new List<Animator>();
        /// <summary>
        /// Units gathered in P4_RunningAttack range while a slash plays; all are damaged together
        /// on event 423 and the list is then cleared.
        /// </summary>
        List<UnitModel> currentDamageTargets = new List<UnitModel>();
        int PassageCount { get; }

        public GreedyThrow(GeburahCoreScript geburah, int passageCount) : base(geburah)
        {
            this.PassageCount = passageCount;
        }

        private int moveCount = 0;
        private int moveMax = 0;
        private MovementBuf buf = null;
        private const float animClipTime = 1f;
        private const string portalSrc = "Portal";
        private float speedFactor = 4f;
        public const float speedValue = 32f;

        Timer _delayTimer = new Timer();

        /// <summary>
        /// 1/(moveMax + 1) between opening the portals of consecutive legs; with 4 legs they open
        /// 0.2 apart. It is 1 while moveMax is still 0.
        /// </summary>
        float Freq
        {
            get
            {
                if (moveMax == 0)
                {
                    return 1f;
                }
                return 1 / ((float)moveMax + 1);
            }
        }

        public override void ParamInit()
        {
            moveCount = 0;
            List<PassageObjectModel> aa = new List<PassageObjectModel>(MapGraph.instance.GetPassageObjectList());
            List<PassageObjectModel> bb = new List<PassageObjectModel>();
            List<PassageObjectModel> cc = new List<PassageObjectModel>();

            movementInfo.Clear();
            movementInfoList.Clear();

            // Candidates must be active, horizontal, have a map object that is not a short hub,
            // differ from the current passage, and not already be listed.
            foreach (PassageObjectModel m in aa)
            {
                if (!m.isActivate) continue;
                if (m.type != PassageType.HORIZONTAL) continue;
                if (SefiraMapLayer.instance.GetPassageObject(m) == null) continue;
                if (SefiraMapLayer.instance.GetPassageObject(m).type == SpaceObjectType.HUBSHORT) continue;
                if (geburah.currentPassage == m) continue;
                if (bb.Contains(m)) continue;

                bb.Add(m);
            }
            MovementInfo info = new MovementInfo(geburah.currentPassage);
            info._isInitial = true;

            movementInfo.Enqueue(info);
            movementInfoList.Add(info);

            // Picks min(candidates, PassageCount) distinct passages at random, removing each pick
            // from bb so none repeats.
            int passageCount = Mathf.Min(bb.Count, PassageCount);

            for (int i = 0; i < passageCount; i++)
            {
                PassageObjectModel targetPassage = bb[UnityEngine.Random.Range(0, bb.Count)];
                bb.Remove(targetPassage);
                cc.Add(targetPassage);
            }
            for (int i = 0; i < cc.Count; i++)
            {
                MovementInfo _info = new MovementInfo(cc[i]);
                movementInfo.Enqueue(_info);
                movementInfoList.Add(_info);
            }
            // The last leg sets no end node; ExecuteNextInfo moves it to its passage's center node
            // instead.
            info = new MovementInfo(geburah.GetRandomMoveSefira(geburah.GetCurrentStandingSefira()).sefiraPassage);
            info._isLast = true;
            movementInfo.Enqueue(info);
            movementInfoList.Add(info);

            moveMax = movementInfoList.Count;
            geburah.SetEventCalledInvoked(new GeburahEventCalled(OnEventCalled));
            geburah.SetDamageInvoked(new GeburahActionMethod(OnGiveDamage));
            // OnAttackEnd is the callback that ends this action.
            geburah.SetAttackEndInvoked(new GeburahActionMethod(OnAttackEnd));

            geburah.MakeBattleDesc(GeburahStaticInfo.Id_TeleportStart);

        }

        public void OnAttackEnd()
        {
            EndAction();
        }

        public void OnGiveDamage()
        {
            // Arrival damage rolls a separate random P4 damage for each unit in
            // MimicriArriveRange.
            List<UnitModel> targets = geburah.GetRangedTargets(geburah.GetNearUnits(), GeburahStaticInfo.MimicriArriveRange.front, GeburahStaticInfo.MimicriArriveRange.rear);
            foreach (UnitModel unit in targets)
            {
                //데미지 주기
                geburah.GeburahGiveDamage(unit, GeburahStaticInfo.GetP4RandomDamage(), false);
            }

            // Without a current passage there are no bounds for the slash effects, so the effects
            // and the end sound are skipped and only the damage is applied.
            PassageObjectModel pa = Movable.currentPassage;
            if (pa == null)
                return;

            float scale = Movable.currentScale;

            float leftEnd = 0f;
            float rightEnd = 0f;
            // leftEnd and rightEnd are filled here and used as x bounds for the effects.
            pa.GetVerticalRange(ref leftEnd, ref rightEnd);
            Vector3 v = Movable.GetCurrentViewPosition();

            // Integer Random.Range excludes its maximum, so 7 to 9 effects are made; the same
            // holds for the prefab suffix, 0 or 1.
            int effectCount = UnityEngine.Random.Range(7, 10);
            for (int i = 0; i < effectCount; i++)
            {
                //이펙트 생성
                Vector3 p = new Vector3(UnityEngine.Random.Range(Mathf.Max(leftEnd, v.x - 5f), Mathf.Min(rightEnd, v.x + 5f)), v.y, v.z);

                GameObject obj = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GeburahSlash" + UnityEngine.Random.Range(0, 2));

                obj.transform.SetParent(EffectLayer.currentLayer.transform);
                // Raised 1 to 2 units times the scale and shifted 1 unit lower in z.
                obj.transform.position = new Vector3(p.x, p.y + UnityEngine.Random.Range(1f, 2f) * scale, p.z - 1f);

                Vector3 scaleUp = Vector3.one * 2f * scale;
                if (UnityEngine.Random.value <= 0.5f)
                {
                    scaleUp.x = -scaleUp.x;
                }
                obj.transform.localScale = scaleUp;
                obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            geburah.MakeSound(GeburahSoundInfo.P4_Attack_End_0);
        }


        public override void OnStart()
        {
            base.OnStart();

            geburah.AnimScript.OnStartAttack(2);

            UnitDirection dir = UnitDirection.RIGHT;
            // Geburah faces right when the first leg's end is at or right of its current view x,
            // and left otherwise.
            Vector3 v = movementInfoList[0].end.GetPosition();

            dir = v.x - geburah.movable.GetCurrentViewPosition().x >= 0f ? UnitDirection.RIGHT : UnitDirection.LEFT;

            geburah.movable.SetDirection(dir);

            // The first leg's portals open immediately; OnExecute opens the rest, one leg per
            // Freq.
            OnReadyForRun(movementInfoList[moveCount++]);
            _delayTimer.StartTimer(Freq);

        }

        /// <summary>
        /// Set when a slash animation starts and cleared by event 424, so only one slash is started
        /// at a time.
        /// </summary>
        bool _isAttacking = false;
        bool _isLastArrived = false;
        public override void OnExecute()
        {
            base.OnExecute();

            if (_delayTimer.started && _delayTimer.RunTimer())
            {
                if (moveCount < moveMax)
                {
                    OnReadyForRun(movementInfoList[moveCount++]);
                    _delayTimer.StartTimer(Freq);
                }
            }
            // Slash logic runs only once event 421 has started the run and stops on the last leg.
            if (currentInfo != null)
            {
                if (!currentInfo._isLast)
                {
                    // While not attacking, a unit 0 to 5 units ahead along the facing starts the
                    // Attack animation; facing right at x = 10, a unit at x = 13 triggers it and
                    // one at x = 8 does not.
                    if (!_isAttacking)
                    {
                        List<UnitModel> units = geburah.GetNearUnits();
                        UnitDirection dir = geburah.movable.GetDirection();
                        float ppX = geburah.movable.GetCurrentViewPosition().x;
                        float range = 5f;
                        bool _canAttack = false;
                        foreach (UnitModel unit in units)
                        {
                            float uX = unit.GetCurrentViewPosition().x;

                            if (dir == UnitDirection.RIGHT)
                            {
                                if (ppX + range >= uX && ppX <= uX)
                                {
                                    _canAttack = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (ppX - range <= uX && ppX >= uX)
                                {
                                    _canAttack = true;
                                    break;
                                }
                            }
                        }
                        if (_canAttack)
                        {
                            _isAttacking = true;
                            geburah.AnimScript.animator.SetTrigger("Attack");
                        }
                    }
                    else
                    {
                        // While the slash plays, every unit in P4_RunningAttack range is added
                        // once; its damage waits for event 423.
                        List<UnitModel> targets = geburah.GetRangedTargets(geburah.GetNearUnits(), GeburahStaticInfo.P4_RunningAttack.front, GeburahStaticInfo.P4_RunningAttack.rear);
                        foreach (UnitModel unit in targets)
                        {
                            if (currentDamageTargets.Contains(unit))
                                continue;
                            currentDamageTargets.Add(unit);
                        }
                    }
                }

            }

        }


        void OnReadyForRun(MovementInfo info)
        {
            // Portals are raised 2 units and scaled by the passage's scaleFactor; initial legs get
            // no start portal and last legs no end portal.
            float ratio = info.passage.scaleFactor;
            if (!info._isInitial)
            {
                Vector3 vec = info.start.GetPosition();
                vec.y += 2f * ratio;
                info._startAnimator = MakePortal(vec);
                info._startAnimator.transform.localScale = Vector3.one * ratio;
            }
            if (!info._isLast)
            {
                Vector3 vec2 = info.end.GetPosition();
                vec2.y += 2f * ratio;
                info._endAnimator = MakePortal(vec2);
                info._endAnimator.transform.localScale = Vector3.one * ratio;
            }

        }

        public Animator MakePortal(Vector3 pos)
        {
            GameObject obj = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/Portal");
            obj.transform.SetParent(EffectLayer.currentLayer.transform);
            obj.transform.position = pos;
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            obj.transform.localScale = Vector3.one;
            obj.gameObject.SetActive(true);

            Animator anim = obj.GetComponent<Animator>();
            // Recorded so OnEnd destroys every portal this action made.
            portalAnim.Add(anim);
            return anim;
        }

        public override void OnEnd()
        {
            Animator.SetInteger("AttackType", 0);
            geburah.SetSpeed(4.8f);
            geburah.ClearEventInvoked();
            geburah.ClearAttackEndInvoked();
            geburah.ClearDamageInvoked();
            foreach (Animator animator in portalAnim)
            {
                GameObject.Destroy(animator.gameObject);
            }
            // Every ending of this action, including the one from OnAttackEnd, queues this idle as
            // the next action.
            geburah.EnqeueAction(new GeburahIdle(geburah, 20f, true));
        }
        public void OnEventCalled(int i)
        {
            // Events: 420 launches the projectile, 421 starts the run, -1 plays a sound, 423
            // applies the collected slash damage, 424 allows the next slash, 425 and 426 play end
            // and rest cues; 422 and other numbers do nothing.
            switch (i)
            {
                case 420:
                    MakeProjectile();
                    geburah.MakeSound(GeburahSoundInfo.Teleport_1);
                    break;
                case 421:
                    geburah.SetSpeed(speedValue);
                    ExecuteNextInfo();
                    break;
                case -1:
                    geburah.MakeSound(GeburahSoundInfo.Teleport_0);
                    break;
                case 422:
                    break;
                case 423:
                    foreach (UnitModel unit in currentDamageTargets)
                    {
                        geburah.GeburahGiveDamage(unit, GeburahStaticInfo.GetP4RandomDamage(), false);
                        geburah.MakeSlash(unit);
                    }
                    currentDamageTargets.Clear();
                    geburah.MakeBattleDesc(GeburahStaticInfo.Id_RunningAttack);
                    // Integer Random.Range(1, 4) gives the suffix 1, 2 or 3.
                    geburah.MakeSound("Weapons/judgement2_"+UnityEngine.Random.Range(1,4));
                    break;
                case 424:
                    // Re-arms the range check in OnExecute so the next unit ahead can start
                    // another slash.
                    _isAttacking = false;
                    break;
                case 425:
                    geburah.MakeSound(GeburahSoundInfo.P4_Attack_End_1);
                    break;
                case 426:
                    geburah.MakeSound(GeburahSoundInfo.Rest);
                    geburah.MakeBattleDesc(GeburahStaticInfo.Id_Groggy);
                    break;
            }
        }

        void MakeProjectile()
        {
            //데미지 입힘
            GeburahProjectile proj = null;
            var origin = geburah.AnimScript.LeftHandFollower;
            if (geburah.GenProjectile(origin, ProjectileType.MAGICALGIRL, out proj))
            {
                proj.transform.localRotation = Quaternion.Euler(Vector3.zero);

                proj.animator.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                proj.animator.transform.localRotation = Quaternion.Euler(Vector3.zero);
                proj.animator.transform.localPosition = new Vector3(0f, 2.5f, 1f);

                // Start and target are passed as zero, and MovementInit then receives the full leg
                // list.
                proj.Init(ProjectileType.MAGICALGIRL, Vector3.zero, Vector3.zero, 10, 60, GeburahStaticInfo.Projectile_Magical);
                proj.MovementInit(movementInfoList);
                proj._cancelDamageOnArrive = false;
                proj.Size = new Vector3(10f, 10f);
            }

        }

        /// <summary>
        /// Empty end command for the last move, so finishing it does not chain another leg.
        /// </summary>
        void OnExecuteEnd()
        {
        }

        MovementInfo currentInfo = null;
        /// <summary>
        /// Runs on event 421 for the first leg and then as the end command of each middle move. It
        /// closes the previous end portal, relocates the model to the leg's start unless the leg is
        /// initial, and moves toward the leg's end; the last leg instead moves to its passage
        /// center, gets the empty end command, and starts the running-end animation and arrival
        /// description. With an empty queue it only logs.
        /// </summary>
        void ExecuteNextInfo()
        {
            if (movementInfo.Count == 0)
            {
                GeburahCoreScript.Log("Running Ended");
                return;
            }
            if (currentInfo != null && currentInfo._endAnimator != null)
            {
                currentInfo._endAnimator.SetTrigger("Disappear");
            }
            currentInfo = movementInfo.Dequeue();
            GeburahCoreScript.Log(movementInfo.Count.ToString());
            if (!currentInfo._isInitial)
            {
                geburah.model.SetCurrentNode(currentInfo.start);
            }
            if (currentInfo._isLast)
            {
                geburah.model.MoveToNode(currentInfo.passage.centerNode);
                geburah.model.GetCurrentCommand().SetEndCommand(OnExecuteEnd);
                geburah.AnimScript.OnRunningEnd();
                geburah.MakeBattleDesc(GeburahStaticInfo.Id_P4ArriveAttack);
            }
            else
            {
                geburah.model.MoveToNode(currentInfo.end);
                geburah.model.GetCurrentCommand().SetEndCommand(ExecuteNextInfo);
            }
            if (currentInfo._startAnimator != null)
            {
                currentInfo._startAnimator.SetTrigger("Disappear");
            }
        }

    }
}
