/*
 * Makes Geburah run through a chain of portals across several random passages and stop at another
 * sefira, damaging units it passes. ParamInit builds the legs: the current passage first, then up
 * to PassageCount distinct active horizontal or vertical passages, and finally the center of a
 * random sefira's passage. OnStart and then OnExecute open the portals of one leg every Freq,
 * while animation event 11 adds a movement buff, raises the speed and starts ExecuteNextInfo,
 * which moves the model along each leg and chains itself as the end command of every move. Event
 * 12 ends the action; OnEnd removes the buff, resets speed, clears callbacks and destroys every
 * portal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GeburahBoss
{
    public class GreedyTelepeort : GeburahAction
    {
        /// <summary>
        /// Legs still to run, dequeued by ExecuteNextInfo; movementInfoList keeps every leg in
        /// order so portals can be created by index.
        /// </summary>
        Queue<MovementInfo> movementInfo = new Queue<MovementInfo>();
        List<MovementInfo> movementInfoList = new List<MovementInfo>();
        /// <summary>
        /// Units already hit on the current leg; cleared at the start of every leg, so a unit can
        /// be hit again on the next one.
        /// </summary>
        List<UnitModel> damaged = new List<UnitModel>();
        int PassageCount { get; }
        List<Animator> portalAnim = new List<Animator>();

        /// <summary>
        /// The damage sound plays only while this timer is not started, so hits close together
        /// share one sound.
        /// </summary>
        Timer _damageSoundTimer = new Timer();

        public GreedyTelepeort(GeburahCoreScript geburah, int passageCount) : base(geburah)
        {
            this.PassageCount = passageCount;
        }

        private int moveCount = 0;
        private int moveMax = 0;
        private MovementBuf buf = null;
        private const float animClipTime = 1f;
        private float speedFactor = 1f;

        Timer _delayTimer = new Timer();

        /// <summary>
        /// Delay between opening the portals of consecutive legs, 1/(moveMax + 1); with 5 legs
        /// portals open 1/6 apart. It is 1 while moveMax is still 0.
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
        public const float speedValue = 32f;

        /// <summary>
        /// True once event 11 has created the movement buff; OnExecute deals running damage only
        /// after that.
        /// </summary>
        bool isRunning
        {
            get
            {
                return buf != null;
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

            // Candidates must be active, horizontal or vertical, have a map object that is not a
            // short hub, differ from Geburah's current passage, and not already be listed.
            foreach (PassageObjectModel m in aa)
            {
                if (!m.isActivate) continue;
                if (m.type != PassageType.HORIZONTAL && m.type != PassageType.VERTICAL) continue;
                if (SefiraMapLayer.instance.GetPassageObject(m) == null) continue;
                if (SefiraMapLayer.instance.GetPassageObject(m).type == SpaceObjectType.HUBSHORT) continue;
                if (geburah.currentPassage == m) continue;
                if (bb.Contains(m)) continue;

                bb.Add(m);
            }
            // The first leg runs on the current passage and is marked initial, so it gets no start
            // portal and the model is not relocated before it moves.
            MovementInfo info = new MovementInfo(geburah.currentPassage);
            info._isInitial = true;

            movementInfo.Enqueue(info);
            movementInfoList.Add(info);

            // Never more middle legs than candidates; PassageCount 4 with 2 candidates gives 2.
            // Each pick is removed from bb, so no passage repeats.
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
            // The last leg ends at the center node of a random sefira's passage and is marked
            // last, so it gets no end portal.
            info = new MovementInfo(geburah.GetRandomMoveSefira(geburah.GetCurrentStandingSefira()).sefiraPassage);
            info._isLast = true;
            info.end = info.passage.centerNode;
            movementInfo.Enqueue(info);
            movementInfoList.Add(info);

            // moveMax counts every leg, including the initial and last ones, so Freq and the
            // portal loop cover all of them.
            moveMax = movementInfoList.Count;
            geburah.SetEventCalledInvoked(new GeburahEventCalled(OnEventCalled));
            geburah.SetDamageInvoked(new GeburahActionMethod(OnGiveDamage));
            geburah.MakeSound(GeburahSoundInfo.Teleport_Start);

        }

        public override void OnStart()
        {
            base.OnStart();

            geburah.AnimScript.OnTeleportStart();

            // The first leg's portals open immediately; the rest follow from OnExecute, each after
            // another Freq delay.
            OnReadyForRun(movementInfoList[moveCount++]);
            _delayTimer.StartTimer(Freq);

            geburah.MakeBattleDesc(GeburahStaticInfo.Id_GreedyTeleportStart);
        }

        public static DamageInfo damageInfo = GeburahStaticInfo.Greedy_Running;
        public override void OnExecute()
        {
            base.OnExecute();

            if (_damageSoundTimer.started && _damageSoundTimer.RunTimer())
            { 
                
            }

            if (_delayTimer.started && _delayTimer.RunTimer())
            {
                // Once every leg has portals, the delay timer is no longer restarted.
                if (moveCount < moveMax)
                {
                    OnReadyForRun(movementInfoList[moveCount++]);
                    _delayTimer.StartTimer(Freq);
                }
            }

            // Running damage applies only after the run began and while the model is actually
            // moving, to units inside GreedyRunningRange.
            if (isRunning && Movable.IsMoving())
            {
                List<UnitModel> units = geburah.GetNearUnits();
                List<UnitModel> targets = geburah.GetRangedTargets(units, GeburahStaticInfo.GreedyRunningRange.front, GeburahStaticInfo.GreedyRunningRange.rear);
                foreach (UnitModel unit in targets)
                {
                    if (damaged.Contains(unit))
                        continue;
                    damaged.Add(unit);

                    //데미지 입힘
                    geburah.GeburahGiveDamage(unit, damageInfo, true);
                    if (!_damageSoundTimer.started)
                    {
                        _damageSoundTimer.StartTimer(0.5f);
                        geburah.MakeSound(GeburahSoundInfo.Teleport_Damage);
                    }
                }
            }
        }

        /// <summary>
        /// Portals are raised 2 units and scaled by the passage's scaleFactor; with scaleFactor 1.5
        /// a portal sits 3 units above its node at scale 1.5. Initial legs get no start portal and
        /// last legs no end portal.
        /// </summary>
        void OnReadyForRun(MovementInfo info)
        {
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
            // Every portal is recorded here so OnEnd can destroy them all.
            portalAnim.Add(anim);
            return anim;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            geburah.model.RemoveUnitBuf(buf);
            // Resets the speed to 4.8 after event 11 raised it to speedValue.
            geburah.SetSpeed(4.8f);
            geburah.ClearEventInvoked();
            geburah.ClearDamageInvoked();
            foreach (Animator animator in portalAnim)
            {
                GameObject.Destroy(animator.gameObject);
            }
        }
        public void OnEventCalled(int i)
        {
            switch (i)
            {
                case 10:
                    break;
                case 11:
                    // Event 11 starts the run: a movement buff with speedFactor, speed speedValue,
                    // and the first leg.
                    buf = new MovementBuf(speedFactor);
                    geburah.model.AddUnitBuf(buf);
                    geburah.SetSpeed(speedValue);
                    GeburahCoreScript.Log("Run");
                    ExecuteNextInfo();
                    break;
                case 12:
                    EndAction();
                    break;
            }
        }

        MovementInfo currentInfo = null;
        /// <summary>
        /// Called for the first leg by event 11 and then by each finished move through
        /// SetEndCommand, so the legs run back to back. Each call clears the hit list, closes the
        /// previous leg's end portal, relocates the model to the new leg's start unless it is the
        /// initial leg, starts the move to its end, and closes its start portal. With an empty
        /// queue it plays the teleport-end animation instead.
        /// </summary>
        void ExecuteNextInfo()
        {
            damaged.Clear();
            if (movementInfo.Count == 0)
            {
                GeburahCoreScript.Log("Running Ended");
                geburah.AnimScript.OnTeleportEnd();
                return;
            }
            if(currentInfo != null && currentInfo._endAnimator!=null)
            {
                currentInfo._endAnimator.SetTrigger("Disappear");
            }
            currentInfo = movementInfo.Dequeue();
            if (currentInfo._isLast)
            {
                GeburahCoreScript.Log("Running Ended");
            }
            if (!currentInfo._isInitial)
            {
                geburah.model.SetCurrentNode(currentInfo.start);
            }

            geburah.model.MoveToNode(currentInfo.end);
            // Registered on the command MoveToNode just made current, so the next leg starts when
            // this move finishes.
            geburah.model.GetCurrentCommand().SetEndCommand(ExecuteNextInfo);
            if (currentInfo._startAnimator != null)
            {
                currentInfo._startAnimator.SetTrigger("Disappear");
            }

        }

        /// <summary>
        /// Damage callback at arrival: hits every unit in GreedyArriveRange, then places a hit
        /// effect 2 units ahead and 2 × scale units up, scaled 3 × scale and mirrored when facing
        /// left.
        /// </summary>
        public void OnGiveDamage()
        {

            List<UnitModel> targets = geburah.GetRangedTargets(geburah.GetNearUnits(), GeburahStaticInfo.GreedyArriveRange.front, GeburahStaticInfo.GreedyArriveRange.rear);
            foreach (UnitModel unit in targets)
            {
                //데미지 주기
                geburah.GeburahGiveDamage(unit, GeburahStaticInfo.Greedy_Arrived, true);
            }
            GameObject obj = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GreedyLastHit");

            float scale = Movable.currentScale;

            Vector3 v = Movable.GetCurrentViewPosition();

            Vector3 scaleUp = Vector3.one * 3f * scale;

            UnitDirection _dir = Movable.GetDirection();
            if (_dir == UnitDirection.LEFT)
            {
                scaleUp.x = -scaleUp.x;
            }
            v.x += _dir == UnitDirection.RIGHT ? 2f : -2f;
            v.y += scale * 2f;

            obj.transform.SetParent(EffectLayer.currentLayer.transform);
            obj.transform.localScale = scaleUp;
            obj.transform.localPosition = v;
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            geburah.MakeSound(GeburahSoundInfo.Teleport_End);
        }

    }

}
